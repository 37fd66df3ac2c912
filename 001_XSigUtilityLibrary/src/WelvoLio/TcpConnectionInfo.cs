using System;

namespace WelvoLio
{
    /// <summary>
    /// The server a transport connects to.
    /// </summary>
    public class TcpConnectionInfo
    {
        public TcpConnectionInfo(string host, int port)
        {
            Host = host;
            Port = port;
        }

        public string Host { get; private set; }

        public int Port { get; private set; }
    }

    /// <summary>
    /// Raised once a transport is connected; the sender is the connected transport.
    /// </summary>
    public class TcpConnectedEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Raised after each failed connection attempt of a PersistentTcpTransport.
    /// </summary>
    public class TcpConnectAttemptFailedEventArgs : EventArgs
    {
        public TcpConnectAttemptFailedEventArgs(int attempts, int maxAttempts)
        {
            Attempts = attempts;
            MaxAttempts = maxAttempts;
        }

        public int Attempts { get; private set; }

        public int MaxAttempts { get; private set; }

        /// <summary>
        /// True when attempts are not limited, which a MaxAttempts of 0 or less means.
        /// </summary>
        public bool InfiniteAttempts
        {
            get { return MaxAttempts <= 0; }
        }
    }

    public static class TcpTransportFactory
    {
        public static T Create<T>() where T : ITcpTransport, new()
        {
            return new T();
        }
    }
}
