using System;
using System.Linq;
using Xunit;

namespace Tests
{
    public class StopwatchTests
    {
        private static double Seconds(string text)
        {
            var parts = text.Split(':').Select(int.Parse).ToArray();
            return parts[0] * 60 + parts[1] + parts[2] / 100.0;
        }

        [Fact]
        public void CountsHoldsOnPauseGoesOnStopsAndRestarts()
        {
            // The host waits up to a second on each push, so START runs about 2 s, holds for 3 s,
            // runs about 1.5 s more (plus the second it adds on starting again; whole seconds
            // follow the clock), then RESTART runs about a second from zero.
            var values = HostRun.Run("004_UserModuleSTOPWATCH", "UserModuleSTOPWATCH.dll",
                "push START\nwait 1000\npush PAUSE\nwait 3000\npush START\nwait 500\npush STOP\nwait 200\npush RESTART\npush PAUSE\n")
                .Values("TIMER_OUT");
            Assert.All(values, v => Assert.Matches(@"^\d+:\d\d:\d\d$", v));
            var counted = values.Select(Seconds).ToList();
            var drops = Enumerable.Range(1, counted.Count - 1).Where(i => counted[i] < counted[i - 1]).ToList();
            int restart = Assert.Single(drops);
            Assert.InRange(counted[restart - 1], 3.0, 6.5);
            Assert.StartsWith("0:00:", values[restart]);
            Assert.True(counted.Count - restart > 5);
            Assert.InRange(counted.Last(), 0, 2.5);
        }
    }
}
