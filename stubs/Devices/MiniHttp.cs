// A small HTTP/1.x server for the device stand-ins: one request a connection, answered and closed,
// which serves HTTP/1.0 requests without a Host header too.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Devices
{
    public class HttpRequest
    {
        public string Method;
        public string Path;
        public string Query = "";
        public string Authorization;

        /// <summary>A query parameter's value, or null.</summary>
        public string Param(string name)
        {
            foreach (string pair in Query.Split('&'))
            {
                string[] parts = pair.Split(new[] { '=' }, 2);
                if (parts[0] == name) return parts.Length > 1 ? Uri.UnescapeDataString(parts[1]) : "";
            }
            return null;
        }
    }

    public static class MiniHttp
    {
        /// <summary>Serves forever; the handler gives the status code, the content type and the body.</summary>
        public static void Serve(IPAddress address, int port, string name, Func<HttpRequest, Tuple<int, string, string>> handler)
        {
            var listener = new TcpListener(address, port);
            listener.Start();
            Console.WriteLine("{0} listening on {1}:{2}", name, address, port);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Answer(client, handler)) { IsBackground = true }.Start();
            }
        }

        private static void Answer(TcpClient client, Func<HttpRequest, Tuple<int, string, string>> handler)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                try
                {
                    var reader = new StreamReader(stream, Encoding.ASCII);
                    string[] requestLine = reader.ReadLine().Split(' ');
                    var request = new HttpRequest { Method = requestLine[0] };
                    string[] target = requestLine[1].Split(new[] { '?' }, 2);
                    request.Path = Uri.UnescapeDataString(target[0]);
                    if (target.Length > 1) request.Query = target[1];
                    string header;
                    while (!string.IsNullOrEmpty(header = reader.ReadLine()))
                    {
                        if (header.StartsWith("Authorization:", StringComparison.OrdinalIgnoreCase))
                            request.Authorization = header.Substring(14).Trim();
                    }
                    // The request body is never read, so a POST's body never reaches the handler,
                    // unlike an HTTP server, which reads the Content-Length bytes that follow the
                    // blank line after the headers.
                    Console.WriteLine("{0} {1}", request.Method, requestLine[1]);

                    Tuple<int, string, string> reply = handler(request);
                    byte[] body = Encoding.UTF8.GetBytes(reply.Item3);
                    string head = string.Format("HTTP/1.1 {0} {1}\r\nContent-Type: {2}\r\nContent-Length: {3}\r\n{4}Connection: close\r\n\r\n",
                        reply.Item1, Reason(reply.Item1), reply.Item2, body.Length,
                        reply.Item1 == 401 ? "WWW-Authenticate: Basic realm=\"device\"\r\n" : "");
                    byte[] headBytes = Encoding.ASCII.GetBytes(head);
                    stream.Write(headBytes, 0, headBytes.Length);
                    stream.Write(body, 0, body.Length);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("http: {0}", e.Message);
                }
            }
        }

        private static string Reason(int code)
        {
            switch (code)
            {
                case 200: return "OK";
                case 401: return "Unauthorized";
                case 404: return "Not Found";
                default: return "Error";
            }
        }

        /// <summary>True when no user is set, or the request carries the user and password as basic auth.</summary>
        public static bool Authorized(HttpRequest request, string user, string password)
        {
            return user == null || request.Authorization == "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes(user + ":" + password));
        }
    }
}
