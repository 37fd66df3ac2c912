using System;
using System.Threading;
using System.Threading.Tasks;

namespace WelvoLio
{
    /// <summary>
    /// Keeps a transport connected: it retries a failed connection after a short wait, and
    /// connects again after a disconnect, until the attempts run out or the token is cancelled.
    /// </summary>
    public class PersistentTcpTransport
    {
        private const int RetryDelayMs = 1000;

        private readonly ITcpTransport _transport;
        private TcpConnectionInfo _connectionInfo;
        private TcpTransportProcessingCallback _processingCallback;
        private int _maxAttempts;
        private CancellationToken _cancellationToken;

        public PersistentTcpTransport(ITcpTransport transport)
        {
            _transport = transport;
            _transport.Connected += (sender, args) => Connected?.Invoke(sender, args);
            _transport.Disconnected += (sender, args) =>
            {
                Disconnected?.Invoke(this, args);
                if (!_cancellationToken.IsCancellationRequested)
                {
                    Task.Run(() => Connect());
                }
            };
        }

        public bool IsConnected
        {
            get { return _transport.IsConnected; }
        }

        /// <summary>
        /// The sender is the connected ITcpTransport.
        /// </summary>
        public event EventHandler<TcpConnectedEventArgs> Connected;
        public event EventHandler Disconnected;
        public event EventHandler<TcpConnectAttemptFailedEventArgs> ConnectAttemptFailed;

        /// <summary>
        /// Tries until connected, until maxAttempts failures in a row (no limit when it is 0 or
        /// less), or until the token is cancelled.
        /// </summary>
        public Task<bool> ConnectAsync(TcpConnectionInfo connectionInfo, TcpTransportProcessingCallback processingCallback, int maxAttempts, CancellationToken cancellationToken)
        {
            _connectionInfo = connectionInfo;
            _processingCallback = processingCallback;
            _maxAttempts = maxAttempts;
            _cancellationToken = cancellationToken;
            return Connect();
        }

        private async Task<bool> Connect()
        {
            int attempts = 0;
            while (!_cancellationToken.IsCancellationRequested)
            {
                if (await _transport.ConnectAsync(_connectionInfo, _processingCallback, _cancellationToken).ConfigureAwait(false))
                {
                    return true;
                }

                attempts++;
                ConnectAttemptFailed?.Invoke(this, new TcpConnectAttemptFailedEventArgs(attempts, _maxAttempts));
                if (_maxAttempts > 0 && attempts >= _maxAttempts)
                {
                    return false;
                }

                try
                {
                    await Task.Delay(RetryDelayMs, _cancellationToken).ConfigureAwait(false);
                }
                catch (OperationCanceledException)
                {
                    return false;
                }
            }
            return false;
        }
    }
}
