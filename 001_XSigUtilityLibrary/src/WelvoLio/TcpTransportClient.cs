using System;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace WelvoLio
{
    /// <summary>
    /// An ITcpTransport on a TcpClient. Once connected it hands the stream to the processing
    /// callback on a thread of its own, and closes when the callback returns.
    /// </summary>
    public class TcpTransportClient : ITcpTransport
    {
        private TcpClient _client;
        private int _closed;

        public event EventHandler<TcpConnectedEventArgs> Connected;
        public event EventHandler Disconnected;

        /// <summary>
        /// False once the peer has closed: the socket then reads as ready with nothing to read.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                var client = _client;
                try
                {
                    return client != null && client.Connected &&
                           !(client.Client.Poll(0, SelectMode.SelectRead) && client.Client.Available == 0);
                }
                catch (ObjectDisposedException)
                {
                    return false;
                }
            }
        }

        public async Task<bool> ConnectAsync(TcpConnectionInfo connectionInfo, TcpTransportProcessingCallback processingCallback, CancellationToken cancellationToken)
        {
            var client = new TcpClient();
            try
            {
                await client.ConnectAsync(connectionInfo.Host, connectionInfo.Port).ConfigureAwait(false);
                cancellationToken.ThrowIfCancellationRequested();
            }
            catch (Exception)
            {
                client.Close();
                return false;
            }

            _client = client;
            _closed = 0;
            Connected?.Invoke(this, new TcpConnectedEventArgs());

            var stream = client.GetStream();
            Task.Run(() =>
            {
                try
                {
                    processingCallback(stream);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("TcpTransportClient: {0}", e.Message);
                }
                finally
                {
                    Close(client);
                }
            });
            return true;
        }

        public async Task<bool> SendAsync(byte[] bytes, CancellationToken cancellationToken)
        {
            // The socket's own state, not IsConnected: its check reads as closed for a moment when
            // the reading thread takes data between its two steps.
            var client = _client;
            if (client == null || !client.Connected) return false;
            try
            {
                await client.GetStream().WriteAsync(bytes, 0, bytes.Length, cancellationToken).ConfigureAwait(false);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void Disconnect()
        {
            var client = _client;
            if (client != null) client.Close();
        }

        /// <summary>
        /// Closes the link and raises Disconnected, once for each connection.
        /// </summary>
        private void Close(TcpClient client)
        {
            client.Close();
            if (client == _client && Interlocked.Exchange(ref _closed, 1) == 0)
            {
                Disconnected?.Invoke(this, EventArgs.Empty);
            }
        }

        public void Dispose()
        {
            var client = _client;
            if (client != null) client.Dispose();
        }
    }
}
