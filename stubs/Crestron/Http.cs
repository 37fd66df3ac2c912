// Stand-in for the Crestron SDK's Crestron.SimplSharp.Net and .Net.Http namespaces: a web server on
// System.Net.HttpListener that calls its handler once for each request.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace Crestron.SimplSharp.Net
{
    public static class HttpUtility
    {
        public static string UrlPathEncode(string str) { return System.Web.HttpUtility.UrlPathEncode(str); }
    }
}

namespace Crestron.SimplSharp.Net.Http
{
    public delegate void OnHttpRequestHandler(object sender, OnHttpRequestArgs e);

    public enum ContentSource
    {
        ContentString,
        ContentStream
    }

    public class HttpHeader
    {
        public string RequestType { get; internal set; }
    }

    public class HttpServerRequest
    {
        public HttpHeader Header { get; internal set; }

        /// <summary>The decoded URL path.</summary>
        public string Path { get; internal set; }
    }

    public class HttpServerResponse
    {
        internal int Code = 200;
        internal string Reason = "OK";
        internal string Body = "";

        public bool CloseStream { get; set; }
        public ContentSource ContentSource { get; set; }
        public Stream ContentStream { get; set; }

        public void SendErrorWithCustomBody(int code, string reason, string body)
        {
            Code = code;
            Reason = reason;
            Body = body ?? "";
        }

        public void SendError(int code, string reason, Exception exception)
        {
            SendErrorWithCustomBody(code, reason, exception == null ? "" : exception.Message);
        }
    }

    public class OnHttpRequestArgs : EventArgs
    {
        public HttpServerRequest Request { get; internal set; }
        public HttpServerResponse Response { get; internal set; }
    }

    public class HttpServer : IDisposable
    {
        private readonly OnHttpRequestHandler _handler;
        private HttpListener _listener;

        public HttpServer(OnHttpRequestHandler handler) { _handler = handler; }

        public int Port { get; set; }

        public void Open()
        {
            _listener = new HttpListener();
            _listener.Prefixes.Add(string.Format("http://+:{0}/", Port));
            _listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        private void Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = _listener.GetContext(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            var args = new OnHttpRequestArgs
            {
                Request = new HttpServerRequest
                {
                    Header = new HttpHeader { RequestType = context.Request.HttpMethod },
                    Path = Uri.UnescapeDataString(context.Request.RawUrl.Split('?')[0])
                },
                Response = new HttpServerResponse()
            };
            var response = args.Response;
            try
            {
                _handler(this, args);
                context.Response.StatusCode = response.Code;
                context.Response.StatusDescription = response.Reason;
                if (response.Code == 200 && response.ContentSource == ContentSource.ContentStream && response.ContentStream != null)
                {
                    response.ContentStream.CopyTo(context.Response.OutputStream);
                    if (response.CloseStream) response.ContentStream.Dispose();
                }
                else
                {
                    byte[] body = Encoding.UTF8.GetBytes(response.Body);
                    context.Response.OutputStream.Write(body, 0, body.Length);
                }
                context.Response.Close();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("HttpServer: {0}", e.Message);
                context.Response.Abort();
            }
        }

        public void Dispose()
        {
            if (_listener != null) _listener.Close();
        }
    }
}
