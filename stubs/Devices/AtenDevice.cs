// Stand-in for an Aten PDU's telnet port 23: a login with the user and password it was started
// with, then commands, each echoed and answered, each reply ending in a ">" prompt. It keeps each
// outlet's state; an outlet that is on reads 230 V and a tenth of an amp for each of its number.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace Devices
{
    public static class AtenDevice
    {
        private static readonly Dictionary<int, bool> Outlets = new Dictionary<int, bool>();

        public static void Run(IPAddress address, string user, string password)
        {
            var listener = new TcpListener(address, 23);
            listener.Start();
            Console.WriteLine("aten listening on {0}:23", address);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Serve(client, user, password)) { IsBackground = true }.Start();
            }
        }

        private static void Serve(TcpClient client, string user, string password)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                try
                {
                    Write(stream, "Login:");
                    string name = ReadLine(stream);
                    Write(stream, "\r\nPassword:");
                    string secret = ReadLine(stream);
                    if (name != user || secret != password)
                    {
                        Console.WriteLine("login failed for {0}", name);
                        Thread.Sleep(1000);
                        Write(stream, "\r\nLogin failed\r\n");
                        return;
                    }
                    Console.WriteLine("logged in {0}", name);
                    Write(stream, "\r\nLogged in successfully\r\n\r\n>");
                    string command;
                    while ((command = ReadLine(stream)) != null)
                    {
                        Console.WriteLine(command);
                        Write(stream, command + "\r\n" + Answer(command) + "\r\n>");
                    }
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("aten: {0}", e.Message);
                }
            }
        }

        private static string Answer(string command)
        {
            Match match = Regex.Match(command, @"^(?:sw o(\d+) (on|off|reboot) imme|read status o(\d+) format|read meter olt o(\d+) (volt|curr) format)$");
            if (!match.Success) return "Invalid command";
            lock (Outlets)
            {
                if (match.Groups[1].Success)
                {
                    // A reboot only marks the outlet on here, at once, whereas a PDU's reboot
                    // switches the outlet off and back on after a delay.
                    Outlets[int.Parse(match.Groups[1].Value)] = match.Groups[2].Value != "off";
                    return "Outlet " + match.Groups[1].Value + " command is set";
                }
                if (match.Groups[3].Success)
                {
                    return "Outlet " + match.Groups[3].Value + (IsOn(match.Groups[3].Value) ? " on" : " off");
                }
                int outlet = int.Parse(match.Groups[4].Value);
                bool on = IsOn(match.Groups[4].Value);
                return match.Groups[5].Value == "volt"
                    ? "V:" + (on ? "230.0" : "0.0")
                    : "C:" + (on ? (outlet / 10.0).ToString("0.0", System.Globalization.CultureInfo.InvariantCulture) : "0.0");
            }
        }

        private static bool IsOn(string outlet)
        {
            bool on;
            return Outlets.TryGetValue(int.Parse(outlet), out on) && on;
        }

        private static void Write(NetworkStream stream, string text)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>A line ended by CR or LF, trimmed; empty lines are passed over; null at the end.</summary>
        private static string ReadLine(NetworkStream stream)
        {
            var line = new StringBuilder();
            int b;
            while ((b = stream.ReadByte()) >= 0)
            {
                if (b != '\r' && b != '\n') line.Append((char)b);
                else if (line.ToString().Trim().Length > 0) return line.ToString().Trim();
            }
            return null;
        }
    }
}
