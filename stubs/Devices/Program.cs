// Stand-ins for the devices this program talks to, which can't be had here. One program holds
// them all; the first argument names the device, the second the address to listen on (127.0.0.1
// by default):
//   qsys [address]                   the Q-SYS audio core's JSON-RPC port 1710
//   webrelay [address]               a web relay's HTTP port 80
//   2n [address] [user password]     a 2N door station's HTTP API on port 80
//   aten [address] user password     an Aten PDU's telnet port 23
//   ubibot [address] [port]          the UbiBot account API (port 80 by default)
using System;
using System.Net;

namespace Devices
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string mode = args.Length > 0 ? args[0] : "";
            IPAddress address = IPAddress.Parse(args.Length > 1 ? args[1] : "127.0.0.1");
            switch (mode)
            {
                case "qsys":
                    QsysCore.Run(address);
                    return 0;
                case "webrelay":
                    WebRelayDevice.Run(address);
                    return 0;
                case "2n":
                    TwoNDevice.Run(address, args.Length > 3 ? args[2] : null, args.Length > 3 ? args[3] : null);
                    return 0;
                case "aten":
                    if (args.Length < 4) break;
                    AtenDevice.Run(address, args[2], args[3]);
                    return 0;
                case "ubibot":
                    UbiBotDevice.Run(address, args.Length > 2 ? int.Parse(args[2]) : 80);
                    return 0;
            }
            Console.Error.WriteLine("usage: mono Devices.exe qsys|webrelay|2n|aten|ubibot [address] [...]");
            return 2;
        }
    }
}
