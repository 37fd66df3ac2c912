// Stand-in for a 2N door station's HTTP API on port 80, under /api, with optional basic auth:
// switch/ctrl?switch=N&action=on|off switches switch N and its relayN, switch/status lists the
// switches, io/status lists the relays.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace Devices
{
    public static class TwoNDevice
    {
        public static void Run(IPAddress address, string user, string password)
        {
            var switches = new SortedDictionary<int, int> { { 1, 0 }, { 2, 0 } };
            MiniHttp.Serve(address, 80, "2n", request =>
            {
                if (!MiniHttp.Authorized(request, user, password))
                    return Tuple.Create(401, "application/json", "{\"success\":false,\"error\":{\"code\":8}}");
                lock (switches)
                {
                    switch (request.Path)
                    {
                        case "/api/switch/ctrl":
                            int number;
                            string action = request.Param("action");
                            // Only on and off pass here; any other action, trigger among them,
                            // gets error code 12, whereas a 2N station's switch/ctrl also accepts
                            // trigger.
                            if (!int.TryParse(request.Param("switch"), out number) || (action != "on" && action != "off"))
                                return Tuple.Create(200, "application/json", "{\"success\":false,\"error\":{\"code\":12}}");
                            switches[number] = action == "on" ? 1 : 0;
                            Console.WriteLine("switch {0} {1}", number, action);
                            return Tuple.Create(200, "application/json", "{\"success\":true}");
                        case "/api/switch/status":
                            return Tuple.Create(200, "application/json", "{\"success\":true,\"result\":{\"switches\":[" +
                                string.Join(",", switches.Select(s => "{\"switch\":" + s.Key + ",\"active\":" + (s.Value == 1 ? "true" : "false") + "}")) + "]}}");
                        case "/api/io/status":
                            return Tuple.Create(200, "application/json", "{\"success\":true,\"result\":{\"ports\":[" +
                                string.Join(",", switches.Select(s => "{\"port\":\"relay" + s.Key + "\",\"state\":" + s.Value + "}")) + "]}}");
                        default:
                            return Tuple.Create(404, "application/json", "{\"success\":false,\"error\":{\"code\":1}}");
                    }
                }
            });
        }
    }
}
