// Stand-in for the Crestron SDK's Crestron.SimplSharp namespace: the members this program calls,
// on the framework's own console, threading and DNS classes.
using System;
using System.Linq;
using System.Threading;

namespace Crestron.SimplSharp
{
    public static class CrestronConsole
    {
        public static void PrintLine(string format, params object[] args)
        {
            Console.WriteLine(args == null || args.Length == 0 ? format : string.Format(format, args));
        }
    }

    public static class ErrorLog
    {
        /// <summary>
        /// Writes to the program's standard error here, whereas Crestron's ErrorLog writes to the
        /// processor's error log.
        /// </summary>
        public static void Error(string format, params object[] args)
        {
            Console.Error.WriteLine(args == null || args.Length == 0 ? format : string.Format(format, args));
        }
    }

    public class CCriticalSection
    {
        private readonly object _lock = new object();

        public void Enter() { Monitor.Enter(_lock); }

        public void Leave() { Monitor.Exit(_lock); }
    }

    public class CEvent
    {
        private readonly EventWaitHandle _event = new EventWaitHandle(false, EventResetMode.AutoReset);

        public void Close() { _event.Close(); }

        public bool Reset() { return _event.Reset(); }

        public bool Set() { return _event.Set(); }

        public bool Wait(int timeOutInMs) { return _event.WaitOne(timeOutInMs); }
    }

    public class CMutex
    {
        private readonly Mutex _mutex = new Mutex();

        public void Close() { _mutex.Close(); }

        public void ReleaseMutex() { _mutex.ReleaseMutex(); }

        public bool WaitForMutex() { return _mutex.WaitOne(); }
    }

    public enum AddressFamily
    {
        Unspecified,
        InterNetwork,
        InterNetworkV6
    }

    public class IPAddress
    {
        private readonly System.Net.IPAddress _address;

        internal IPAddress(System.Net.IPAddress address) { _address = address; }

        public AddressFamily AddressFamily
        {
            get
            {
                switch (_address.AddressFamily)
                {
                    case System.Net.Sockets.AddressFamily.InterNetwork: return AddressFamily.InterNetwork;
                    case System.Net.Sockets.AddressFamily.InterNetworkV6: return AddressFamily.InterNetworkV6;
                    default: return AddressFamily.Unspecified;
                }
            }
        }

        public override string ToString() { return _address.ToString(); }
    }

    public class IPHostEntry
    {
        public IPAddress[] AddressList { get; internal set; }
    }

    public static class Dns
    {
        public static string GetHostName() { return System.Net.Dns.GetHostName(); }

        public static IPHostEntry GetHostEntry(string hostName)
        {
            return new IPHostEntry { AddressList = System.Net.Dns.GetHostEntry(hostName).AddressList.Select(a => new IPAddress(a)).ToArray() };
        }
    }
}

// Namespaces that the program only imports: one type each so the imports resolve.
namespace Crestron { internal class NamespaceMarker { } }
namespace Crestron.SimplSharp.CrestronSockets { internal class NamespaceMarker { } }
namespace Crestron.SimplSharp.Reflection { internal class NamespaceMarker { } }
namespace Crestron.SimplSharpPro { internal class NamespaceMarker { } }
namespace Crestron.SimplSharpPro.Diagnostics { internal class NamespaceMarker { } }
namespace Amib.Threading.Internal { internal class NamespaceMarker { } }
