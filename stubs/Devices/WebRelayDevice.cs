// Stand-in for a web relay: HTTP on port 80. GET /state.xml?relayState=1|0 switches the relay;
// GET /state.xml answers the relay and input states. A line "input 1" or "input 0" on standard
// input sets the input.
using System;
using System.Net;
using System.Threading;

namespace Devices
{
    public static class WebRelayDevice
    {
        private static volatile string _relay = "0";
        private static volatile string _input = "0";

        public static void Run(IPAddress address)
        {
            new Thread(ReadInput) { IsBackground = true }.Start();
            MiniHttp.Serve(address, 80, "webrelay", request =>
            {
                if (request.Path != "/state.xml")
                    return Tuple.Create(404, "text/plain", "not found");
                string state = request.Param("relayState");
                if (state == "0" || state == "1") _relay = state;
                return Tuple.Create(200, "text/xml", "<datavalues><relaystate>" + _relay + "</relaystate><inputstate>" + _input + "</inputstate></datavalues>");
            });
        }

        private static void ReadInput()
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] parts = line.Trim().Split(' ');
                if (parts.Length == 2 && parts[0] == "input" && (parts[1] == "0" || parts[1] == "1"))
                {
                    _input = parts[1];
                    Console.WriteLine("input = {0}", _input);
                }
            }
        }
    }
}
