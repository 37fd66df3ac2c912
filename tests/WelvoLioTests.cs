using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using TNDoorStation.Hardware;
using WelvoLio;
using WelvoLio.CommonHardware;
using WelvoLio.Transports;
using Xunit;

namespace Tests
{
    /// <summary>The WelvoLio drivers (002) against their device stand-ins, on loopback addresses.</summary>
    public class WelvoLioTests
    {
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
                Assert.Contains("<relaystate>1</relaystate>", Scratch.Http(80, "GET", "/state.xml", "127.0.0.2"));
                relay.Relay.Open();
                Assert.Contains("<relaystate>0</relaystate>", Scratch.Http(80, "GET", "/state.xml", "127.0.0.2"));

                device.Send("input 1");
                Assert.NotNull(device.WaitFor(l => l == "input = 1"));
                relay.Io.getStatus();
                Assert.True(relay.Io.sensorStatus);
                relay.Io.getStatus();
                device.Send("input 0");
                Assert.NotNull(device.WaitFor(l => l == "input = 0"));
                relay.Io.getStatus();
                Assert.False(relay.Io.sensorStatus);
                Assert.Equal(new[] { "connected True", "sensor True", "sensor False" }, events);
            }
            relay.Io.getStatus();
            Thread.Sleep(200);
            Assert.Equal("connected False", events.Last());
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

                door.Relay.Open();
                Assert.NotNull(first.WaitFor(l => l.Contains("switch=2&action=on")));
                Assert.DoesNotContain("switch 2 on", first.Lines);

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
                Assert.Equal(new[] { "sensor True", "connected True", "sensor False" }, events);

                door.UpdateIp("127.0.0.4");
                door.Relay.Open();
                Assert.NotNull(second.WaitFor(l => l == "switch 2 on"));
                door.Io.getStatus();
                Assert.True(door.Io.sensorStatus);
                Assert.Equal(2, second.Lines.Count(l => l.StartsWith("GET /api/")));
            }
        }

        [Fact]
        public void PduLogsInPollsAndSwitchesOutlets()
        {
            using (var device = HostRun.Device("aten", "127.0.0.5", "admin", "pw"))
            using (var pdu = new AtenPdu("127.0.0.5", "admin", "pw", 4))
            {
                int changes = 0;
                pdu.StateChangedEvent += (s, e) => Interlocked.Increment(ref changes);
                pdu.connect();
                Assert.NotNull(device.WaitFor(l => l == "read status o04 format"));
                Assert.True(Eventually(() => changes >= 4));
                Assert.False(pdu.Outlets[2].State);

                pdu.CloseOutlet(2);
                pdu.RebootOutlet(3);
                Assert.NotNull(device.WaitFor(l => l == "sw o03 reboot imme"));
                Assert.Contains("sw o02 on imme", device.Lines);

                // The next poll, 5 s on, reads the selected outlet's state, voltage and current.
                pdu._outletSelected = 2;
                Assert.NotNull(device.WaitFor(l => l == "read meter olt o02 curr format", 8000));
                Assert.True(Eventually(() => pdu.Outlets[2].Current == 0.2));
                Assert.True(pdu.Outlets[2].State);
                Assert.Equal(230.0, pdu.Outlets[2].Voltage);

                pdu.OpenOutlet(2);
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
        public void PduWithAWrongPasswordNeverLogsIn()
        {
            using (var device = HostRun.Device("aten", "127.0.0.5", "admin", "pw"))
            {
                var pdu = new AtenPdu("127.0.0.5", "admin", "wrong", 2);
                pdu.connect();
                Assert.NotNull(device.WaitFor(l => l == "login failed for admin"));
                pdu.Dispose();
                Assert.DoesNotContain(device.Lines, l => l.StartsWith("logged in") || l.StartsWith("read"));
            }
        }

        [Fact]
        public void UniBotSendsTheTokenRequestWithItsKey()
        {
            using (var device = HostRun.Device("ubibot", "127.0.0.6", "8080"))
            {
                var sensor = new UniBotGs1("KEY1") { clientUriTemplate = "http://127.0.0.6:8080/accounts" };
                sensor.Initialize();
                sensor.getStatus();
                Assert.Equal(2, device.Lines.Count(l => l == "GET /accounts/generate_access_token?AccountKey=KEY1"));
            }
        }

        [Fact]
        public void RestRequestsWithBasicCredentials()
        {
            using (HostRun.Device("2n", "127.0.0.3", "admin", "secret"))
            {
                var rest = new LCRest();
                rest.init("http://127.0.0.3/api/");
                rest.request("admin", "secret", "io/status");
                Assert.Contains("\"port\":\"relay1\"", rest.content);
                rest.request("admin", "wrong", "io/status");
                Assert.Equal("401 Unauthorised", rest.content);
                rest.requestDigest("admin", "secret", "switch/status");
                Assert.Contains("\"switches\"", rest.content);
                Assert.Equal("", rest.error);
                rest.requestDigest("admin", "secret", "nothing");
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
                bool connected = false;
                tcp.isConnected += () => connected = true;
                tcp.dataRecieved += data => { lock (frames) frames.Add(data); };
                tcp.Connect();
                Assert.True(connected);
                Assert.True(Eventually(() => frames.Count == 1));
                tcp.SendMessage("admin\r");
                Assert.True(Eventually(() => frames.Count == 2));
                tcp.SendMessage("pw\r");
                Assert.True(Eventually(() => frames.Count == 3));
                Assert.Equal(new[] { "Login:", "\r\nPassword:", "\r\nLogged in successfully\r\n\r\n>" }, frames);
                tcp.Disconnect();
            }
        }
    }
}
