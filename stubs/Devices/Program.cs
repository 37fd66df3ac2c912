// Stand-ins for the devices this program talks to, which can't be had here. One program holds
// them all; the first argument names the device, the second the address to listen on.
//   qsys [address]     the Q-SYS audio core's JSON-RPC port 1710 (address 127.0.0.1 by default)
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
                default:
                    Console.Error.WriteLine("usage: mono Devices.exe qsys [address]");
                    return 2;
            }
        }
    }
}
