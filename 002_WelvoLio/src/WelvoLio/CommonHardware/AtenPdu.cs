/*
 * Controls a switched power distribution unit over a Telnet session on port 23 through a
 * SimpleTcpClient. Each received chunk is decoded as UTF-8 and scanned for the login prompts,
 * which are answered with the username and password. The success banner starts a 5-second poll
 * timer, marks the session logged in and idle, and queues status reads. Outlet commands pass
 * through a priority queue and a standard queue guarded by _queueLock, and each device prompt
 * sends the next queued command, priority first, or marks the link idle. Replies update the base
 * Outlets entries and raise StateChangedEvent, while a disconnect stops polling and retries the
 * connection.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using RestSharp;
using Crestron.SimplSharp;
using System.Timers;
using WelvoLio.Hardware;
using WelvoLio.Transports;
using Newtonsoft.Json;
using SimpleTcp;
using Newtonsoft.Json.Linq;

namespace WelvoLio.CommonHardware
{
    /// <summary>
    /// Class for Direct Control of Aten PDU Over Telnet
    /// <remarks>
    /// tested on PE7108 but should work on others
    /// </remarks>
    /// </summary>
    public class AtenPdu : PDUBase, IDisposable
    { 
        /// <summary>
        /// Runs Poll every 5000 ms; the login banner starts it and a disconnect stops it.
        /// </summary>
        private System.Timers.Timer _pollTimer;
        private int _port;

        /// <summary>
        /// Set by the login banner and cleared on disconnect; while it is false, replies are not
        /// parsed and the link is held busy.
        /// </summary>
        private bool _loggedIn = false;
        /// <summary>
        /// True while a sent command awaits its prompt. While it is true, priority commands are
        /// queued instead of sent and Poll sends nothing.
        /// </summary>
        private bool _busy;

        /// <summary>
        /// Counts failed reconnect attempts since the last connect, so after more than 10 failures
        /// in a row Reconnect returns at once.
        /// </summary>
        private int numberofReconnects;

        Queue<string> PriorityMsgQueue = new Queue<string>();
        Queue<string> StandardMsgQueue = new Queue<string>();

        // Guards both queues and busy, which the poll timer and the data-received thread share.
        private readonly object _queueLock = new object();

        private SimpleTcpClient _client;

        /// <summary>
        /// The base builds Outlets keyed 1 to numberofOutlets. The timer is only created here, so
        /// nothing is polled before login, and _outletSelected 0 makes status reads cover every
        /// outlet.
        /// </summary>
        public AtenPdu(string ip,string username,string password,int numberofOutlets):base(numberofOutlets)
        {
            this.username = username;
            this.password = password;
            IP = ip;
            _port = 23;
            _pollTimer=new System.Timers.Timer();
                    _pollTimer.Interval = 5000;
                    _pollTimer.Elapsed += Poll;
                    _outletSelected = 0;
        }

        /// <summary>
        /// Sleeps 500 ms and calls connect until IsConnected turns true; a connect that throws
        /// raises the failure count and starts again through recursion. For example, the eleventh
        /// failure lifts the count to 11, and the next call returns at the first check.
        /// </summary>
        private void Reconnect()
        {
            if (numberofReconnects > 10) return;
            try
            {
                while (IsConnected ==false)
                {
                    Thread.Sleep(500);
                    connect();
                }
            }
            catch (Exception e)
            {
                numberofReconnects++;
                Reconnect();
            }
        }

        /// <summary>
        /// A fresh client and fresh handler wiring are made on each call; exceptions are logged and
        /// rethrown so Reconnect can count them.
        /// </summary>
        public override void connect()
        {
            try
            {
                _client = new SimpleTcpClient($"{IP}:{_port}");
                _client.Events.Connected += Connected;
                _client.Events.Disconnected += Disconnected;
                _client.Events.DataReceived += EventsOnDataReceived;
                _client.Connect();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }
           
        }

        private void EventsOnDataReceived(object sender, DataReceivedEventArgs e)
        {
            ProcessResponse(e.Data);
        }

        private void ClientOnisDisconnected()
        {
            IsConnected = false;
            if (LogEnabled) Log("DisConnected");
            _loggedIn = false;
            _busy = true;
            _pollTimer.Stop();
            Reconnect();
        }

        /// <summary>
        /// Clearing the login means the next session must pass the prompts again, and setting busy
        /// keeps priority commands queued until the new login banner clears it. Reconnect runs on
        /// the thread that raised this event.
        /// </summary>
        private void Disconnected(object sender, EventArgs e)
        {
            IsConnected = false;
            if (LogEnabled) Log("DisConnected");
            _loggedIn = false;
            _busy = true;
            _pollTimer.Stop();
            Reconnect();
        }

        /// <summary>
        /// Resets the failure count so a later drop gets a fresh set of retries.
        /// </summary>
        private void Connected(object sender, EventArgs e)
        {
            numberofReconnects = 0;
            IsConnected = true;
            if (LogEnabled) Log("Connected");
        }

        private void ClientOnisConnected()
        {
            IsConnected = true;
            if (LogEnabled) Log("Connected");
        }

        private void ClientOndataRecieved(string data)
        {
            ProcessResponse(data);

        }

        private void ProcessResponse(byte[] bytedata)
        {
            string data = System.Text.Encoding.UTF8.GetString(bytedata);
            ProcessResponse(data);
        }

        /// <summary>
        /// The login checks run on every chunk before the logged-in test, so each Login: or
        /// Password: text is answered whenever it appears. Once logged in, a chunk is read as an
        /// outlet status, else a voltage, else a current, and is then checked for a prompt.
        /// </summary>
        private void ProcessResponse(string data)
        {
            if (data.Contains("Login:"))
            {
                Console.WriteLine("Sending username {0}",username);
                DirectSend($"{username}\r");
            }

            if (data.Contains("Password:"))
            {
                Console.WriteLine("Sending Password");
                DirectSend( $"{password}\r");
            }

            // After the banner, getStatus queues reads that go out when a prompt arrives or when a
            // poll finds the link idle.
            if (data.Contains("Logged in successfully"))
            {
                Console.WriteLine("Logging : Logged In");
                _pollTimer.Start();
                _loggedIn = true;
                _busy = false;
                getStatus();
            }
            try
            {
                if (_loggedIn)
                {
                    if (LogEnabled) if (data.Length > 1)
                    {
                        Log($"Data :{data}:{data.Length}");
                    }

                    // Takes the digits, with an optional decimal part, that follow "V:"; for
                    // example "V:230.5 W" yields "230.5". The current pattern below does the same
                    // after "C:".
                    string voltagepattern = @"(?<=V:)\d*\.?\d*\b";
                    Match voltagematch = Regex.Match(data, voltagepattern);

                    string currentpattern = @"(?<=C:)\d*\.?\d*\b";
                    Match currentmatch = Regex.Match(data, currentpattern);


                    // The outlet number follows "Outlet ": "Outlet 03 on" gives "03", which
                    // converts to 3. The state is on when the chunk contains "on" anywhere, else
                    // off.
                    if (data.Contains("read status"))
                    {
                        string outletstatuspattern = @"(?<=Outlet )\d*\b";
                        Match outletmatch = Regex.Match(data, outletstatuspattern);
                        // An empty match, or a number with no Outlets key, throws; the catch below
                        // handles it.
                        int _outletnumber = Convert.ToInt16(outletmatch.Value);
                       

                        if (data.Contains("on"))
                        {
                            Outlets[_outletnumber].State = true;
                            Console.WriteLine("Outlet {0} On", outletmatch);
                        }
                        else
                        {
                            Outlets[_outletnumber].State = false;
                            Console.WriteLine("Outlet {0} Off", outletmatch);
                        }
                        OnStateChanged();
                    }
                    else if (voltagematch.Success)
                    {
                        Console.WriteLine("'{0}' Voltage found at index {1}",
                            voltagematch.Value, voltagematch.Index);
                        // Readings are stored only for a selected outlet; with _outletSelected 0
                        // they are only printed.
                        if (_outletSelected > 0)
                        {
                            Outlets[_outletSelected].Voltage = Convert.ToDouble(voltagematch.Value);
                            OnStateChanged();
                        }
                    }
                    else if (currentmatch.Success)
                    {
                        Console.WriteLine("'{0}' Current found at index {1}",
                            currentmatch.Value, currentmatch.Index);
                        if (_outletSelected > 0)
                        {
                            Outlets[_outletSelected].Current = Convert.ToDouble(currentmatch.Value);
                            OnStateChanged();
                        }
                    }

                    // A chunk holding ">" or exactly two characters counts as a prompt. Send sets
                    // busy again, so one queued command goes out per prompt.
                    if (data.Contains(">") || data.Length == 2)
                    lock (_queueLock)
                    {
                        Console.WriteLine("Ready! {0} {1}", PriorityMsgQueue.Count, StandardMsgQueue.Count);
                        if (PriorityMsgQueue.Count > 0)
                        {
                            string message = PriorityMsgQueue.Dequeue();
                            Send(message);
                        }
                        else if (StandardMsgQueue.Count > 0)
                        {
                            string message = StandardMsgQueue.Dequeue();
                            Send(message);
                        }
                        else
                        {
                            // Both queues are empty, so the link is idle and the next priority
                            // command is sent at once.
                            _busy = false;
                        }
                    }
                }
                else
                {
                    // Before login, holding busy keeps priority commands in the queue until the
                    // banner arrives.
                    _busy = true;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Error in Processing Response : {0}", e);
                // A chunk that also carried the prompt leaves the link idle, so the next poll sends
                // the queue on; otherwise busy stays true until the next prompt arrives.
                _busy = !(data.Contains(">") || data.Length == 2);
            }
        }

        /// <summary>
        /// Writes straight to the socket without touching the queues or the busy flag; the login
        /// replies use it.
        /// </summary>
        private void DirectSend(string msg)
        {
                _client.Send(msg);
        }

        public override void setAuthenticationBasic(string user, string pass)
        {
            throw new NotSupportedException();
        }

        public override void setAuthenticationNone()
        {
            throw new NotSupportedException();
        }

        public override void SetWebProtocol(string webprotocol)
        {
            throw new NotSupportedException();
        }

        public override void UpdateIp(string ipaddress)
        {
            throw new NotSupportedException();
        }

        public override void SetLogging(bool enable)
        {
            LogEnabled = enable;
        }

        /// <summary>
        /// Has no setter or initializer, so it reads false.
        /// </summary>
        public override bool SupportsPolling { get; }

        /// <summary>
        /// Queues an on command for every outlet as standard commands, each waiting its turn at a
        /// prompt. The number is two digits, so outlet 1 becomes "sw o01 on imme".
        /// </summary>
        public override void Close()
        {
            for (int i = 1; i <= Outlets.Count; i++)
            {

                SendStandardCommand($"sw o{i.ToString("D2")} on imme \r");
            }
        }

        public override void Reboot()
        {
            for (int i = 1; i <= Outlets.Count; i++)
            {

                SendStandardCommand($"sw o{i.ToString("D2")} reboot imme \r");
            }
        }

        /// <summary>
        /// Single-outlet commands take the priority path: they are sent now if the link is idle,
        /// else ahead of any standard command.
        /// </summary>
        public override void RebootOutlet(int i)
        {
            SendPriorityCommand($"sw o{i.ToString("D2")} reboot imme \r");
        }

        public override void CloseOutlet(int outletID)
        {
            SendPriorityCommand($"sw o{outletID.ToString("D2")} on imme \r");
        }

        public override void Open()
        {
            for (int i = 1; i <= Outlets.Count; i++)
            {
                SendStandardCommand($"sw o{i.ToString("D2")} off imme \r");
            }
        }

        public override void OpenOutlet(int outletID)
        {
            SendPriorityCommand($"sw o{outletID.ToString("D2")} off imme \r");
        }

        /// <summary>
        /// The idle test and the send or enqueue happen under the lock, so a prompt handled at the
        /// same moment cannot send another command in between.
        /// </summary>
        public void SendPriorityCommand(string message)
        {
            lock (_queueLock)
            {
                if (!_busy)
                {
                    Send(message);
                }
                else
                {
                    PriorityMsgQueue.Enqueue(message);
                }
            }
        }

        /// <summary>
        /// Standard commands are always queued and go out when a prompt arrives, or, while the link
        /// is idle, at the next poll.
        /// </summary>
        public void SendStandardCommand(string message)
        {
            lock (_queueLock)
                StandardMsgQueue.Enqueue(message);
        }

        /// <summary>
        /// Every caller holds _queueLock. Setting busy after writing makes the following commands
        /// wait for the device's next prompt.
        /// </summary>
        private void Send(string msg)
        {
            Console.WriteLine(msg);
            DirectSend( msg);
            _busy = true;
        }

        /// <summary>
        /// An idle link gets no prompt to send the queue on, so the poll sends its first command.
        /// </summary>
        private void Poll(object sender, ElapsedEventArgs e)
        {
            // Status reads are queued before the idle test, so an idle link has something for
            // Dequeue to send.
            getStatus();
            lock (_queueLock)
                if (!_busy) Send(StandardMsgQueue.Dequeue());
        }

        /// <summary>
        /// With no outlet selected, every outlet's on/off state is read. Otherwise the selected
        /// outlet's state, voltage and current are read, and ProcessResponse files the readings
        /// under _outletSelected.
        /// </summary>
        public override void getStatus()
        {
            if (_outletSelected == 0)
            {
                getPowerStatusAll();
            }
            else
            {
                getOutletStatus(_outletSelected);
            }
        }

        public void getPowerStatusAll() 
        {
            for (int i = 1; i <= Outlets.Count; i++)
            {
                getPowerStatus(i);
            }
        }

        /// <summary>
        /// Outlet 7 gives "read status o07 format".
        /// </summary>
        private void getPowerStatus(int outletID) 
        {
            string _outIDstr = outletID.ToString("D2");
            SendStandardCommand("read status o"+_outIDstr+ " format \r");
        }

        /// <summary>
        /// Three standard commands, queued in this order and sent one per prompt.
        /// </summary>
        private void getOutletStatus(int outletID) 
        {
            string _outIDstr = outletID.ToString("D2");
            SendStandardCommand("read status o"+_outIDstr+ " format \r");
            SendStandardCommand("read meter olt o" +_outIDstr+ " volt format \r");
            SendStandardCommand("read meter olt o"+_outIDstr+ " curr format \r");
        }

        public void Log(string comment)
        {
            Console.WriteLine(comment);
        }

        /// <summary>
        /// The null checks let this run even when connect was never called.
        /// </summary>
        public void Dispose()
        {
            _client?.Dispose();
            _pollTimer?.Dispose();
        }
    }
}
