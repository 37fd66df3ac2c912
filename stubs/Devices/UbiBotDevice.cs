// Stand-in for the UbiBot cloud's account API on a given port: GET
// /accounts/generate_access_token?AccountKey=K answers a token for a non-empty key.
using System;
using System.Net;

namespace Devices
{
    public static class UbiBotDevice
    {
        public static void Run(IPAddress address, int port)
        {
            int tokens = 0;
            MiniHttp.Serve(address, port, "ubibot", request =>
            {
                if (request.Path != "/accounts/generate_access_token")
                    return Tuple.Create(404, "application/json", "{\"result\":\"error\"}");
                if (string.IsNullOrEmpty(request.Param("AccountKey")))
                    return Tuple.Create(200, "application/json", "{\"result\":\"error\"}");
                return Tuple.Create(200, "application/json", "{\"result\":\"success\",\"token_id\":\"token" + System.Threading.Interlocked.Increment(ref tokens) + "\"}");
            });
        }
    }
}
