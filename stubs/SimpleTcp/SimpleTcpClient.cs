// Stand-in for the SimpleTcp library's TCP client, which no registry here serves: the members that
// AtenPdu calls, on System.Net.Sockets. Events are raised in order on a thread of their own, apart
// from the reading thread, so an exception in a handler is printed and does not end the program.
using System;
using System.Collections.Concurrent;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SimpleTcp
{
    public class DataReceivedEventArgs : EventArgs
    {
        public DataReceivedEventArgs(byte[] data) { Data = data; }

        public byte[] Data { get; private set; }
    }

    public class SimpleTcpClientEvents
    {
        public event EventHandler Connected;
        public event EventHandler Disconnected;
        public event EventHandler<DataReceivedEventArgs> DataReceived;

        internal void RaiseConnected(object sender) { var h = Connected; if (h != null) h(sender, EventArgs.Empty); }

        internal void RaiseDisconnected(object sender) { var h = Disconnected; if (h != null) h(sender, EventArgs.Empty); }

        internal void RaiseDataReceived(object sender, byte[] data) { var h = DataReceived; if (h != null) h(sender, new DataReceivedEventArgs(data)); }
    }

    public class SimpleTcpClient : IDisposable
    {
        private readonly string _host;
        private readonly int _port;
        private readonly BlockingCollection<Action> _events = new BlockingCollection<Action>();
        private TcpClient _client;
        private volatile bool _disposed;

        /// <summary>ipPort is "address:port".</summary>
        public SimpleTcpClient(string ipPort)
        {
            int colon = ipPort.LastIndexOf(':');
            _host = ipPort.Substring(0, colon);
            _port = int.Parse(ipPort.Substring(colon + 1));
            Events = new SimpleTcpClientEvents();
            new Thread(RaiseEvents) { IsBackground = true }.Start();
        }

        public SimpleTcpClientEvents Events { get; private set; }

        /// <summary>Connects, or throws when the server can't be reached.</summary>
        public void Connect()
        {
            _client = new TcpClient(_host, _port);
            _events.Add(() => Events.RaiseConnected(this));
            new Thread(Read) { IsBackground = true }.Start();
        }

        public void Send(string data)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(data);
            _client.GetStream().Write(bytes, 0, bytes.Length);
        }

        private void Read()
        {
            var buffer = new byte[4096];
            try
            {
                NetworkStream stream = _client.GetStream();
                int read;
                while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    var data = new byte[read];
                    Array.Copy(buffer, data, read);
                    _events.Add(() => Events.RaiseDataReceived(this, data));
                }
            }
            catch (Exception)
            {
            }
            if (!_disposed) _events.Add(() => Events.RaiseDisconnected(this));
            // Nothing follows a disconnect, so the event thread ends.
            _events.Add(null);
        }

        private void RaiseEvents()
        {
            Action raise;
            // A disconnect or Dispose adds null, which ends this thread.
            while ((raise = _events.Take()) != null)
            {
                try
                {
                    raise();
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("SimpleTcpClient: an event handler failed: {0}", e.Message);
                }
            }
        }

        public void Dispose()
        {
            _disposed = true;
            if (_client != null) _client.Close();
            _events.Add(null);
        }
    }
}
