using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Linq;

namespace WelvoLio.HttpWebrelay
{
    /// <summary>
    /// The Async Client Class for HTTP Communication to WebRelays
    /// </summary>
    public class AsynchronousClient
    {
        // The port number for the remote device.
        private const int port = 80;

        // ManualResetEvent instances signal completion.
        private ManualResetEvent connectDone =
            new ManualResetEvent(false);
        /// <summary>
        /// These three events belong to the instance, so each AsynchronousClient waits on and
        /// signals its own.
        /// </summary>
        private ManualResetEvent sendDone =
            new ManualResetEvent(false);
        private ManualResetEvent receiveDone =
            new ManualResetEvent(false);

        // The response from the remote device.
        private string response = string.Empty;

        private Socket _client;
        /// <summary>
        /// Set by SendMessage and cleared when a response finishes, or a receive, a connect or a
        /// send fails; while it is true, SendMessage drops new messages.
        /// </summary>
        private bool busy;
        private string IP;
        private bool _connected = false;


        public event EventHandler<ResponseEventArgs> ResponseUpdatedEvent;

        public class ResponseEventArgs : EventArgs
        {
            public string response { get; private set; }

            public ResponseEventArgs(string response)
            {
                this.response = response;
            }
        }
        
        public event EventHandler<ConnectionEventArgs> ConnectionEvent;
        public class ConnectionEventArgs : EventArgs
        {
            public bool connectionstate { get; private set; }

            public ConnectionEventArgs(bool state)
            {
                this.connectionstate = state;
            }
        }

        public AsynchronousClient(string ip)
        {
            IP = ip;
        }

        /// <summary>
        /// A message sent while a request is still running is dropped, not queued.
        /// </summary>
        public void SendMessage(string message)
        {
            if (!busy)
            {
                busy = true;
                #region Send Request
                SendRequest(message);
                #endregion
            }
        }

        /// <summary>
        /// Blocks until ConnectCallback signals connectDone.
        /// </summary>
        public void connect()
        {
            // Connect to a remote device.
            IPAddress ipAddress = IPAddress.Parse(IP);

            IPEndPoint remoteEP = new IPEndPoint(ipAddress, port);

            // Create a TCP/IP socket.
            _client = new Socket(ipAddress.AddressFamily, SocketType.Stream,
                ProtocolType.Tcp);
            

            // Connect to the remote endpoint.
            _client.BeginConnect(remoteEP,
                new AsyncCallback(ConnectCallback), _client);
            connectDone.WaitOne();
        }

        public void disconnect()
        {
            _client.Shutdown(SocketShutdown.Both);
            _client.Close();
            _client.Dispose();
        }

        private void OnDataRecieved(string data)
        {
            try
            {
                ResponseUpdatedEvent?.Invoke(this, new ResponseEventArgs(data));
                Console.WriteLine("Recieved{0}", data);

            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }
        }

        private void Senddata(string message)
        {
            try
            {
                _connected = false;
                IPAddress ipAddress = IPAddress.Parse(IP);

                IPEndPoint remoteEP = new IPEndPoint(ipAddress, port);

                if (_client.Connected)
                {
                    // Send data to the remote device.
                    Send(_client, message);
                    sendDone.WaitOne();

                    // Receive the response from the remote device.
                    Receive(_client);
                    receiveDone.WaitOne();
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
            OnDataRecieved(response);
            response = string.Empty;
        }

        /// <summary>
        /// Opens a new socket for each request and closes it afterwards, so every request is a
        /// separate connect, send and read-until-close cycle.
        /// </summary>
        private void SendRequest(string message)
        {
            #region Connect and Send

            try
            {
                // Reset first so the waits below block on this request's signals instead of
                // returning at once on signals left set by an earlier request.
                connectDone.Reset();
                sendDone.Reset();
                receiveDone.Reset();
                IPAddress ipAddress = IPAddress.Parse(IP);

                // Create a TCP/IP socket.

                IPEndPoint remoteEP = new IPEndPoint(ipAddress, port);
                Socket client = new Socket(ipAddress.AddressFamily,
                    SocketType.Stream, ProtocolType.Tcp);
                // Connect to the remote endpoint.
                client.BeginConnect(remoteEP,
                    new AsyncCallback(ConnectCallback), client);
                connectDone.WaitOne();
                // _connected is true only if ConnectCallback completed EndConnect; after a
                // SocketException it is false and the socket is just closed.
                if (_connected)
                {

                    byte[] msg = Encoding.ASCII.GetBytes(message);
                    client.Send(msg);

                    // Receive the response from the remote device.
                    Receive(client);
                    // receiveDone is set once the device closes its side of the connection, or when
                    // a read fails.
                    receiveDone.WaitOne();

                    // Release the socket.
                    client.Shutdown(SocketShutdown.Both);


                }
                client.Close();
                client.Dispose();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                busy = false;
            }

            #endregion
        }

        /// <summary>
        /// Runs on a pool thread. A SocketException reports disconnected and clears busy so a later
        /// request can try again.
        /// </summary>
        private void ConnectCallback(IAsyncResult ar)
        {
            try
            {
                try
                {
                    // Retrieve the socket from the state object.
                    Socket client = (Socket)ar.AsyncState;

                    // Complete the connection.
                    if (client == null)
                    {
                        onConnectionStatusChanged(false);
                    }
                    else
                    {
                        client.EndConnect(ar);
                        // The connected event is raised only on a change from disconnected to
                        // connected, not on every successful request.
                        if (!_connected) onConnectionStatusChanged(true);
                        _connected = true;
                    }
                }
                catch (ObjectDisposedException)
                {
                }
                catch (SocketException)
                {
                    onConnectionStatusChanged(false);

                    busy = false;
                }

                // Signal that the connection attempt has finished.
                connectDone.Set();


            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
        }

        /// <summary>
        /// _connected is updated before the event so handlers see the new state.
        /// </summary>
        private void onConnectionStatusChanged(bool b)
        {
            _connected = b;
            ConnectionEvent?.Invoke(this, new ConnectionEventArgs(b));

            Console.WriteLine("Report Connection Status : {0}", b ? "Connected" : "Disconnected");
        }

        /// <summary>
        /// Reads in chunks of 256 bytes; ReceiveCallback keeps posting reads until the device
        /// closes.
        /// </summary>
        private void Receive(Socket client)
        {
            try
            {
                // Create the state object.
                var state = new StateObject();
                state.workSocket = client;

                // Begin receiving the data from the remote device.
                client.BeginReceive(state.buffer, 0, 256, 0,
                    new AsyncCallback(ReceiveCallback), state);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
        }

        private void ReceiveCallback(IAsyncResult ar)
        {
            try
            {
                // Retrieve the state object and the client socket
                // from the asynchronous state object.
                StateObject state = (StateObject)ar.AsyncState;
                Socket client = state.workSocket;

                // Read data from the remote device.
                int bytesRead = client.EndReceive(ar);

                // A positive count means more may follow, so the text is kept and another read is
                // posted.
                if (bytesRead > 0)
                {
                    // There might be more data, so store the data received so far.
                    state.sb.Append(Encoding.ASCII.GetString(state.buffer, 0, bytesRead));

                    // Get the rest of the data.
                    client.BeginReceive(state.buffer, 0, 256, 0,
                        new AsyncCallback(ReceiveCallback), state);
                }
                else
                {
                    // All the data has arrived; put it in response.
                    if (state.sb.Length > 1)
                    {
                        response = state.sb.ToString();
                        // Raised only while _connected, so text read after a failed connect does
                        // not reach listeners.
                        if (_connected) OnDataRecieved(response);
                        state.sb.Clear();
                    }
                    // Clearing busy here is what lets the next SendMessage go out; it comes first
                    // so a poll made as soon as this one returns is not dropped.
                    busy = false;
                    // Signal that all bytes have been received.
                    receiveDone.Set();
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                busy = false;
                receiveDone.Set();
            }
        }

        /// <summary>
        /// ASCII encoding turns any non-ASCII character into '?'.
        /// </summary>
        private void Send(Socket client, String data)
        {
            // Convert the string data to byte data using ASCII encoding.
            try
            {


                byte[] byteData = Encoding.ASCII.GetBytes(data);

                // Begin sending the data to the remote device.
                client.BeginSend(byteData, 0, byteData.Length, 0,
                    new AsyncCallback(SendCallback), client);
            }
            catch (Exception e)
            {
                Console.WriteLine("Connection Error : ", e);
                throw;
            }
        }

        private void SendCallback(IAsyncResult ar)
        {
            try
            {
                // Retrieve the socket from the state object.
                Socket client = (Socket)ar.AsyncState;

                // Complete sending the data to the remote device.
                int bytesSent = client.EndSend(ar);

                // Signal that all bytes have been sent.
                sendDone.Set();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
        }
    }
}
