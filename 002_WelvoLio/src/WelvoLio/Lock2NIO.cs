/*
 * Polls a 2N device's I/O status and tracks one relay port. The constructor points the client at
 * "<protocol>://<ip>/api". Each getStatus counts a poll and sends GET /io/status, and the reply
 * comes back through ClientOnresponse into ProcessResponse. That method sets sensorStatus from the
 * matching port, resets the counter and marks the device connected.
 */
using System;
using System.Collections.Generic;
using Crestron.SimplSharp;
using Newtonsoft.Json;
using RestSharp;
using TNDoorStation.Hardware.AHardware;

namespace WelvoLio
{
    public class Lock2NIO : RestBase
    {
        public Lock2NIO(string ipaddress, int switchsensor)
        {
            IP = ipaddress;
            WebProtocol = "http";
            _switchsensor = switchsensor;
            clientUriTemplate = "{0}://{1}/api";

            updateclient();
        }

        int _switchsensor;
        int _timeoutCounter = 0;

        public override void SetLogging(bool enable)
        {
            _restClient?.setLogging(enable);
        }

        protected override void ClientOnresponse(object sender, LCRestSharpClient.ResponseEventArgs e)
        {
            if (LogEnabled)
                CrestronConsole.PrintLine("2N Status {0} ", e.Content);
            ProcessResponse(e.Content);
        }

        //{"success":true,"result":{"ports":[{"port":"relay2","state":1},{"port":"relay1","state":1}]}}
        public void ProcessResponse(string response)
        {
            try
            {
                ResponseObj obj = JsonConvert.DeserializeObject<ResponseObj>(response);
                // An empty body, or one without a result, such as a 401 answer, lists no ports.
                foreach (Port port in obj?.result?.ports ?? new List<Port>())
                {
                    // With _switchsensor 2 the name sought is "relay2". For the sample reply,
                    // state 1 makes sensorStatus true.
                    if (port.port == String.Format("relay{0}", _switchsensor))
                    {
                        if (LogEnabled)
                            CrestronConsole.PrintLine("Name: {0} : {1}", port.port, port.state);
                        sensorStatus = (port.state == 1);
                        _timeoutCounter = 0;
                        IsConnected = true;
                    }
                }

                if (LogEnabled)
                    CrestronConsole.PrintLine("Status {0}", sensorStatus);
            }
            catch (JsonException ex)
            {
                // Only JSON errors are caught and logged, whether or not logging is on. Other
                // exceptions reach the sender.
                CrestronConsole.PrintLine("2N Response exception: {0}\n", ex.Message);
            }
        }

        public override bool SupportsPolling
        {
            get { return true; }
        }

        public override void getStatus()
        {
            if (LogEnabled)
                CrestronConsole.PrintLine("timeoutCounter :{0}", _timeoutCounter);
            // The counter is checked before it is raised. With no matching reply, polls one to six
            // raise it to 6, and the seventh poll sets IsConnected to false. A matching reply
            // resets it within the same call, because the send is synchronous.
            if (_timeoutCounter > 5)
                IsConnected = false;
            _timeoutCounter++;
            _restClient.SendMethodDirect(Method.GET, "/io/status", "");
        }

        public class Port
        {
            public string port { get; set; }
            public int state { get; set; }
        }

        public class Result
        {
            public List<Port> ports { get; set; }
        }

        public class ResponseObj
        {
            public bool success { get; set; }
            public Result result { get; set; }
        }
    }
}
