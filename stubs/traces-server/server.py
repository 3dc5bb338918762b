#!/usr/bin/env python3
"""Stand-in for the traces server that PyTutor calls at http://traces-server.example:81
(002_PyTutor/src/Server.cs). That server cannot be had, so this one runs the user's script under
sys.settrace and answers with its real execution trace, in the document of shared/trace-format.md.

  python3 server.py [--port 81]                          serve on 127.0.0.1
  python3 server.py --trace script.py [--input 5 ...]    print the document of one run

GET /api/traces/?input=..&input=..&time=..  with the URL-encoded script in the X-Script header
GET /api/version/                           the version string
Python 3 standard library only. Each request traces its script in a child process of this file.
"""
import argparse
import builtins
import inspect
import io
import json
import os
import subprocess
import sys
import types
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, unquote_plus, urlsplit

VERSION = '1.0.0.0'   # all four parts: the About flyout shows Revision and Build
SCRIPT = '<script>'     # file name the script is compiled under: frames with it are the user's
STEP_LIMIT = 300        # S, C and R traces before the run is cut with O
TIMEOUT = 10            # seconds a child process may take before the request fails with RE
PREFIX = {inspect.Parameter.VAR_POSITIONAL: '*', inspect.Parameter.VAR_KEYWORD: '**'}


def is_dunder(name):
    return name.startswith('__') and name.endswith('__')


def parameters(func):
    try:
        return [PREFIX.get(p.kind, '') + p.name for p in inspect.signature(func).parameters.values()]
    except (TypeError, ValueError):
        return []


def scope(func):
    # 'outer.<locals>.inner' -> 'outer', 'Point.move' -> 'Point', 'f' -> ''
    return '.'.join(p for p in func.__qualname__.split('.')[:-1] if p != '<locals>')


class Tracer:
    def __init__(self, script, inputs):
        self.script, self.given, self.inputs = script, list(inputs), list(inputs)
        self.traces = []
        self.out = io.StringIO()
        self.uids, self.fids = {}, {}   # id() -> small number, for heap objects and frames
        self.keep = []                  # keeps numbered objects alive so their id() is not reused
        self.parents = {}               # uid of a nested function -> FID of the frame defining it
        self.unwinding = set()          # frames an exception is passing through
        self.after_input = None         # (frame, line) of an input() that returned, until a new line runs
        self.input_error = None         # a ValueError/TypeError raised on that line before it ended
        self.code = self.globals = self.heap = None

    # The document goes to the real stdout and the process ends at once, so nothing the script
    # still has pending (a loop around a bare except, threads, atexit) can run on untraced.
    def finish(self):
        sys.settrace(None)
        sys.stdout = sys.__stdout__
        sys.stdout.write(json.dumps({'C': self.script, 'I': self.given, 'T': self.traces}) + '\n')
        sys.stdout.flush()
        os._exit(0)

    def run(self):
        try:
            self.code = compile(self.script, SCRIPT, 'exec')
        except (SyntaxError, ValueError) as e:
            self.traces.append({'EVT': 'SE', 'EMG': getattr(e, 'msg', None) or str(e),
                                'LNO': getattr(e, 'lineno', None) or 0, 'OFT': getattr(e, 'offset', None) or 0})
            self.finish()
        self.globals = {'__name__': '__main__', '__builtins__': dict(vars(builtins), input=self.input)}
        sys.stdout = self.out
        sys.settrace(self.trace)
        try:
            exec(self.code, self.globals)
        except SystemExit:
            pass
        except BaseException as e:
            sys.settrace(None)
            self.uncaught(e)
        self.finish()

    def uncaught(self, e):
        tb, last = e.__traceback__, None
        while tb:
            if tb.tb_frame.f_code.co_filename == SCRIPT:
                last = tb
            tb = tb.tb_next
        line = last.tb_lineno if last else 0
        if e is self.input_error and last:
            positions = list(getattr(last.tb_frame.f_code, 'co_positions', lambda: [])())
            column = positions[last.tb_lasti // 2][2] if last.tb_lasti // 2 < len(positions) else None
            self.traces.append({'EVT': 'IE', 'EMG': str(e), 'LNO': line,
                                'OFT': column + 1 if column is not None else 0, 'STO': self.out.getvalue()})
        else:
            self.traces.append({'EVT': 'E', 'LNO': line, 'EXT': type(e).__name__, 'EMG': str(e)})

    def input(self, prompt=''):
        prompt = str(prompt)
        frame = sys._getframe(1)
        while frame and frame.f_code.co_filename != SCRIPT:
            frame = frame.f_back
        line = frame.f_lineno if frame else 0
        if not self.inputs:
            self.traces.append({'EVT': 'I', 'STO': self.out.getvalue(), 'LNO': line, 'PMT': prompt})
            self.finish()
        value = self.inputs.pop(0)
        self.out.write(prompt + value + '\n')   # echoed as a terminal shows it
        self.after_input = (frame, line)
        return value

    # ---- tracing
    def trace(self, frame, event, arg):
        if frame.f_code.co_filename != SCRIPT:
            return None
        try:
            self.event(frame, event, arg)
        except Exception as e:
            self.traces.append({'EVT': 'RE', 'EXT': type(e).__name__, 'EMG': str(e)})
            self.finish()
        return self.trace

    def event(self, frame, event, arg):
        code = frame.f_code
        function = code.co_flags & inspect.CO_NEWLOCALS    # not the module, not a class body
        if event == 'call':
            self.after_input = None
            if function:
                count = (code.co_argcount + code.co_kwonlyargcount + bool(code.co_flags & inspect.CO_VARARGS)
                         + bool(code.co_flags & inspect.CO_VARKEYWORDS))
                arguments = [frame.f_locals.get(name) for name in code.co_varnames[:count]]
                trace = self.snapshot(frame, 'C')
                trace.update(FNC=code.co_name, FAG=[self.value(a) for a in arguments])
        elif event == 'line' and frame.f_lineno:     # an empty script still reports a line 0
            self.after_input = None
            self.unwinding.discard(frame)
            self.snapshot(frame, 'S')
        elif event == 'exception':
            self.unwinding.add(frame)
            if self.after_input == (frame, frame.f_lineno) and isinstance(arg[1], (ValueError, TypeError)):
                self.input_error = arg[1]
        elif event == 'return' and frame not in self.unwinding:
            if function:
                trace = self.snapshot(frame, 'R')
                trace.update(FNC=code.co_name, FRT=self.value(arg))
            elif code is self.code:     # the end of the script shows its final state
                self.snapshot(frame, 'R').update(FNC='<module>', FRT=None)

    def snapshot(self, frame, event):
        if len(self.traces) >= STEP_LIMIT:
            self.traces.append({'EVT': 'O'})
            self.finish()
        frames, f = [], frame
        while f:
            if f.f_code.co_filename == SCRIPT and f.f_code.co_flags & inspect.CO_NEWLOCALS:
                frames.append(f)
                self.note_parents(f)
            f = f.f_back
        self.heap = {}
        glb = self.variables(self.globals, module=True)
        stack = [{'FID': self.number(self.fids, f), 'FNC': f.f_code.co_name, 'LCS': self.variables(f.f_locals)}
                 for f in reversed(frames)]
        trace = {'EVT': event, 'LNO': frame.f_lineno or 0, 'STK': stack[::-1], 'HEP': self.heap,
                 'GLB': glb, 'STO': self.out.getvalue()}
        self.traces.append(trace)
        return trace

    def note_parents(self, frame):
        for v in list(frame.f_locals.values()):
            if isinstance(v, types.FunctionType) and v.__code__ in frame.f_code.co_consts:
                self.parents.setdefault(self.number(self.uids, v), self.number(self.fids, frame))

    def number(self, table, obj):
        if id(obj) not in table:
            table[id(obj)] = len(table) + 1
            self.keep.append(obj)
        return table[id(obj)]

    def variables(self, names, module=False):
        return [[k, self.value(v)] for k, v in list(names.items()) if not (module and is_dunder(k))]

    # ---- values: None, bools, ints, floats and strs inline, everything else a REF into the heap
    def value(self, v):
        if v is None or isinstance(v, bool):
            return v
        if type(v) is int:
            return {'TYP': 'NBR', 'VAL': str(v)}
        if type(v) is float:
            return {'TYP': 'FLT', 'VAL': repr(v)}
        if type(v) is str:
            return {'TYP': 'STR', 'VAL': v}
        uid = self.number(self.uids, v)
        if str(uid) not in self.heap:
            self.heap[str(uid)] = None      # reserved first, so a cycle ends at the REF
            self.heap[str(uid)] = self.heap_object(v)
        return {'TYP': 'REF', 'UID': uid}

    def heap_object(self, v):
        if isinstance(v, list):
            return {'TYP': 'LST', 'ITE': [self.value(x) for x in v]}
        if isinstance(v, tuple):
            return {'TYP': 'TPL', 'ITE': [self.value(x) for x in v]}
        if isinstance(v, (set, frozenset)):
            return {'TYP': 'SET', 'ITE': [self.value(x) for x in v]}
        if isinstance(v, dict):
            return {'TYP': 'DCT', 'ITE': [[self.value(k), self.value(x)] for k, x in list(v.items())]}
        if isinstance(v, types.FunctionType):
            if v.__name__ == '<lambda>':
                return {'TYP': 'LBF', 'LNO': v.__code__.co_firstlineno, 'ARG': parameters(v),
                        'ENV': scope(v) or '__main__'}
            return {'TYP': 'FNT', 'NAM': v.__name__, 'ARG': parameters(v),
                    'PFN': self.parents.get(self.uids[id(v)]), 'ENV': scope(v)}
        if isinstance(v, types.MethodType):
            return {'TYP': 'MTD', 'NAM': v.__func__.__name__, 'ARG': parameters(v), 'PFN': None,
                    'ENV': scope(v.__func__)}
        if isinstance(v, types.BuiltinFunctionType):
            return {'TYP': 'BFN', 'NAM': v.__name__}
        if isinstance(v, types.ModuleType):
            return {'TYP': 'MDL', 'NAM': v.__name__}
        if isinstance(v, type):
            if v.__module__ != '__main__':
                return {'TYP': 'OHR', 'RPR': repr(v)}
            return {'TYP': 'CLS', 'NAM': v.__name__, 'SPR': [b.__name__ for b in v.__bases__ if b is not object],
                    'ATR': {k: self.value(x) for k, x in list(vars(v).items())
                            if not (is_dunder(k) and not isinstance(x, types.FunctionType))}}
        if isinstance(v, BaseException):
            return {'TYP': 'EXP', 'EXT': type(v).__name__, 'EMG': str(v)}
        attributes = getattr(v, '__dict__', None)
        return {'TYP': 'INC', 'NAM': type(v).__name__, 'RPR': self.repr(v),
                'ATR': {k: self.value(x) for k, x in list(attributes.items())} if isinstance(attributes, dict) else {}}

    @staticmethod
    def repr(v):
        if type(v).__repr__ is object.__repr__:
            return '<%s object>' % type(v).__name__     # the default repr's address says nothing here
        try:
            return repr(v)
        except Exception as e:
            return '<%s object (repr failed: %s)>' % (type(v).__name__, type(e).__name__)


# ---- HTTP server
def traces_document(script, inputs):
    """Traces the script in a child process, which can be stopped and cannot harm the server."""
    command = [sys.executable, os.path.abspath(__file__), '--trace', '-'] + ['--input=' + i for i in inputs]
    done = None
    try:
        done = subprocess.run(command, input=script.encode('utf-8'), capture_output=True, timeout=TIMEOUT)
        document = done.stdout.decode('utf-8', 'replace')
        json.loads(document)
        return document
    except subprocess.TimeoutExpired:
        error = ('TimeoutError', 'the script ran longer than %d seconds' % TIMEOUT)
    except Exception as e:
        stderr = done and done.stderr.decode('utf-8', 'replace').strip()
        error = (type(e).__name__, stderr.splitlines()[-1] if stderr else str(e))
    return json.dumps({'C': script, 'I': inputs, 'T': [{'EVT': 'RE', 'EXT': error[0], 'EMG': error[1]}]})


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urlsplit(self.path)
        path = url.path.rstrip('/')
        if path == '/api/version':
            body, kind = VERSION, 'text/plain'
        elif path == '/api/traces':
            inputs = parse_qs(url.query, keep_blank_values=True).get('input', [])
            script = unquote_plus(self.headers.get('X-Script', ''))
            body, kind = traces_document(script, inputs), 'application/json'
        else:
            self.send_error(404)
            return
        data = body.encode('utf-8')
        self.send_response(200)
        self.send_header('Content-Type', kind + '; charset=utf-8')
        self.send_header('Content-Length', str(len(data)))
        self.end_headers()
        self.wfile.write(data)


def main():
    parser = argparse.ArgumentParser(description='Stand-in for the PyTutor traces server.')
    parser.add_argument('--port', type=int, default=81, help='port to serve on 127.0.0.1 (default 81)')
    parser.add_argument('--trace', metavar='SCRIPT', help="print the trace document of SCRIPT ('-': stdin)")
    parser.add_argument('--input', action='append', default=[], help='an input for input(), in order')
    args = parser.parse_args()
    if args.trace:
        if args.trace == '-':
            script = sys.stdin.buffer.read().decode('utf-8')
        else:
            with open(args.trace, encoding='utf-8') as f:
                script = f.read()
        tracer = Tracer(script.replace('\r\n', '\n'), args.input)
        try:
            tracer.run()
        except Exception as e:
            tracer.traces.append({'EVT': 'RE', 'EXT': type(e).__name__, 'EMG': str(e)})
            tracer.finish()
    server = ThreadingHTTPServer(('127.0.0.1', args.port), Handler)
    print('traces server stand-in on http://127.0.0.1:%d/' % args.port, flush=True)
    server.serve_forever()


if __name__ == '__main__':
    main()
