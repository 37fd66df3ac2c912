/*
 * Sends synchronous HTTP GETs with a Basic Authorization header through a per-instance HttpClient
 * and blocks on each reply. Results are left in the public content and error fields rather than
 * returned. init must set the base address before any request.
 */
using System.Net;
using System;
using Crestron.SimplSharp;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace WelvoLio
{
    public class LCRest
    {
        private HttpClient Client;

        public string content;
        public string error;
        public event CustomHandler MyRequestSuccess;

        enum authType
        {
            none,
            basic,
            digest
        }

        public LCRest()
        {
            if (Client == null)
            {
                Client = new HttpClient();
            }
        }

        /// <summary>
        /// HttpClient rejects changes to BaseAddress after its first request, so calling init again
        /// after a send throws.
        /// </summary>
        public void init(string _uri)
        {
            Client.BaseAddress = new System.Uri(_uri);
        }

        /// <summary>
        /// Despite its name, sends a Basic header built from username:password. On success it
        /// leaves the reply body in content and clears error. Any exception, including the one
        /// thrown for an unlisted status code, leaves content unchanged and fills error.
        /// </summary>
        public void requestDigest(string username, string password, string requesturi)
        {
            try
            {
                CrestronConsole.PrintLine("{0} {1}", Client.BaseAddress, requesturi);
                // Authorization is set on each request message, so the default headers are
                // cleared. ConnectionClose asks the server to drop the connection after every
                // reply.
                Client.DefaultRequestHeaders.Clear();
                Client.DefaultRequestHeaders.ConnectionClose = true;

                string combined = username + ":" + password;
                // For example, "admin" and "pw" give "admin:pw", which becomes "YWRtaW46cHc=".
                // ASCII encoding turns non-ASCII characters into '?'.
                string credentials = Convert.ToBase64String(Encoding.ASCII.GetBytes(combined));

                var request = new HttpRequestMessage(HttpMethod.Get, requesturi);
                request.Headers.Authorization =
                    new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", credentials);

                Task<HttpResponseMessage> getTask = Client.SendAsync(request);

                // .Result blocks the caller. A transport failure surfaces as an
                // AggregateException, which the catch below turns into error.
                var response =  getTask.Result;

                // 200 stores the body and 401 stores fixed text. 100, 101 and 500 change nothing
                // here. Any other code, such as 404, throws.
                switch (response.StatusCode)
                {
                    case HttpStatusCode.Continue:
                        break;
                    case HttpStatusCode.SwitchingProtocols:
                        break;
                    case HttpStatusCode.OK:
                        this.OnSuccess();
                        content = response.Content.ReadAsStringAsync().Result;
                        break;
                    case HttpStatusCode.Unauthorized:
                        content = "401 Unauthorised";
                        break;
                    case HttpStatusCode.InternalServerError:
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                // For every code except 401 the body is read again into content. After a 500,
                // content holds the server's body.
                if (response.StatusCode != HttpStatusCode.Unauthorized)
                    content = response.Content.ReadAsStringAsync().Result;
                error = "";
            }
            catch (Exception e)
            {
                // Formatting the exception includes its type, message and stack trace.
                error = String.Format("Error in Request : {0}", e);
            }
        }

        /// <summary>
        /// Same request as requestDigest, but content is set only for 200 and 401. After 100, 101
        /// or 500 it keeps its previous value.
        /// </summary>
        public void request(string username, string password, string requesturi)
        {
            try
            {
                CrestronConsole.PrintLine("{0} {1} \n", Client.BaseAddress, requesturi);
                Client.DefaultRequestHeaders.Clear();
                Client.DefaultRequestHeaders.ConnectionClose = true;

                string combined = username + ":" + password;
                string credentials = Convert.ToBase64String(Encoding.ASCII.GetBytes(combined));

                var request = new HttpRequestMessage(HttpMethod.Get, requesturi);
                request.Headers.Authorization =
                    new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", credentials);

                Task<HttpResponseMessage> getTask = Client.SendAsync(request);


                var response = getTask.Result;

                switch (response.StatusCode)
                {
                    case HttpStatusCode.Continue:
                        break;
                    case HttpStatusCode.SwitchingProtocols:
                        break;
                    case HttpStatusCode.OK:
                        this.OnSuccess();
                        content = response.Content.ReadAsStringAsync().Result;
                        break;
                    case HttpStatusCode.Unauthorized:
                        content = "401 Unauthorised";
                        break;
                    case HttpStatusCode.InternalServerError:
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }


                string msg = response.Content.ReadAsStringAsync().Result;
                error = "";
            }
            catch (Exception e)
            {
                error = String.Format("Error in Request : {0}", e);
            }
        }

        private void OnSuccess()
        {
        }

        public delegate void CustomHandler(object sender, MyEventArgs e);

        public void clip()
        {
        }

        public class MyEventArgs : EventArgs
        {
            public int ID { get; set; }

            public MyEventArgs(int id)
            {
                ID = id;
            }
        }
    }
}
