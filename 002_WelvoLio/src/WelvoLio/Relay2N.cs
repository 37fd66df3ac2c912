/*
 * Drives one switch on a 2N device through its REST API. It keeps its own client and settings on
 * top of RelayBase. Open and Close send GET switch/ctrl with action on or off. getStatus polls
 * /switch/status with the same timeout counting as Lock2NIO, and replies are only logged.
 */
using Crestron.SimplSharp;
using WelvoLio.Hardware;
using RestSharp;

namespace WelvoLio
{
    public class Relay2N : RelayBase
    {
        protected LCRestSharpClient _client;

        private int _switchsensor;
        private string statusresource;
        int _timeoutCounter = 0;

        string WebProtocol;
        authType _authType;
        private string _user;
        private string _pass;

        public Relay2N(string ipaddress, int switchsensor)
        {
            IP = ipaddress;
            WebProtocol = "http";
            _switchsensor = switchsensor;
            clientUriTemplate = "{0}://{1}/api";
            // Formatted in two steps. With switch 1 this gives "switch/ctrl?switch=1&action={0}",
            // because {{0}} escapes to {0}. Close then fills in "off", giving
            // "switch/ctrl?switch=1&action=off".
            resourcepath = string.Format("switch/ctrl?switch={0}&action={{0}}", switchsensor);
            closecommand = "off";
            opencommand = "on";
            statusresource = "/switch/status";
            name = "Lock2N";
            _authType = authType.none;

            updateclient();
        }

        private void ClientOnresponse(object sender, LCRestSharpClient.ResponseEventArgs e)
        {
            if (LogEnabled)
                CrestronConsole.PrintLine("2n Response {0}", e.Content);
        }

        public override void setAuthenticationBasic(string user, string pass)
        {
            _user = user;
            _pass = pass;
            _authType = authType.basic;
            // The client already exists here, because the constructor builds it.
            _client.setAuthenticationBasic(user, pass);
        }

        public override void setAuthenticationNone()
        {
            _authType = authType.none;
            updateclient();
        }

        public override void SetWebProtocol(string webprotocol)
        {
            WebProtocol = webprotocol;
            updateclient();
        }

        public override void UpdateIp(string ipaddress)
        {
            IP = ipaddress;
            updateclient();
        }

        private string buildUriString()
        {
            return string.Format(clientUriTemplate, WebProtocol, IP);
        }

        private string buildUriString(string template, string webProtocol, string ip)
        {
            return string.Format(template, webProtocol, ip);
        }

        /// <summary>
        /// Replaces the client in the same way as RestBase.updateclient. A token setting applies no
        /// authentication here.
        /// </summary>
        private void updateclient()
        {
            _client = new LCRestSharpClient(buildUriString());
            _client.response += ClientOnresponse;

            switch (_authType)
            {
                case authType.basic:
                    _client.setAuthenticationBasic(_user, _pass);
                    break;
                case authType.token:
                    break;
                case authType.none:
                    break;
            }

            _client.setIgnoreSSLPolicy();
        }

        public override void SetLogging(bool enable)
        {
            // Applies only to the current client, so a later protocol, IP or authentication
            // rebuild resets logging.
            _client.setLogging(enable);
        }


        /// <summary>
        /// Has no setter or initializer, so it reads false.
        /// </summary>
        public override bool SupportsPolling { get; }

        public override void Close()
        {
            _client.SendMethodDirect(Method.GET, string.Format(resourcepath, closecommand), "");
        }

        public override void Open()
        {
            _client.SendMethodDirect(Method.GET, string.Format(resourcepath, opencommand), "");
        }


        public override void getStatus()
        {
            if (LogEnabled)
                CrestronConsole.PrintLine("timeoutCounter :{0}", _timeoutCounter);
            // The seventh poll without IsConnected being reset elsewhere sets it to false. The
            // count reaches 6 after six polls.
            if (_timeoutCounter > 5)
                IsConnected = false;
            _timeoutCounter++;
            _client.SendMethodDirect(Method.GET, statusresource, "");
        }
    }
}
