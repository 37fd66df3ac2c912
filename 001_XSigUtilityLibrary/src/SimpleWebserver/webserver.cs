/*
 * Serves files under \HTML\ over HTTP on port 9001: Start builds an HtmlServer, whose constructor
 * opens the listener, and OnRequest streams the requested file back for each GET.
 */
using Crestron.SimplSharp;                          			// For Basic SIMPL# Classes
using Crestron.SimplSharp.CrestronIO;
using Crestron.SimplSharp.Net.Http;                             // For HttpServer
using System;

namespace SimpleWebserver
{
    public static class webserver
    {
        public static void Start()
        {
            new HtmlServer();
        }
    }

    public class HtmlServer : IDisposable
    {
        private HttpServer _server;
        
        public HtmlServer()
        {
            _server = new HttpServer(OnRequest);
            _server.Port = 9001;
            _server.Open();
        }
        public void Dispose()
        {
            this._server.Dispose();
        }
        void OnRequest(object sender, OnHttpRequestArgs e)
        {
            try
            {
                // Non-GET methods, compared case-insensitively, get 400 before any disk access.
                if (e.Request.Header.RequestType.ToLower() != "get")
                {
                    e.Response.SendErrorWithCustomBody(400, "Bad Request", ""); // Send error 400 Bad Request
                    return;
                }

                string baseDir = System.IO.Path.GetFullPath(@"\HTML\");
                // Slashes become backslashes, so /images/a.png resolves to \HTML\images\a.png;
                // GetFullPath collapses any .. segments first.
                string filepath = System.IO.Path.GetFullPath(String.Format(@"\HTML\{0}", e.Request.Path.Replace('/', '\\')));

                // A path that resolves outside baseDir, such as /../x, fails the prefix test and
                // gets the same 404 as a missing file.
                if (!filepath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase) || !File.Exists(filepath))
                {
                    e.Response.SendErrorWithCustomBody(404, "Not Found", ""); // Send error 404 Not Found
                    return;
                }

                // The open file stream becomes the response body and is closed once sent.
                e.Response.CloseStream = true;
                e.Response.ContentSource = ContentSource.ContentStream;
                e.Response.ContentStream = new FileStream(filepath, FileMode.Open, FileAccess.Read);
            }
            catch (Exception ex)
            {
                e.Response.SendError(500, "Internal Server Error", ex); // Send error 500 Internal Server Error
            }
        }
    }
}
