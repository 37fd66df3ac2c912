/*
 * Declares an empty public class whose only member is a parameterless constructor.
 */
using WelvoLio.CommonHardware;
using WelvoLio.Hardware;
using WelvoLio.HttpWebrelay;
using WelvoLio.Transports;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;


namespace LCWrapper
{
    public class Class1
    {
        public Class1()
        {
        }
    }
}
