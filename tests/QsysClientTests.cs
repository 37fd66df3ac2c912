/*
 * Drives QSYSClient directly against "qsys" device programs, and checks the JSON-RPC lines each
 * device receives and what the client logs to the console. Console output goes to a StringWriter
 * for the whole test and is restored in finally.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using AudioTheme;
using Xunit;

namespace Tests
{
    public class QsysClientTests
    {
        [Fact]
        public void SendsNoOpsAndCommandsLogsRepliesAndReconnects()
        {
            var log = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(TextWriter.Synchronized(log));
            try
            {
                var core = HostRun.Device("qsys", "127.0.0.2");
                var client = new QSYSClient("127.0.0.2", 1710) { logEnabled = true };
                client.Initialize();
                Assert.NotNull(core.WaitFor(l => l.Contains("\"method\":\"NoOp\"")));

                // A second client on another core keeps its own link.
                var other = HostRun.Device("qsys", "127.0.0.3");
                new QSYSClient("127.0.0.3", 1710).Initialize();
                Assert.NotNull(other.WaitFor(l => l.Contains("\"method\":\"NoOp\"")));

                // Request ids count up per client from 100: the first NoOp is 100, these three are
                // 101 to 103 and the next NoOp is 104.
                client.LoopPlayerPlayFile("SFX", "Audio/x.wav", 3);
                client.LoopPlayerPlayFileLoop("POL_EOS", "Audio/y.wav", 1);
                client.StopPlayer("SFX", new[] { 1, 2 });
                Assert.NotNull(core.WaitFor(l => l.Contains("LoopPlayer.Stop")));
                var lines = core.Lines;
                // lines[0] is the device's listening line, so lines[1] is the first request.
                Assert.Equal("{\"jsonrpc\":\"2.0\",\"method\":\"NoOp\",\"params\":{},\"id\":100}", lines[1]);
                Assert.Contains("{\"jsonrpc\":\"2.0\",\"method\":\"LoopPlayer.Start\",\"params\":{\"Files\":[{\"Name\":\"Audio/x.wav\",\"Mode\":\"mono\",\"Output\":3}],\"Name\":\"SFX\",\"Loop\":false},\"id\":101}", lines);
                Assert.Contains("{\"jsonrpc\":\"2.0\",\"method\":\"LoopPlayer.Start\",\"params\":{\"Files\":[{\"Name\":\"Audio/y.wav\",\"Mode\":\"mono\",\"Output\":1}],\"Name\":\"POL_EOS\",\"Loop\":true},\"id\":102}", lines);
                Assert.Contains("{\"jsonrpc\":\"2.0\",\"method\":\"LoopPlayer.Stop\",\"params\":{\"Name\":\"SFX\",\"Outputs\":[1,2]},\"id\":103}", lines);
                // The second device got no commands, only its own NoOps.
                Assert.DoesNotContain(other.Lines, l => l.Contains("LoopPlayer"));
                other.Dispose();

                // The next NoOp comes 5 s after the first.
                Assert.NotNull(core.WaitFor(l => l.Contains("NoOp") && l.Contains("\"id\":104"), 8000));
                Thread.Sleep(300);
                // Each reply is logged, also those that arrive together.
                for (int id = 100; id <= 104; id++) Assert.Contains("\"id\": " + id, log.ToString());

                // The core goes away and comes back: the client connects again and starts its NoOps anew.
                core.Dispose();
                Thread.Sleep(1500);
                using (var again = HostRun.Device("qsys", "127.0.0.2"))
                {
                    // NoOp id 100 on the new device shows that the ids start again from 100 after
                    // reconnecting.
                    Assert.NotNull(again.WaitFor(l => l.Contains("\"method\":\"NoOp\"") && l.Contains("\"id\":100"), 15000));
                }
                Assert.Contains("[DISCONNECTED]", log.ToString());
            }
            finally
            {
                Console.SetOut(console);
            }
        }
    }
}
