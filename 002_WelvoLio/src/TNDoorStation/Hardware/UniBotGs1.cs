/*
 * Talks to a cloud sensor account over REST. Initialize builds the client and sends a GET to the
 * token resource with the account key in the query string, and getStatus sends the same request.
 * Replies go through RestBase's response handler, which this class does not override. The
 * remaining classes give the shape of a channel reply as JSON property names, for use with
 * Json.NET.
 */
using System;
using System.Collections.Generic;
using WelvoLio;
using Newtonsoft.Json;
using RestSharp;
using TNDoorStation.Hardware.AHardware;

namespace TNDoorStation.Hardware
{
    /// <summary>
    /// https://api.ubibot.com/accounts/XXXXXXXXXX/generate_access_token?AccountKey=ABCDEFGHIJK
    /// </summary>
    public class UniBotGs1 : RestBase
    {
        protected LCRestSharpClient _client;

        private string AccountKey;

        /// <summary>
        /// Used as clientUriTemplate. It has no {0} or {1}, so the base address stays the same
        /// whatever protocol or IP is set.
        /// </summary>
        private readonly string url = "https://api.ubibot.com/accounts";
        private readonly string tokenResource = "generate_access_token";
        private readonly string channelResource = "channels/23131";


        /// <summary>
        /// Does not build the client. Initialize must run first, because getStatus uses _restClient
        /// without a null check.
        /// </summary>
        public UniBotGs1(string accountKey)
        {
            AccountKey = accountKey;

            clientUriTemplate = url;
        }

        public void Initialize()
        {
            updateclient();


            // Resolved against the base URL, so this requests
            // accounts/generate_access_token?AccountKey=<key>. The call blocks until the reply has
            // been raised through the response event.
            _restClient.SendMethodDirect(Method.GET, tokenResource + "?AccountKey=" + AccountKey, "");
            
        }

        public override void SetLogging(bool enable)
        {
            // With ?., logging can be set before Initialize without failing. The setting lives
            // only on the current client, so a later updateclient loses it.
            _restClient?.setLogging(enable);
        }

        public override void getStatus()
        {
            _restClient.SendMethodDirect(Method.GET, tokenResource + "?AccountKey=" + AccountKey, "");
        }

        /// <summary>
        /// Has no setter or initializer, so it always reads false.
        /// </summary>
        public override bool SupportsPolling { get; }
    }
    //https://json2csharp.com/json-to-c-sharp


    public class LastBatteryLog
    {
        public string log_id { get; set; }
        public string channel_id { get; set; }
        /// <summary>
        /// Json.NET parses the JSON timestamp text into DateTime.
        /// </summary>
        public DateTime created_at { get; set; }
        /// <summary>
        /// Typed object, so it takes whatever JSON token arrives, null included.
        /// </summary>
        public object p_voltage { get; set; }
        public string voltage { get; set; }
    }

    /// <summary>
    /// Properties typed object accept any JSON value for that key. Properties typed string expect
    /// text or null.
    /// </summary>
    public class Channel
    {
        public string channel_id { get; set; }
        public string name { get; set; }
        public string field1 { get; set; }
        public string field2 { get; set; }
        public string field3 { get; set; }
        public string field4 { get; set; }
        public object field5 { get; set; }
        public object field6 { get; set; }
        public object field7 { get; set; }
        public object field8 { get; set; }
        public object field9 { get; set; }
        public object field10 { get; set; }
        public string latitude { get; set; }
        public string longitude { get; set; }
        public object elevation { get; set; }
        public DateTime created_at { get; set; }
        public DateTime updated_at { get; set; }
        public string metadata { get; set; }
        public string firmware { get; set; }
        public object cali { get; set; }
        public object timezone { get; set; }
        public object vpref { get; set; }
        public string vpref_from { get; set; }
        public string size_out { get; set; }
        public string size_storage { get; set; }
        public string full_dump_limit { get; set; }
        public string full_serial { get; set; }
        public string serial { get; set; }
        public DateTime attached_at { get; set; }
        public DateTime activated_at { get; set; }
        public string mac_address { get; set; }
        public object battery { get; set; }
        public LastBatteryLog last_battery_log { get; set; }
        public string net { get; set; }
        public string username { get; set; }
        public object c_icon_base { get; set; }
        /// <summary>
        /// Elements are kept as untyped JSON values.
        /// </summary>
        public List<object> triggering_rules { get; set; }
    }

    public class PdfConfigs
    {
        public string logo_url { get; set; }
        public string watermark_url { get; set; }
    }

    /// <summary>
    /// Top-level reply; channel and pdf_configs hold the nested objects named by those keys.
    /// </summary>
    public class Root
    {
        public string result { get; set; }
        public DateTime server_time { get; set; }
        public bool shared_access { get; set; }
        public bool public_access { get; set; }
        public Channel channel { get; set; }
        public PdfConfigs pdf_configs { get; set; }
        public List<object> virtual_fields { get; set; }
    }
}
