#!/usr/bin/env python3
"""Stand-in for the feedback, bug report and feature request web services at https://services.example
that Telvelor.Common's WCF clients call (001_Telvelor/src/Services: FeedbackServiceClient,
ReportServiceClient, RequestServiceClient). Those services cannot be had, so this one records each
submission and answers with the ServiceResult the clients expect.

  python3 server.py --cert CERT.pem --key KEY.pem [--port 443] [--out DIR]    serve HTTPS on 127.0.0.1

POST /FeedbackService.svc  SOAPAction http://tempuri.org/IFeedbackService/TrySendFeedback      -> feedback.jsonl
POST /ReportService.svc    SOAPAction http://tempuri.org/IReportService/TrySendBugReport       -> reports.jsonl
POST /RequestService.svc   SOAPAction http://tempuri.org/IRequestService/TrySendFeatureRequest -> requests.jsonl
SOAP 1.1 (BasicHttpsBinding) with bodies in DataContractSerializer's XML. Each submission is one JSON line
in --out; a feedback's snapshot is saved there as a .png named in its line. A request that cannot be read
gets a SOAP fault with status 500. Python 3 standard library only.
"""
import argparse
import base64
import binascii
import json
import os
import ssl
import threading
import uuid
import xml.etree.ElementTree as ET
from datetime import datetime, timezone
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import urlsplit
from xml.sax.saxutils import escape

SOAP = 'http://schemas.xmlsoap.org/soap/envelope/'
NIL = '{http://www.w3.org/2001/XMLSchema-instance}nil'
TEMPURI = 'http://tempuri.org/'     # namespace of service contracts that name none
CONTRACTS = 'http://schemas.datacontract.org/2004/07/'
SERVICES = CONTRACTS + 'Telvelor.Services'     # UserIdentity and ServiceResult
# path -> service contract, operation, its parameter, data contract namespace, members besides Identity, file
OPERATIONS = {
    '/FeedbackService.svc': ('IFeedbackService', 'TrySendFeedback', 'feedback', 'Telvelor.Services.FeedbackServices',
                             ('Content', 'Email', 'IsSmile', 'Snapshot'), 'feedback.jsonl'),
    '/ReportService.svc': ('IReportService', 'TrySendBugReport', 'report', 'Telvelor.Services.ReportServices',
                           ('Email', 'Report'), 'reports.jsonl'),
    '/RequestService.svc': ('IRequestService', 'TrySendFeatureRequest', 'request', 'Telvelor.Services.RequestServices',
                            ('Email', 'Name', 'Request'), 'requests.jsonl'),
}
LOCK = threading.Lock()


class Unreadable(Exception):
    pass


def members(element, namespace, names):
    """The named data members of element as strings, None where absent or nil."""
    values = {}
    for name in names:
        child = element.find('{%s}%s' % (namespace, name))
        values[name] = None if child is None or child.get(NIL) == 'true' else (child.text or '')
    return values


def read_submission(body, operation, parameter, namespace, names):
    try:
        root = ET.fromstring(body)
    except ET.ParseError as e:
        raise Unreadable('not XML: %s' % e)
    found = root.find('{%s}Body/{%s}%s/{%s}%s' % (SOAP, TEMPURI, operation, TEMPURI, parameter))
    if root.tag != '{%s}Envelope' % SOAP or found is None:
        raise Unreadable('no %s element in a SOAP 1.1 body' % parameter)
    values = members(found, CONTRACTS + namespace, names)
    identity = found.find('{%s}Identity' % (CONTRACTS + namespace))
    values['Identity'] = None if identity is None or identity.get(NIL) == 'true' else \
        members(identity, SERVICES, ('AppName', 'DeviceId', 'Version'))
    if 'IsSmile' in values:
        if values['IsSmile'] not in ('true', 'false', '1', '0'):
            raise Unreadable('IsSmile is not a boolean')
        values['IsSmile'] = values['IsSmile'] in ('true', '1')
    if values.get('Snapshot') is not None:
        try:
            values['Snapshot'] = base64.b64decode(''.join(values['Snapshot'].split()), validate=True)
        except binascii.Error:
            raise Unreadable('Snapshot is not base64')
    return values


def record(out, file, values):
    """Appends the submission to file in out, its snapshot beside it; False if that fails."""
    line = dict(values, time=datetime.now(timezone.utc).isoformat())
    try:
        with LOCK:
            if values.get('Snapshot') is not None:
                line['Snapshot'] = 'snapshot-%s.png' % uuid.uuid4().hex
                with open(os.path.join(out, line['Snapshot']), 'wb') as f:
                    f.write(values['Snapshot'])
            with open(os.path.join(out, file), 'a', encoding='utf-8') as f:
                f.write(json.dumps(line, ensure_ascii=False) + '\n')
        return True
    except OSError as e:
        print('could not record to %s: %s' % (file, e), flush=True)
        return False


def envelope(content):
    return '<s:Envelope xmlns:s="%s"><s:Body>%s</s:Body></s:Envelope>' % (SOAP, content)


class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        body = self.rfile.read(int(self.headers.get('Content-Length') or 0))
        path = urlsplit(self.path).path
        action = self.headers.get('SOAPAction', '').strip('"')
        try:
            if path not in OPERATIONS:
                raise Unreadable('no service at %s' % path)
            contract, operation, parameter, namespace, names, file = OPERATIONS[path]
            if action != '%s%s/%s' % (TEMPURI, contract, operation):
                raise Unreadable('%s has no operation for SOAPAction %r' % (path, action))
            values = read_submission(body, operation, parameter, namespace, names)
        except Unreadable as e:
            self.reply(500, envelope('<s:Fault><faultcode>s:Client</faultcode><faultstring xml:lang="en-US">%s'
                                     '</faultstring></s:Fault>' % escape(str(e))))
            return
        success = record(self.server.out, file, values)
        self.reply(200, envelope(
            '<{0}Response xmlns="{1}"><{0}Result xmlns:a="{2}" xmlns:i="http://www.w3.org/2001/XMLSchema-instance">'
            '<a:Success>{3}</a:Success></{0}Result></{0}Response>'.format(
                operation, TEMPURI, SERVICES, 'true' if success else 'false')))

    def reply(self, status, text):
        data = text.encode('utf-8')
        self.send_response(status)
        self.send_header('Content-Type', 'text/xml; charset=utf-8')
        self.send_header('Content-Length', str(len(data)))
        self.end_headers()
        self.wfile.write(data)


def main():
    parser = argparse.ArgumentParser(description='Stand-in for the feedback, bug report and feature request services.')
    parser.add_argument('--cert', required=True, help='PEM certificate for services.example')
    parser.add_argument('--key', required=True, help='PEM private key of that certificate')
    parser.add_argument('--port', type=int, default=443, help='port to serve on 127.0.0.1 (default 443)')
    parser.add_argument('--out', default='.', help='folder of the .jsonl files and snapshots (default: the working directory)')
    args = parser.parse_args()
    os.makedirs(args.out, exist_ok=True)
    context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
    context.load_cert_chain(args.cert, args.key)
    server = ThreadingHTTPServer(('127.0.0.1', args.port), Handler)
    server.socket = context.wrap_socket(server.socket, server_side=True)
    server.out = args.out
    print('feedback services stand-in on https://127.0.0.1:%d/, recording in %s' % (args.port, os.path.abspath(args.out)),
          flush=True)
    server.serve_forever()


if __name__ == '__main__':
    main()
