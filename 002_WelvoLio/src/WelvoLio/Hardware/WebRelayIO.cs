/*
 * Reads a relay input over HTTP through an AsynchronousClient. getStatus sends a raw GET for
 * /state.xml; each response the client raises is stored and scanned, and the result sets
 * sensorStatus, which raises SensorEvent only on a change. Connection reports from the client are
 * copied to IsConnected.
 */
using WelvoLio.HttpWebrelay;

using System;
using System.Text.RegularExpressions;
using Crestron.SimplSharp;
using RestSharp;

namespace WelvoLio.Hardware
{
    /// <summary>
    /// WebRelay for the Sensor and IO Ports
    /// </summary>
    public class WebRelayIO : IOBase
    {
        private string _response;

        protected AsynchronousClient _telnetHttpclient;

        /// <summary>
        /// The handlers are wired before any request can be sent, so the first response is not
        /// missed.
        /// </summary>
        public WebRelayIO(string _ipaddress) 
        {
            IP = _ipaddress;
            _telnetHttpclient = new AsynchronousClient(IP);
            _telnetHttpclient.ResponseUpdatedEvent += TelnetHttpclientOnResponseUpdatedEvent;
            _telnetHttpclient.ConnectionEvent += TelnetHttpclientOnConnectionEvent;
        }

        private void TelnetHttpclientOnConnectionEvent(object sender, AsynchronousClient.ConnectionEventArgs e)
        {
            IsConnected = e.connectionstate;
        }

        public override void setAuthenticationBasic(string _user, string _pass)
        {
            username = _user;
            password = _pass;
        }

        public override void setAuthenticationNone()
        {
            throw new NotSupportedException();
        }

        public override void SetWebProtocol(string webprotocol)
        {
            throw new NotSupportedException();
        }

        public override void UpdateIp(string ipaddress)
        {
            throw new NotSupportedException();
        }

        public override void SetLogging(bool enable)
        {
            throw new NotSupportedException();
        }

        private void TelnetHttpclientOnResponseUpdatedEvent(object sender, AsynchronousClient.ResponseEventArgs args)
        {
            _response = args.response;
            ProcessResponse(_response);
        }


        /// <summary>
        /// The digit just before "&lt;/inputstate" decides the state:
        /// "&lt;inputstate&gt;1&lt;/inputstate&gt;" gives true, while "0" or no match (an empty
        /// value) gives false.
        /// </summary>
        public void ProcessResponse(string response)
        {
            _response = response;

            try
            {
                Regex _regex = new Regex("\\d(?=<\\/inputstate)");

                sensorStatus = _regex.Match(response).Value == "1";
            }
            catch (Exception e)
            {
                ErrorLog.Error("WebRelay Response exception: {0}\n", e.Message);
            }
        }

        public override void getStatus()
        {
            try
            {
                // HTTP/1.0 without keep-alive makes the device close the connection after
                // replying, which ends AsynchronousClient's receive. A call made while a request
                // is still pending is dropped by that client.
                _telnetHttpclient.SendMessage("GET /state.xml HTTP/1.0\r\n\r\n");
            }
            catch (Exception e)
            {
                ErrorLog.Error("Exception GetStatus : {0}\n", e.Message);
            }
        }

        public string getresponse()
        {
            return _response;
        }

        /// <summary>
        /// True, because state arrives only in reply to getStatus.
        /// </summary>
        public override bool SupportsPolling { get; } = true;

    }
}
