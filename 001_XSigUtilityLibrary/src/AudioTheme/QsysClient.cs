/*
 * Keeps a reconnecting TCP link to a remote device, sends it JSON-RPC 2.0 requests built from
 * command objects, and logs each JSON value it sends back. Set IP and Port, then call Initialize:
 * it subscribes the connect, failure and disconnect handlers and starts the connect. On each
 * connect, the Connected handler stores the sender as Transport, resets the request id and starts
 * a five-second NoOp keep-alive timer, which the disconnect handler disposes. The transport hands
 * incoming data to rxCallback, and every outgoing request goes through Send(string, object), which
 * drops requests while Transport is still null.
 */
using System;
using System.Text;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Crestron.SimplSharp;
using System.Threading.Tasks;
using Crestron.SimplSharp.CrestronSockets;
using WelvoLio;
using Newtonsoft.Json;

namespace AudioTheme
{
    public class QSYSClient
    {
        /// <summary>
        /// The connect call, every send and the read loop all use this one source, so cancelling it
        /// stops all three.
        /// </summary>
        private readonly CancellationTokenSource _cancellationTokenSource;
        private readonly PersistentTcpTransport _persistentTcpClient;
        /// <summary>
        /// The keep-alive timer is created on each connect and disposed on disconnect, and is null
        /// until the first connect.
        /// </summary>
        private Timer timer;
        /// <summary>
        /// This gates Log only; the disconnect and read-error messages go to the console
        /// regardless.
        /// </summary>
        public bool logEnabled = false;
        /// <summary>
        /// This is the next JSON-RPC request id; Send uses it and then increments it, and resets it
        /// to 100 once it reaches 60000.
        /// </summary>
        public int id = 100;

        /// <summary>
        /// The constructor only stores the address; nothing connects until Initialize runs.
        /// </summary>
        public QSYSClient(string _ip, int _port)
        {
            _cancellationTokenSource = new CancellationTokenSource();
            _persistentTcpClient = new PersistentTcpTransport(TcpTransportFactory.Create<TcpTransportClient>());
            IP = _ip;
            Port = _port;
        }

        public string IP { get; set; }
        public int Port { get; set; }

        public void Initialize()
        {
            Log("Connecting");
            var connectionInfo = new TcpConnectionInfo(IP, Port);
            // The handlers are subscribed before ConnectAsync so that the first Connected event is
            // not missed.
            _persistentTcpClient.Connected += PersistentTcpClientOnConnected;
            _persistentTcpClient.ConnectAttemptFailed += (sender, args) =>
            {
                // With unlimited attempts there is no maximum to print, so no count is shown.
                if (args.InfiniteAttempts)
                {
                    Log(string.Format("\n[CONNECT FAILED] Attempting reconnect..."));
                }
                else
                {
                    Log(string.Format("\n[CONNECT FAILED] Reconnect attempt {0}/{1}...", args.Attempts, args.MaxAttempts));
                }
            };
            _persistentTcpClient.Disconnected += (sender, args) =>
            {
                Console.WriteLine("\n[DISCONNECTED]");
                // This stops NoOps from going to a dropped link; the null check covers a
                // disconnect that comes before any connect.
                timer?.Dispose();
            };
            // The task is neither awaited nor checked, so Initialize returns at once and
            // rxCallback gets the stream once the link is up.
            _persistentTcpClient.ConnectAsync(connectionInfo, rxCallback, 10, _cancellationTokenSource.Token).ConfigureAwait(false);
        }

        /// <summary>
        /// Runs on the connected stream and reads one JSON value per pass until the link drops. Bad
        /// JSON and disposed objects are reported and the loop keeps going. Socket IO errors and
        /// cancellation end it. One reader serves every pass, so messages that arrive together in
        /// one read are each read in turn.
        /// </summary>
        private void rxCallback(NetworkStream stream)
        {
            // leaveOpen is true so that disposing the reader does not close the stream, which the
            // transport still owns.
            using (var sr = new StreamReader(stream, Encoding.UTF8, false, 8192, true))
            using (var jsonTextReader = new JsonTextReader(sr) { SupportMultipleContent = true })
            while (_persistentTcpClient.IsConnected)
            {
                try
                {
                    // Moves on from the end of the previous value to the start of the next one.
                    jsonTextReader.Read();
                    // Reads the whole value at the reader's position as an untyped Json.NET
                    // object; for example, a JSON object becomes a JObject whose ToString gives
                    // indented JSON.
                    object reply = new JsonSerializer().Deserialize(jsonTextReader);
                    if (reply != null)
                    {
                        Log(reply.ToString());
                    }
                    
                    // Cancellation is only checked after a value arrives, so a cancel made while
                    // Read is waiting takes effect after the next message.
                    if (_cancellationTokenSource.IsCancellationRequested)
                    {
                        _cancellationTokenSource.Token.ThrowIfCancellationRequested();
                    }
                }
                catch (JsonReaderException e)
                {
                    Console.WriteLine(e);
                }
                catch (ObjectDisposedException e)
                {
                    Console.WriteLine(e);
                }
                catch (Exception ex) when (ex is IOException && ex.InnerException is SocketException || ex is OperationCanceledException)
                {
                    Console.Error.WriteLine("### {0} ###", ex.Message);
                    break;
                }
            }
        }
        
        private void Log(string msg)
        {
            if (logEnabled)
            {
                CrestronConsole.PrintLine(msg);
            }
        }
        
        public static object JsonDeserializeFromStream(Stream stream)
        {
            return JsonDeserializeFromStream(stream, Encoding.UTF8);
        }
        
        /// <summary>
        /// Unlike rxCallback, this reader is not in multiple-content mode, so only the first value
        /// is read; the stream stays open for the caller.
        /// </summary>
        public static object JsonDeserializeFromStream(Stream stream, Encoding encoding, bool detectEncodingFromBom = false, int bufferSize = 8192)
        {
            var serializer = new JsonSerializer();
            
            using (var sr = new StreamReader(stream, encoding, detectEncodingFromBom, bufferSize, true))
            using (var jsonTextReader = new JsonTextReader(sr))
            {
                return serializer.Deserialize(jsonTextReader);
            }
        }

        private void PersistentTcpClientOnConnected(object sender, TcpConnectedEventArgs args)
        {
            Log("Connected");
            // Later sends go through whichever transport raised this event.
            Transport = (ITcpTransport)sender;
            // Ids start again at 100 on each new connection.
            id = 100;
            // A due time of 0 sends the first NoOp at once, and then one every 5000 ms.
            timer = new Timer((st) =>
            {
                Send(new NoOp());
            }, null, 0, 5000);
        }
        /// <summary>
        /// The transport of this client's most recent connection.
        /// </summary>
        public ITcpTransport Transport { get; set; }

        public void LoopPlayerPlayFile(string playername, string filename, int output)
        {
            var command = new LoopPlaySingle
            {
                Files = new QsysFile[]
                {
                    new QsysFile() { Name = filename, Mode = "mono", Output = output }
                },
                Name = playername
            };
            Send(command);
        }

        public void LoopPlayerPlayFileLoop(string playername, string filename, int output)
        {
            var command = new LoopPlayLoop
            {
                Files = new QsysFile[]
                {
                    new QsysFile() { Name = filename, Mode = "mono", Output = output }
                },
                Name = playername
            };
            Send(command);
        }
        
        public void StopPlayer(string playername, int[] outputs)
        {
            var command = new LoopPlayStop
            {
                Outputs = outputs,
                Name = playername
            };
            Send(command);
        }
        
        public void Send(string method, object data)
        {
            // The id wraps before it is used, so ids run from 100 to 59999; for example, 59999 is
            // sent and becomes 60000, and the next call resets it and sends 100.
            if (id == 60000)
            {
                id = 100;
            }
            // @params escapes the keyword so that the JSON property is named params, and the
            // method property takes its name from the parameter.
            var req = new {jsonrpc = "2.0", method, @params = data, id = id++};
            var data_str = JsonConvert.SerializeObject(req);
            if (logEnabled)
            {
                Log(string.Format("TO CORE : {0}", data_str));
            }
            // A NUL byte is appended after the UTF-8 JSON as the message terminator.
            byte[] data_to_send = System.Text.Encoding.UTF8.GetBytes(data_str + "\0");
            // The send task is not awaited, so failures are not seen here.
            if (Transport != null) 
                Transport.SendAsync(data_to_send, _cancellationTokenSource.Token).ConfigureAwait(false);
        }

        public void Send(IRPCCommand command)
        {
            // The command's Method becomes the RPC method name, and the command object itself is
            // serialized as params.
            Send(command.Method, command);
        }

    }
}
