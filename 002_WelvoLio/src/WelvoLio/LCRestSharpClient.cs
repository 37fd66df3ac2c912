/*
 * Extends RestSharp's RestClient. It stores authentication settings, turns them into a RestSharp
 * authenticator, and sends requests synchronously. After each send it raises the reply body
 * through the response event before returning, so handlers run on the sending thread.
 */
using System;
using System.Net.Security;
using Crestron.SimplSharp;
using WelvoLio.Hardware;
using RestSharp;
using RestSharp.Authenticators;

namespace WelvoLio
{
    public class LCRestSharpClient : RestClient
    {
        public string URL;
        public string Path;

        protected string _user;
        protected string _pass;
        protected authType _authType;

        //tokens
        protected string _authKey;
        protected string _loginAuthHeader;
        /// <summary>
        /// Leaves URL and the base address unset, so requests need an absolute resource.
        /// </summary>
        public LCRestSharpClient()
        {
        }

        public LCRestSharpClient(string _URL):base(_URL)
        {
            URL = _URL;
        }



        /// <summary>
        /// Accepts a server certificate only when it passes the standard checks.
        /// </summary>
        public void setIgnoreSSLPolicy()
        {
            RemoteCertificateValidationCallback = (sender, certificate, chain, errors) => errors == SslPolicyErrors.None;
        }

        public void setLogging(bool enable)
        {
            LogEnabled = enable;
        }

        public void setAuthenticationBasic(string user, string pass)
        {
            _user = user;
            _pass = pass;
            _authType = authType.basic;
            // RestSharp applies Authenticator to every later request on this client until it is
            // replaced.
            Authenticator = setAuthenticationType(authType.basic);
        }

        public void setAuthenticationToken(string authKey, string loginAuthHeader)
        {
            _authKey = authKey;
            _loginAuthHeader = loginAuthHeader;

            // The authenticator sends "Authorization: <loginAuthHeader> <authKey>", for example
            // "Bearer abc" for the values "abc" and "Bearer".
            Authenticator = setAuthenticationType(authType.token);
        }

        /// <summary>
        /// Starts from the current Authenticator, so an unlisted type keeps it. none clears it, and
        /// basic and token build new ones from the stored fields.
        /// </summary>
        private IAuthenticator setAuthenticationType(authType authType)
        {
            IAuthenticator authenticatorlocal = Authenticator;

            switch (authType)
            {
                case authType.basic:
                {
                    authenticatorlocal = new HttpBasicAuthenticator(_user, _pass);
                    break;
                }
                case authType.token:
                {
                    authenticatorlocal = new OAuth2AuthorizationRequestHeaderAuthenticator(_authKey, _loginAuthHeader);
                    break;
                }
                case authType.none:
                    authenticatorlocal = null;
                    break;
                default:
                    break;
            }

            return authenticatorlocal;
        }


        /// <summary>
        /// Execute blocks until the reply or failure arrives. RestSharp reports failures in the
        /// response object instead of throwing, and logging shows them only when LogEnabled is set.
        /// </summary>
        public void SendMethodDirect(Method method, string path, string content)
        {
            if (LogEnabled)
                CrestronConsole.PrintLine("Sending Request!{0}", path);
            var request = new ClientRequest(method, path, content);

            var clientResponse = Execute(request);



            if (LogEnabled)
            {
                CrestronConsole.PrintLine("Response : {0}", clientResponse.StatusCode);
                CrestronConsole.PrintLine("Response : {0}", clientResponse.Content.Length);
                CrestronConsole.PrintLine("Response : {0}", clientResponse.ResponseStatus);
                CrestronConsole.PrintLine("Response : {0}", clientResponse.ErrorException);
                CrestronConsole.PrintLine("Response : {0}", clientResponse.ErrorMessage);
            }

            // The body is passed on whatever the status, so handlers also receive error pages and
            // failed or empty replies.
            callback(clientResponse.Content);
        }

        public bool LogEnabled { get; set; }

        /// <summary>
        /// Handlers run inside SendMethodDirect. An exception in a handler reaches the caller of
        /// the send.
        /// </summary>
        public event EventHandler<ResponseEventArgs> response;

        public class ResponseEventArgs : EventArgs
        {
            public string Content { get; set; }
        }

        /// <summary>
        /// Resource is relative to the client's base URL.
        /// </summary>
        private class ClientRequest : RestRequest
        {
            public ClientRequest(Method method, string _Path, string body)
            {
                    Resource = _Path;
                    Method = method;
            }
        }

        private void OnCallbackReceived(string content)
        {
            // With no subscribers, ?. makes this do nothing.
            response?.Invoke(this, new ResponseEventArgs {Content = content});
        }



        private void callback(string response)
        {
            OnCallbackReceived(response);
        }
    }
}
