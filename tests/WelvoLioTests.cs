/*
 * Drives the WelvoLio device drivers against devices started on their own loopback addresses with
 * HostRun.Device, and checks both what the drivers report and what each device logs. Each test
 * starts its devices inside using blocks. Several tests rely on the device being gone once its
 * block ends to check disconnect, refusal and reconnect handling. Device-side effects are checked
 * through the device log with WaitFor or Lines. State that changes on background threads is
 * awaited with Eventually, which polls the condition rather than sleeping for a fixed time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using TNDoorStation.Hardware;
using WelvoLio;
using WelvoLio.CommonHardware;
using WelvoLio.Hardware;
using WelvoLio.Transports;
using Xunit;

namespace Tests
{
    /// <summary>The WelvoLio drivers (002) against their device stand-ins, on loopback addresses.</summary>
    public class WelvoLioTests
    {
        /// <summary>
        /// Polls the condition every 50 ms until it holds or more than timeoutMs has passed. It
        /// returns false on timeout, so the caller's Assert.True fails instead of the test hanging;
        /// with the default 10000 ms that is about 200 checks.
        /// </summary>
        private static bool Eventually(Func<bool> condition, int timeoutMs = 10000)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (!condition())
            {
                if (clock.ElapsedMilliseconds > timeoutMs) return false;
                Thread.Sleep(50);
            }
            return true;
        }

        [Fact]
        public void WebRelaySwitchesAndReadsItsInput()
        {
            var events = new List<string>();
            var relay = new WebRelay("127.0.0.2", true);
            using (var device = HostRun.Device("webrelay", "127.0.0.2"))
            {
                relay.Io.ConnectedEvent += (s, e) => events.Add("connected " + e.connectionstate);
                relay.Io.SensorEvent += (s, e) => events.Add("sensor " + e.sensorstatus);

                relay.Relay.Close();
                // Scratch.Http reads state.xml straight from the device, so this checks what the
                // device did, not what the driver believes.
                Assert.Contains("<relaystate>1</relaystate>", Scratch.Http(80, "GET", "/state.xml", "127.0.0.2"));
                relay.Relay.Open();
                Assert.Contains("<relaystate>0</relaystate>", Scratch.Http(80, "GET", "/state.xml", "127.0.0.2"));

                // The input change is confirmed in the device log before polling, so the poll that
                // follows cannot race it.
                device.Send("input 1");
                Assert.NotNull(device.WaitFor(l => l == "input = 1"));
                // Events fire only on a change: this first poll raises connected True and sensor
                // True, which open the list asserted below.
                relay.Io.getStatus();
                Assert.True(relay.Io.sensorStatus);
                // A repeat poll with the input unchanged must add no event, which is why the
                // asserted list has only three entries.
                relay.Io.getStatus();
                device.Send("input 0");
                Assert.NotNull(device.WaitFor(l => l == "input = 0"));
                relay.Io.getStatus();
                Assert.False(relay.Io.sensorStatus);
                Assert.Equal(new[] { "connected True", "sensor True", "sensor False" }, events);
            }
            // The device is gone once its using block ends, so this poll fails and must end the
            // list with connected False; the 200 ms pause leaves time for that event before it is
            // checked.
            relay.Io.getStatus();
            Thread.Sleep(200);
            Assert.Equal("connected False", events.Last());
        }

        [Fact]
        public void TwoWebRelaysPolledAtOnceKeepTheirOwnInputs()
        {
            using (var on = HostRun.Device("webrelay", "127.0.0.2"))
            using (HostRun.Device("webrelay", "127.0.0.7"))
            {
                on.Send("input 1");
                Assert.NotNull(on.WaitFor(l => l == "input = 1"));
                var relays = new[] { new WebRelayIO("127.0.0.2"), new WebRelayIO("127.0.0.7") };
                // Counts wrong readings over all 40 polls (two drivers times 20); Interlocked
                // keeps increments from the parallel bodies from being lost.
                int wrong = 0;
                Parallel.For(0, 2, k =>
                {
                    for (int i = 0; i < 20; i++)
                    {
                        // Starts from the other state, so a poll whose reply is lost shows too.
                        relays[k].ProcessResponse(k == 0 ? "" : "1</inputstate>");
                        relays[k].getStatus();
                        if (relays[k].sensorStatus != (k == 0)) Interlocked.Increment(ref wrong);
                    }
                });
                Assert.Equal(0, wrong);
            }
        }

        [Fact]
        public void WebRelayPollEndsWhenTheDeviceResetsTheLink()
        {
            // A bare listener on the relay's address accepts the poll, so the test decides how the
            // link ends.
            var listener = new TcpListener(IPAddress.Parse("127.0.0.7"), 80);
            listener.Start();
            try
            {
                var relay = new WebRelayIO("127.0.0.7");
                Task poll = Task.Run(() => relay.getStatus());
                using (Socket device = listener.AcceptSocket())
                {
                    device.Receive(new byte[256]);
                    // Linger on with a zero timeout makes disposing the socket reset the
                    // connection instead of closing it normally, once the request has been read.
                    device.LingerState = new LingerOption(true, 0);
                }
                // The poll must finish within 5 s of the reset rather than keep waiting on the
                // dead link.
                Assert.True(poll.Wait(5000));
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public void DoorStationSwitchesReadsItsRelayAndMovesToANewAddress()
        {
            using (var first = HostRun.Device("2n", "127.0.0.3", "admin", "secret"))
            using (var second = HostRun.Device("2n", "127.0.0.4", "admin", "secret"))
            {
                var door = new DoorStation2N(2, "127.0.0.3", true);
                var events = new List<string>();
                door.Io.ConnectedEvent += (s, e) => events.Add("connected " + e.connectionstate);
                door.Io.SensorEvent += (s, e) => events.Add("sensor " + e.sensorstatus);

                // Without credentials the switch request still reaches the device but is not
                // carried out, so no switch 2 on line appears.
                door.Relay.Open();
                Assert.NotNull(first.WaitFor(l => l.Contains("switch=2&action=on")));
                Assert.DoesNotContain("switch 2 on", first.Lines);
                // This unauthenticated poll adds no event, as the list asserted after the Close
                // shows.
                door.Io.getStatus();

                door.SetAuthenticationBasic("admin", "secret");
                door.Relay.Open();
                Assert.NotNull(first.WaitFor(l => l == "switch 2 on"));
                door.Io.getStatus();
                Assert.True(door.Io.sensorStatus);
                Assert.True(door.Io.IsConnected);
                door.Relay.Close();
                Assert.NotNull(first.WaitFor(l => l == "switch 2 off"));
                door.Io.getStatus();
                Assert.False(door.Io.sensorStatus);
                // On the first good poll, sensor True is recorded before connected True, and Close
                // adds only sensor False.
                Assert.Equal(new[] { "sensor True", "connected True", "sensor False" }, events);

                // After UpdateIp, both the switch command and the poll go to the second device.
                door.UpdateIp("127.0.0.4");
                door.Relay.Open();
                Assert.NotNull(second.WaitFor(l => l == "switch 2 on"));
                door.Io.getStatus();
                Assert.True(door.Io.sensorStatus);
                // Exactly two API GETs reach the second device, the switch at Open and the status
                // poll, so UpdateIp itself sends no API request there.
                Assert.Equal(2, second.Lines.Count(l => l.StartsWith("GET /api/")));
            }
        }

        [Fact]
        public void RestClientsAcceptOnlyCertificatesThatPassTheirChecks()
        {
            var client = new LCRestSharpClient("https://127.0.0.3/api");
            // Even with setIgnoreSSLPolicy called, the callback turns down a certificate with
            // chain errors and accepts one with no policy errors.
            client.setIgnoreSSLPolicy();
            Assert.False(client.RemoteCertificateValidationCallback(client, null, null, SslPolicyErrors.RemoteCertificateChainErrors));
            Assert.True(client.RemoteCertificateValidationCallback(client, null, null, SslPolicyErrors.None));
        }

        [Fact]
        public void PduLogsInPollsAndSwitchesOutlets()
        {
            using (var device = HostRun.Device("aten", "127.0.0.5", "admin", "pw"))
            using (var pdu = new AtenPdu("127.0.0.5", "admin", "pw", 4))
            {
                int changes = 0;
                pdu.StateChangedEvent += (s, e) => Interlocked.Increment(ref changes);
                // connect logs in and starts polling. With four outlets configured, the first
                // status read asks for o04, and the test then waits for at least four
                // StateChangedEvent raises.
                pdu.connect();
                Assert.NotNull(device.WaitFor(l => l == "read status o04 format"));
                Assert.True(Eventually(() => changes >= 4));
                Assert.False(pdu.Outlets[2].State);

                // CloseOutlet switches an outlet on and OpenOutlet switches it off, as the sw o02
                // on and sw o02 off lines show.
                pdu.CloseOutlet(2);
                pdu.RebootOutlet(3);
                // The reboot is sent after the on command, so once its line is logged, the earlier
                // line can be checked directly in Lines.
                Assert.NotNull(device.WaitFor(l => l == "sw o03 reboot imme"));
                Assert.Contains("sw o02 on imme", device.Lines);

                // The next poll, 5 s on, reads the selected outlet's state, voltage and current.
                pdu._outletSelected = 2;
                Assert.NotNull(device.WaitFor(l => l == "read meter olt o02 curr format", 8000));
                // Current, state and voltage of outlet 2 come from that meter reply, which is
                // handled on the polling side, hence Eventually.
                Assert.True(Eventually(() => pdu.Outlets[2].Current == 0.2));
                Assert.True(pdu.Outlets[2].State);
                Assert.Equal(230.0, pdu.Outlets[2].Voltage);

                pdu.OpenOutlet(2);
                // The pdu-wide Close, Open and Reboot send one command per outlet; all four
                // outlets are checked below for each of the three actions once the o04 reboot line
                // has arrived.
                pdu.Close();
                pdu.Open();
                pdu.Reboot();
                Assert.NotNull(device.WaitFor(l => l == "sw o04 reboot imme", 8000));
                var sent = device.Lines;
                Assert.Contains("sw o02 off imme", sent);
                foreach (string action in new[] { "on", "off", "reboot" })
                    for (int i = 1; i <= 4; i++) Assert.Contains("sw o0" + i + " " + action + " imme", sent);
            }
        }

        [Fact]
        public void PduGoesOnAfterAReplyItCannotRead()
        {
            using (var device = HostRun.Device("aten", "127.0.0.5", "admin", "pw"))
            using (var pdu = new AtenPdu("127.0.0.5", "admin", "pw", 4) { _outletSelected = 5 })
            {
                pdu.connect();
                Assert.NotNull(device.WaitFor(l => l == "read status o05 format"));
                pdu._outletSelected = 2;
                Assert.NotNull(device.WaitFor(l => l == "read meter olt o02 curr format", 12000));
            }
        }

        [Fact]
        public void PduLogsInAgainWhenTheDeviceComesBack()
        {
            using (var pdu = new AtenPdu("127.0.0.5", "admin", "pw", 2))
            {
                using (var device = HostRun.Device("aten", "127.0.0.5", "admin", "pw"))
                {
                    pdu.connect();
                    Assert.NotNull(device.WaitFor(l => l == "logged in admin"));
                }
                // With the first device gone, a new device on the same address must be logged into
                // again and polled within 10 s without any call from the test.
                Thread.Sleep(1000);
                using (var again = HostRun.Device("aten", "127.0.0.5", "admin", "pw"))
                {
                    Assert.NotNull(again.WaitFor(l => l == "read status o02 format", 10000));
                    // A single login line on the new device means the reconnect logs in once, not
                    // repeatedly.
                    Assert.Single(again.Lines, l => l == "logged in admin");
                }
            }
        }

        [Fact]
        public void PduWithAWrongPasswordNeverLogsIn()
        {
            using (var device = HostRun.Device("aten", "127.0.0.5", "admin", "pw"))
            {
                var pdu = new AtenPdu("127.0.0.5", "admin", "wrong", 2);
                pdu.connect();
                Assert.NotNull(device.WaitFor(l => l == "login failed for admin"));
                // After the failed login and Dispose, the device must show no successful login and
                // no read, so the driver never polls without a session.
                pdu.Dispose();
                Assert.DoesNotContain(device.Lines, l => l.StartsWith("logged in") || l.StartsWith("read"));
            }
        }

        [Fact]
        public void UniBotSendsTheTokenRequestWithItsKey()
        {
            using (var device = HostRun.Device("ubibot", "127.0.0.6", "8080"))
            {
                // clientUriTemplate points at the local device so the token requests land there.
                var sensor = new UniBotGs1("KEY1") { clientUriTemplate = "http://127.0.0.6:8080/accounts" };
                sensor.setAuthenticationBasic("user", "pass");
                sensor.Initialize();
                sensor.getStatus();
                // Exactly two token requests carrying KEY1 are expected across Initialize and
                // getStatus together.
                Assert.Equal(2, device.Lines.Count(l => l == "GET /accounts/generate_access_token?AccountKey=KEY1"));
            }
        }

        [Fact]
        public void RestRequestsWithBasicCredentials()
        {
            using (HostRun.Device("2n", "127.0.0.3", "admin", "secret"))
            {
                // Each call leaves the reply body in content. For both request and requestDigest,
                // rejected credentials give 401 Unauthorised there, and an unknown path sets error
                // to text starting with Error in Request.
                var rest = new LCRest();
                rest.init("http://127.0.0.3/api/");
                rest.request("admin", "secret", "io/status");
                Assert.Contains("\"port\":\"relay1\"", rest.content);
                rest.request("admin", "wrong", "io/status");
                Assert.Equal("401 Unauthorised", rest.content);
                rest.requestDigest("admin", "wrong", "switch/status");
                Assert.Equal("401 Unauthorised", rest.content);
                rest.requestDigest("admin", "secret", "switch/status");
                Assert.Contains("\"switches\"", rest.content);
                // error is empty after this successful call, even though the call before it was
                // rejected.
                Assert.Equal("", rest.error);
                rest.requestDigest("admin", "secret", "nothing");
                Assert.StartsWith("Error in Request", rest.error);
                rest.request("admin", "secret", "nothing");
                Assert.StartsWith("Error in Request", rest.error);
            }
        }

        [Fact]
        public void TcpAsyncRaisesOneEventPerFrame()
        {
            using (HostRun.Device("aten", "127.0.0.5", "admin", "pw"))
            using (var tcp = new tcpAsync("127.0.0.5", 23, '>'))
            {
                var frames = new List<string>();
                bool connected = false, disconnected = false;
                tcp.isConnected += () => connected = true;
                tcp.isDisconnected += () => disconnected = true;
                // The handler locks the list because it can run off the test thread while
                // Eventually reads the count.
                tcp.dataRecieved += data => { lock (frames) frames.Add(data); };
                tcp.Connect();
                // Connect returns only after isConnected has fired.
                Assert.True(connected);
                Assert.True(Eventually(() => frames.Count == 1));
                tcp.SendMessage("admin\r");
                Assert.True(Eventually(() => frames.Count == 2));
                tcp.SendMessage("pw\r");
                Assert.True(Eventually(() => frames.Count == 3));
                // Each prompt or reply arrives as exactly one dataRecieved event.
                Assert.Equal(new[] { "Login:", "\r\nPassword:", "\r\nLogged in successfully\r\n\r\n>" }, frames);
                tcp.Disconnect();

                // Connecting again waits for the new link; a failed login makes the device close it.
                connected = false;
                tcp.Connect();
                Assert.True(connected);
                tcp.SendMessage("admin\r");
                tcp.SendMessage("wrong\r");
                Assert.True(Eventually(() => disconnected));
            }
            // No device listens any more, so this Connect is refused and must return within 5 s
            // instead of blocking.
            using (var refused = new tcpAsync("127.0.0.5", 23, '>'))
            {
                Assert.True(Task.Run(() => refused.Connect()).Wait(5000));
            }
        }
    }
}
