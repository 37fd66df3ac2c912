/*
 * Builds a RelayIO from a WebRelayClosure relay and a WebRelayIO sensor on one address.
 */
using WelvoLio.Hardware;

namespace WelvoLio
{
    public class WebRelay:RelayIO
    {
        public WebRelay(string IPAddress, bool ioSensorEnabled) : base(ioSensorEnabled)
        {
            Relay = new WebRelayClosure(IPAddress, ioSensorEnabled);
            Io = new WebRelayIO(IPAddress);
        }
    }
}
