using System;

namespace WelvoLio.Hardware
{
    /// <summary>
    /// Base Class for all IP Devices
    /// </summary>
    public abstract class IPDeviceBase
    {
        /// <summary>
        /// Holder for IP
        /// </summary>
        public string IP;
        public string username;
        public string password;

        /// <summary>
        /// Sets the IP and Authentication Credentials to be used
        /// Basic auth only
        /// </summary>
        /// <param name="user"></param>
        /// <param name="pass"></param>
        public abstract void setAuthenticationBasic(string user, string pass);
        public abstract void setAuthenticationNone();

        /// <summary>
        /// Public field. Writing it directly changes IsConnected without raising ConnectedEvent.
        /// </summary>
        public bool _isConnected;

        public bool LogEnabled { get; set; }

        public abstract void SetWebProtocol(string webprotocol);

        public event EventHandler<ConnectionEventArgs> ConnectedEvent;
        public abstract void UpdateIp(string ipaddress);
        public abstract void SetLogging(bool enable);
        public abstract bool SupportsPolling { get; }
        public bool IsConnected
        {
            get { return _isConnected; }
            // ConnectedEvent is raised only when the value changes, with the device as sender.
            protected set
            {
                if (_isConnected == value) return;
                _isConnected = value;
               ConnectedEvent?.Invoke(this,new ConnectionEventArgs(_isConnected));
            }
        }

        public abstract void getStatus();
    }
}
