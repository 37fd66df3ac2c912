// Uses the WelvoLio library as a processor program would: builds the device its arguments name at
// the address given, opens and closes it, polls its status and prints the events it gets.
//   webrelay ADDRESS
//   2n ADDRESS SWITCH [USER PASSWORD]
//   aten ADDRESS USER PASSWORD OUTLET
//   ubibot URL KEY          (URL as http://127.0.0.2:8080/accounts)
using System;
using System.Threading;
using TNDoorStation.Hardware;
using WelvoLio;
using WelvoLio.CommonHardware;

namespace WelvoLioExample
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // With no arguments the switch sees an empty string, which matches no case, so the
            // usage text is printed and 2 is returned.
            switch (args.Length > 0 ? args[0] : "")
            {
                case "webrelay":
                    return Run(new WebRelay(args[1], true));
                case "2n":
                    // The switch number (args[2]) goes first to the constructor and the address
                    // (args[1]) second, the reverse of their order on the command line.
                    var door = new DoorStation2N(int.Parse(args[2]), args[1], true);
                    // Credentials are set only when both user and password are given, that is with
                    // five or more arguments.
                    if (args.Length > 4) door.SetAuthenticationBasic(args[3], args[4]);
                    return Run(door);
                case "aten":
                    // The outlet number (args[4]) goes to RunPdu rather than to the constructor;
                    // RunPdu both stores it on the PDU and uses it for each outlet call.
                    return RunPdu(new AtenPdu(args[1], args[2], args[3], 8), int.Parse(args[4]));
                case "ubibot":
                    // The URL (args[1]) is set as the client URI template after construction,
                    // while the key (args[2]) goes to the constructor.
                    var sensor = new UniBotGs1(args[2]) { clientUriTemplate = args[1] };
                    sensor.Initialize();
                    sensor.SetLogging(true);
                    // One status request is made and Main returns right after it, with none of the
                    // waits that the relay and PDU paths use.
                    sensor.getStatus();
                    return 0;
            }
            Console.Error.WriteLine("usage: WelvoLioExample.exe webrelay ADDRESS | 2n ADDRESS SWITCH [USER PASSWORD] | aten ADDRESS USER PASSWORD OUTLET | ubibot URL KEY");
            return 2;
        }

        private static int Run(RelayIO device)
        {
            // Both handlers are attached before the relay is driven, so any connection or sensor
            // event raised from here on is printed.
            device.Io.ConnectedEvent += (s, e) => Console.WriteLine("connected: {0}", e.connectionstate);
            device.Io.SensorEvent += (s, e) => Console.WriteLine("sensor: {0}", e.sensorstatus);
            device.Relay.Open();
            Console.WriteLine("opened");
            device.Relay.Close();
            Console.WriteLine("closed");
            // Three polls one second apart give the device time to report before the last known
            // sensorStatus is printed.
            for (int i = 0; i < 3; i++)
            {
                device.Io.getStatus();
                Thread.Sleep(1000);
            }
            Console.WriteLine("sensor status: {0}", device.Io.sensorStatus);
            return 0;
        }

        private static int RunPdu(AtenPdu pdu, int outlet)
        {
            // The outlet is stored on the PDU before connecting, and the state handler reads
            // Outlets[outlet], so the number must be a valid key or index of that collection.
            pdu._outletSelected = outlet;
            pdu.ConnectedEvent += (s, e) => Console.WriteLine("connected: {0}", e.connectionstate);
            pdu.StateChangedEvent += (s, e) =>
            {
                var o = pdu.Outlets[outlet];
                Console.WriteLine("outlet {0}: {1}, {2} V, {3} A", outlet, o.State ? "on" : "off", o.Voltage, o.Current);
            };
            // After connecting, a one-second wait comes before CloseOutlet, then six seconds each
            // after CloseOutlet and OpenOutlet so state changes can print, and Dispose ends the
            // run.
            pdu.connect();
            Thread.Sleep(1000);
            pdu.CloseOutlet(outlet);
            Thread.Sleep(6000);
            pdu.OpenOutlet(outlet);
            Thread.Sleep(6000);
            pdu.Dispose();
            return 0;
        }
    }
}
