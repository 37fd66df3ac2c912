/*
 * Wraps a TCP client socket with asynchronous connect, send and receive, and splits the incoming
 * stream into messages. Connect blocks on connectDone until ConnectCallback finishes; on success
 * that callback raises isConnected and starts a receive loop that raises dataRecieved each time
 * the Etx character or a colon arrives, delimiter included. A zero-byte read means the peer has
 * closed, so the socket is closed and isDisconnected is raised. Sends are started with BeginSend
 * and not awaited, while Send_ and Recieve_ block on the same socket.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace WelvoLio.Transports
{
    public class tcpAsync : IDisposable
    {
        private int _debugLevel;
        string _ipaddress;
        private IPAddress _ip;
        private IPEndPoint _endpoint;
        Socket _client;
        private int _port;
        #region Events and Delegates
        public delegate void Connected();
        public event Connected isConnected;

        public delegate void Disconnected();
        public event Disconnected isDisconnected;

        public delegate void DataRecieved(string data);
        public event DataRecieved dataRecieved;
        #endregion

        #region Constructors
        /// <summary>
        /// IPAddress.Parse throws on text that is not an IP address, so a bad address fails here
        /// rather than at Connect. The wait handles start unsignaled.
        /// </summary>
        public tcpAsync( string ip, int port, char etx)
        {
            _debugLevel = 0;
            _ipaddress = ip;
            _LogHeader = string.Format("[TCP_Client_{0}]", _ipaddress);
            _ip = IPAddress.Parse(ip);
            _port = port;
            _endpoint = new IPEndPoint(_ip, port);

            Etx = etx;

            connectDone = new ManualResetEvent(false);
            sendDone = new ManualResetEvent(false);
            receiveDone = new ManualResetEvent(false);
        }
        #endregion

        /// <summary>
        /// A new socket each time lets Connect follow a Disconnect, since a closed socket cannot be
        /// reused.
        /// </summary>
        public void Connect()
        {
            _client = new Socket(_ip.AddressFamily, SocketType.Stream, ProtocolType.Tcp);

            Connect(_endpoint, _client);
        }

        /// <summary>
        /// Needs a prior Connect, as _client is null until then.
        /// </summary>
        public void Disconnect()
        {
            _client.Shutdown(SocketShutdown.Both);
            _client.Close();
        }

        /// <summary>
        /// One instance serves a whole receive loop, so its builder carries a partial message from
        /// one 256-byte chunk to the next.
        /// </summary>
        public class StateObject
        {
            public const int BufferSize = 256;
            public Socket workSocket = null;
            public byte[] buffer = new byte[BufferSize];
            public StringBuilder sb = new StringBuilder();
        }

        #region Async Methods
        /// <summary>
        /// Reset first so a signal left by an earlier attempt does not release the wait at once;
        /// ConnectCallback sets it on success and on failure.
        /// </summary>
        public void Connect(EndPoint remoteEP, Socket client)
        {
            connectDone.Reset();

            // Connect to the remote endpoint.
            client.BeginConnect(remoteEP,
                new AsyncCallback(ConnectCallback), client);
            connectDone.WaitOne();
        }

        /// <summary>
        /// Read for every received character, so a change applies from the next character on.
        /// </summary>
        public char Etx { get; set; }

        /// <summary>
        /// Returns once the send has started; SendCallback sets sendDone, but nothing here waits
        /// for it.
        /// </summary>
        public void SendMessage(string data)
        {

            // Send data to the remote device.
            Send(_client, data);

        }

        /// <summary>
        /// Encoding.ASCII turns any character above 127 into '?'.
        /// </summary>
        private void Send(Socket client, String data)
        {

            // Convert the string data to byte data using ASCII encoding.
            byte[] byteData = Encoding.ASCII.GetBytes(data);

            // Begin sending the data to the remote device.
            client.BeginSend(byteData, 0, byteData.Length, 0,
                new AsyncCallback(SendCallback), client);


        }

        public char STX { get; set; }

        /// <summary>
        /// Blocking send that returns the number of bytes written.
        /// </summary>
        public int Send_(string data)
        {
            byte[] byteData = Encoding.ASCII.GetBytes(data);
            return _client.Send(byteData);

        }

        /// <summary>
        /// Blocks until data arrives and returns at most 1024 bytes with no splitting into
        /// messages; it returns an empty string when the peer has closed.
        /// </summary>
        public string Recieve_()
        {

            byte[] bytes = new byte[1024];
            int bytesRec = _client.Receive(bytes);
            return Encoding.ASCII.GetString(bytes, 0, bytesRec);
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


        /// <summary>
        /// isConnected is raised before connectDone is set, so its handlers finish before Connect
        /// returns; the receive loop starts only after that.
        /// </summary>
        private void ConnectCallback(IAsyncResult ar)
        {
            try
            {
                // Retrieve the socket from the state object.
                Socket client = (Socket)ar.AsyncState;

                // Complete the connection.
                client.EndConnect(ar);

                OnIsConnected();
                connectDone.Set();
                Receive(client);

            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                // A failed connect ends the wait too, without a connected event.
                connectDone.Set();
            }
        }

        private void Receive(Socket client)
        {
            try
            {
                // Create the state object.
                StateObject state = new StateObject();
                state.workSocket = client;

                // Begin receiving the data from the remote device.
                client.BeginReceive(state.buffer, 0, StateObject.BufferSize, 0,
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

                if (bytesRead > 0)
                {
                    // There might be more data, so store the data received so far.


                    string recieved = Encoding.ASCII.GetString(state.buffer, 0, bytesRead);
                    // With Etx '\r', a chunk "ab\rcd" raises "ab\r" and keeps "cd" in the builder;
                    // a chunk "Login:" raises "Login:" through the colon rule.
                    foreach (char c in recieved)
                    {
                        if (c == Etx || c == ':')
                        {
                            state.sb.Append(c);
                            OnDataRecieved(state.sb.ToString());
                            state.sb.Clear();
                        }
                        else
                        {
                            state.sb.Append(c);
                        }

                    }
                    client.BeginReceive(state.buffer, 0, StateObject.BufferSize, 0,
                        new AsyncCallback(ReceiveCallback), state);

                }
                else
                {
                    // The peer has closed: signal that all bytes have been received, then close
                    // this side and tell the listeners.
                    receiveDone.Set();
                    client.Close();
                    OnIsDisconnected();
                }
            }
            catch (ObjectDisposedException e)
            {
                // A receive still pending when the socket is closed or disposed ends here; the
                // loop stops and isDisconnected is not raised.
                Console.WriteLine("{0} Caught Object Disposed Exception", _LogHeader);
            }
            catch (Exception e)
            {
                // Any other failure also ends the loop without a disconnect event.
                Console.WriteLine(e.ToString());
            }
        }

        /// <summary>
        /// Virtual, so subclasses can act on or change how each event is raised.
        /// </summary>
        protected virtual void OnIsConnected()
        {
            isConnected?.Invoke();
        }
        protected virtual void OnIsDisconnected()
        {
            isDisconnected?.Invoke();

        }

        protected virtual void OnDataRecieved(string data)
        {
            dataRecieved?.Invoke(data);
        }
        #endregion



        #region Private fields
        private ManualResetEvent connectDone;
        private ManualResetEvent sendDone;
        private ManualResetEvent receiveDone;

        private ManualResetEvent disconnectDone;

        #endregion




        #region Debug Methods
        /// <summary>
        /// Built in the constructor as "[TCP_Client_" plus the IP, and used as the prefix of the
        /// disposed-socket message.
        /// </summary>
        public string _LogHeader { get; set; }
        public Guid _debugGuid { get; set; }
        public void setDebugLevel(int level)
        {
            _debugLevel = level;
        }


        #endregion

        /// <summary>
        /// The null checks let this run when Connect was never called.
        /// </summary>
        public void Dispose()
        {
            _client?.Dispose();
            connectDone?.Dispose();
            sendDone?.Dispose();
            receiveDone?.Dispose();
        }
    }
}
