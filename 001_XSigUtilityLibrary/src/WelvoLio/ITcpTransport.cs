using System;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace WelvoLio
{
    /// <summary>
    /// Receives the connected stream. QSYSClient's callback blocks here reading replies until the
    /// link drops.
    /// </summary>
    public delegate void TcpTransportProcessingCallback(NetworkStream stream);

    /// <summary>
    /// Defines a general interface for a TCP transport client.
    /// </summary>
    public interface ITcpTransport : IDisposable
    {
        /// <summary>
        /// Returns if this transport is connected.
        /// </summary>
        bool IsConnected { get; }

        /// <summary>
        /// An event to be triggered when successfully connected to server.
        /// </summary>
        event EventHandler<TcpConnectedEventArgs> Connected;

        /// <summary>
        /// An event to be triggered when server successfully disconnected.
        /// </summary>
        event EventHandler Disconnected;

        /// <summary>
        /// Attempts to connect to server asynchronously.
        /// </summary>
        /// <param name="connectionInfo">Connection details to the server.</param>
        /// <param name="processingCallback">A callback to handle incoming content.</param>
        /// <param name="cancellationToken">Used for cancelling the task.</param>
        /// <returns>Connection result represented by boolean.</returns>
        Task<bool> ConnectAsync(TcpConnectionInfo connectionInfo, TcpTransportProcessingCallback processingCallback, CancellationToken cancellationToken);

        /// <summary>
        /// Sends data to server asynchronously through a network stream asynchronously.
        /// </summary>
        /// <param name="bytes">Data to be sent to server.</param>
        /// <param name="cancellationToken">Used for cancelling the task.</param>
        /// <returns>Result represented by boolean.</returns>
        Task<bool> SendAsync(byte[] bytes, CancellationToken cancellationToken);

        /// <summary>
        /// Unlike ConnectAsync and SendAsync, this is synchronous and takes no cancellation token.
        /// </summary>
        void Disconnect();
    }
}
