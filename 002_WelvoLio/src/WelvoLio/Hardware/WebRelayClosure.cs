using Crestron.SimplSharp;
using RestSharp;
using System;
using System.Security.Authentication.ExtendedProtection;
using System.Text.RegularExpressions;

namespace WelvoLio.Hardware
{
    /// <summary>
    /// WebRelay Class for switching the relay over HTTP
    /// </summary>
    public class WebRelayClosure : RelayBase
    {
        protected LCRestSharpClient _client;
        private Uri baseUri;

        /// <summary>
        /// Creates the relay client for the given address
        /// </summary>
        /// <param name="ipaddress"></param>
        /// <param name="enablefeedback"></param>
        public WebRelayClosure(string ipaddress, bool enablefeedback) 
        {
            IP = ipaddress;
            clientUriTemplate = "http://{0}";
            resourcepath = "state.xml?relayState={0}";
            closecommand = "1";
            opencommand = "0";
            name = "Webrelay";
            // IP must already be set, since both the Uri and the client are built from it here; a
            // value that does not form a valid URI makes the Uri constructor throw.
            baseUri = new Uri(string.Format(clientUriTemplate, IP));
            _client = new LCRestSharpClient(string.Format(clientUriTemplate, IP));
        }

        public override void SetWebProtocol(string webprotocol)
        {
            throw new NotSupportedException();
        }

        public override void UpdateIp(string _ip)
        {
            IP = _ip;
            updateclient();
        }

        private void updateclient()
        {
        }

        public override void setAuthenticationBasic(string _user, string _pass)
        {
            username = _user;
            password = _pass;
            updateclient();
        }

        public override void setAuthenticationNone()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Only the client's logging changes; LogEnabled is left as it is.
        /// </summary>
        public override void SetLogging(bool enable)
        {
            _client.setLogging(enable);
        }

        /// <summary>
        /// Has a getter only and no initializer, so it reads false.
        /// </summary>
        public override bool SupportsPolling { get; }

        public override void Close()
        {
            _client.SendMethodDirect(Method.GET,string.Format(resourcepath,closecommand), "");
        }
        public override void Open()
        {
            _client.SendMethodDirect(Method.GET, string.Format(resourcepath, opencommand), "");
        }

        public void ProcessResponse(string response)
        {
            try
            {
                Regex _regex = new Regex("\\d(?=<\\/inputstate)");
            }
            catch (Exception e)
            {
                ErrorLog.Error("Exception GetStatus : {0}\n", e.Message);
            }

        }

        /// <summary>
        /// Throws, so this relay reports no state; WebRelayIO is the class that reads inputs.
        /// </summary>
        public override void getStatus()
        {
            throw new NotSupportedException();
        }
    }
}
