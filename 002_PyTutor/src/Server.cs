/*
 * Talks to a traces server over HTTP. It fetches the server's version, or it sends a script with
 * inputs and returns the visualization response as a string. The script travels URL-encoded in a
 * header, and the inputs and a timestamp go in the query. A sender header names the app's package
 * version.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Windows.ApplicationModel;
using System.Net;
using System.Text;

namespace PyTutor
{
    public static class Server
    {
        const string Host = "traces-server.example";
        const int Port = 81;
        const string Path = "api/traces/";

        /// <summary>
        /// Yields Win_ followed by major, minor, revision and build, each ending in an underscore;
        /// revision comes before build.
        /// </summary>
        static string SenderIdentity = string.Format(
            "Win_{0}_{1}_{2}_{3}_",
            Package.Current.Id.Version.Major,
            Package.Current.Id.Version.Minor,
            Package.Current.Id.Version.Revision,
            Package.Current.Id.Version.Build);

        public async static Task<Version> GetServerVersionAsync()
        {
            var uri = new UriBuilder("http", Host, Port, "/api/version/");
            using (var http = new HttpClient())
            {
                string response = await http.GetStringAsync(uri.Uri);

                return new Version(response);
            }
        }

        static string BuildQuery(ICollection<string> inputs)
        {
            StringBuilder q = new StringBuilder();

            if (inputs.Count > 0)
                q.Append("input=");

            foreach (string inp in inputs)
            {
                q.Append(WebUtility.UrlEncode(inp));
                q.Append("&input=");
            }

            // Strips the dangling &input= (seven characters) after the last value and joins the
            // timestamp; for inputs a and "b c" the query becomes input=a&input=b+c&time=...
            if (inputs.Count > 0)
            {
                q.Remove(q.Length - 7, 7);
                q.Append("&");
            }

            q.Append("time=");
            q.Append(DateTime.Now.ToBinary());

            return q.ToString();
        }

        public async static Task<string> Visualize(
            string script,
            ICollection<string> inputs,
            VisualizationType type = VisualizationType.ObjectGraph)
        {
            using (var http = new HttpClient())
            {
                var uri = new UriBuilder("http", Host, Port, Path);
                uri.Query = BuildQuery(inputs);
                http.DefaultRequestHeaders.Add("X-Sender", SenderIdentity);
                http.DefaultRequestHeaders.Add("X-Script", WebUtility.UrlEncode(script));
                return await http.GetStringAsync(uri.Uri);
            }
        }
    }
}
