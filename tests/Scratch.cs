using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace Tests
{
    /// <summary>
    /// Files and folders a test makes under /, removed again on Dispose (folders only where the
    /// test made them).
    /// </summary>
    public sealed class Scratch : IDisposable
    {
        private readonly List<string> _made = new List<string>();

        public string Dir(string path)
        {
            if (!Directory.Exists(path))
            {
                Dir(Path.GetDirectoryName(path));
                Directory.CreateDirectory(path);
                _made.Add(path);
            }
            return path;
        }

        public string File(string path, string content = "data")
        {
            Dir(Path.GetDirectoryName(path));
            System.IO.File.WriteAllText(path, content);
            return Track(path);
        }

        /// <summary>Removes a file the code under test makes, too.</summary>
        public string Track(string path)
        {
            _made.Add(path);
            return path;
        }

        public void Dispose()
        {
            for (int i = _made.Count - 1; i >= 0; i--)
            {
                if (System.IO.File.Exists(_made[i])) System.IO.File.Delete(_made[i]);
                else if (Directory.Exists(_made[i])) Directory.Delete(_made[i], true);
            }
        }

        /// <summary>A raw HTTP/1.0 request, so the path goes out as written; gives the whole reply.</summary>
        public static string Http(int port, string method, string path, string host = "127.0.0.1")
        {
            using (var client = new TcpClient(host, port))
            using (var stream = client.GetStream())
            {
                byte[] request = Encoding.ASCII.GetBytes(method + " " + path + " HTTP/1.0\r\nHost: " + host + "\r\n\r\n");
                stream.Write(request, 0, request.Length);
                return new StreamReader(stream, Encoding.GetEncoding(28591)).ReadToEnd();
            }
        }
    }
}
