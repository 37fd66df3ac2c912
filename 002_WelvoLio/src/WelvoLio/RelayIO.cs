/*
 * Pairs a relay with an I/O sensor for one device and forwards address, protocol and
 * authentication changes to both, relay first. Relay and Io must be assigned, as the subclasses do
 * in their constructors, before any of these calls.
 */
using WelvoLio.Hardware;
using TNDoorStation.Hardware;

namespace WelvoLio
{
    public class RelayIO
    {
        public RelayBase Relay;
        public IOBase Io;

        public bool IoSensorEnabled;

        public RelayIO(bool ioSensorEnabled)
        {
            IoSensorEnabled = ioSensorEnabled;
        }

        public void SetAuthenticationBasic(string username, string password)
        {
            Relay.setAuthenticationBasic(username, password);
            Io.setAuthenticationBasic(username, password);
        }

        public void UpdateIp(string ipaddress)
        {
            Relay.UpdateIp(ipaddress);
            Io.UpdateIp(ipaddress);
        }

        public void SetAuthenticationNone()
        {
            Relay.setAuthenticationNone();
            Io.setAuthenticationNone();
        }

        public void SetWebProtocol(string webprotocol)
        {
            Relay.SetWebProtocol(webprotocol);
            Io.SetWebProtocol(webprotocol);
        }
    }


    public class DoorStation2N : RelayIO
    {
        /// <summary>
        /// Both parts use the same address and switch number, so the sensor watches
        /// relay&lt;Switch&gt; of the switch the relay drives.
        /// </summary>
        public DoorStation2N(int Switch, string IPAddress, bool ioSensorEnabled) : base(ioSensorEnabled)
        {
            Relay = new Relay2N(IPAddress, Switch);
            Io = new Lock2NIO(IPAddress, Switch);
        }
    }
}
