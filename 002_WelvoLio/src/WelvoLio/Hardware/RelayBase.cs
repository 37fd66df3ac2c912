/*
 * Base for relays switched by formatted commands: subclasses fill in the close and open command
 * text, a resource path and a URI template, and implement Close and Open.
 */
using System;
using System.Security.Authentication.ExtendedProtection;
using Crestron.SimplSharp;
using RestSharp;

namespace WelvoLio.Hardware
{
    public abstract class RelayBase:IPDeviceBase
    {
        /// <summary>
        /// Name String
        /// </summary>
        public string name;

        public string closecommand;
        public string opencommand;

        public string resourcepath;
        public string clientUriTemplate;

        public abstract void Close();
        public abstract void Open();
    }
}
