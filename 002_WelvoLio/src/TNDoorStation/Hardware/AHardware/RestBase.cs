/*
 * Base class for devices reached over REST. It keeps a URI template, a web protocol, an address
 * and an authentication choice, and builds an LCRestSharpClient from them. Changing the protocol
 * or address, or choosing no authentication, replaces the client, while basic credentials are
 * applied to the live client in place. Each client it builds reports replies to the overridable
 * ClientOnresponse, so subclasses handle results there.
 */
using WelvoLio;
using WelvoLio.Hardware;

namespace TNDoorStation.Hardware.AHardware
{
    public abstract class RestBase : IOBase
    {
        protected LCRestSharpClient _restClient;
        internal string WebProtocol;
        internal authType _authType;
        public string clientUriTemplate;
        private string AuthToken;
        private string AuthHeader;


        /// <summary>
        /// Builds a new client on every call and drops the old one. Settings made only on the old
        /// client, such as logging, are not carried over. Authentication is reapplied from
        /// _authType.
        /// </summary>
        public void updateclient()
        {
            _restClient = new LCRestSharpClient(buildUriString());
            _restClient.response += ClientOnresponse;
           

            switch (_authType)
            {
                case authType.basic:
                    _restClient.setAuthenticationBasic(username, password);
                    break;
                case authType.token:
                    _restClient.setAuthenticationToken(AuthToken, AuthHeader);
                    break;
                case authType.none:
                    break;
            }

            _restClient.setIgnoreSSLPolicy();
        }

        /// <summary>
        /// Gets each response of the client that updateclient builds.
        /// </summary>
        protected virtual void ClientOnresponse(object sender, LCRestSharpClient.ResponseEventArgs e)
        {
        }

        private string buildUriString()
        {
            return string.Format(clientUriTemplate, WebProtocol, IP);
        }


        public override void setAuthenticationBasic(string user, string pass)
        {
            username = user;
            password = pass;
            _authType = authType.basic;
            // The ?. covers calls made before any client exists. The stored username, password and
            // _authType let the next updateclient reapply them.
            _restClient?.setAuthenticationBasic(user, pass);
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
    }
}
