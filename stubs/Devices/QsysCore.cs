// Stand-in for a Q-SYS audio core: listens on TCP port 1710, prints each NUL-terminated JSON-RPC
// request as a line and answers it with a result of true under the request's id.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace Devices
{
    public static class QsysCore
    {
        public static void Run(IPAddress address)
        {
            var listener = new TcpListener(address, 1710);
            listener.Start();
            Console.WriteLine("qsys listening on {0}:1710", address);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        private static void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                var request = new List<byte>();
                var buffer = new byte[4096];
                int read;
                try
                {
                    while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        for (int i = 0; i < read; i++)
                        {
                            if (buffer[i] != 0)
                            {
                                request.Add(buffer[i]);
                                continue;
                            }
                            string text = Encoding.UTF8.GetString(request.ToArray());
                            request.Clear();
                            Console.WriteLine(text);
                            JToken id = JObject.Parse(text)["id"];
                            // Every request gets a result of true here, whatever its method or
                            // params, unlike a Q-SYS core, which answers each method with its own
                            // result and returns a JSON-RPC error for an unknown method or
                            // control.
                            byte[] reply = Encoding.UTF8.GetBytes("{\"jsonrpc\":\"2.0\",\"result\":true,\"id\":" + (id == null ? "null" : id.ToString(Newtonsoft.Json.Formatting.None)) + "}\0");
                            stream.Write(reply, 0, reply.Length);
                        }
                    }
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("qsys: {0}", e.Message);
                }
            }
        }
    }
}
