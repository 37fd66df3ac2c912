using Crestron.SimplSharp;
using Crestron.SimplSharp.CrestronIO;
using Crestron.SimplSharp.Net;
using Crestron.SimplSharp.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using XSigUtilityLibrary.Intersystem;
using XSigUtilityLibrary.Intersystem.Tokens;

namespace Layout_Controller
{
    /// <summary>
    /// This class is used to manage the layouts
    /// </summary>
    public class LayoutController 
    {
        /// <summary>
        /// Shared static state. UpdateLayouts replaces this list completely, and setLayout and the
        /// preview methods read from it.
        /// </summary>
        private static string _basepath;
        private static List<Layout> layouts;

        //this is an XSIG containing the layout names
        public static string Layout_names_XSIG;

        //The currently selected layout
        public static Layout currentLayout;

        //The wall name, the striker names as an XSIG and the text of the session file
        public static string simwallName;
        public static string SessionStrikers_XSIG;
        public static string SessionStrikers_ContentRaw;

        //The instance whose eventsupdated UpdateLayouts raises
        private static LayoutController _controller;

        /// <summary>
        /// Raised with this controller as sender at the end of every UpdateLayouts, once init has
        /// registered it.
        /// </summary>
        public event EventHandler eventsupdated;

        /// <summary>
        /// Makes this the controller whose eventsupdated UpdateLayouts raises
        /// </summary>
        public void init()
        {
            _controller = this;
        }
        /// <summary>
        /// Called when a new layout is chosen. Used to change the currentlayout object
        /// </summary>
        /// <param name="index">The index of the new selected layout from the Layout_names_XSIG</param>
        public static void setLayout(int index)
        {
            if (layouts != null)
            {
                // An index at or past the count is ignored, and currentLayout keeps its old value.
                if (layouts.Count > index)
                {
                    currentLayout = layouts[index];
                }
            }
        }
        /// <summary>
        /// Update the layout information
        /// </summary>
        public static void UpdateLayouts()
        {
            // The base path must be set before the folder scan below uses it.
            getbaseDirectory();
            layouts = new List<Layout>();

            //return a blank layout when asked for an index of 0. This is again to keep the same count as the XSIG in SIMPL
            layouts.Add(new Layout());

            // Sorting keeps list positions stable between updates, and the XSIG join numbers
            // depend on those positions.
            foreach (string layoutPath in System.IO.Directory.GetDirectories(System.IO.Path.Combine(_basepath, "html", "images", "layouts")).OrderBy(f => f)) //This returns paths qualified with any leading path in the original pattern.
            {
                CrestronConsole.PrintLine("{0}", layoutPath);
                // The check is case-sensitive and runs on the whole path, not just the folder
                // name.
                if (layoutPath.TrimEnd(System.IO.Path.DirectorySeparatorChar).Contains("Layout"))
                {
                    try
                    {
                        layouts.Add(GatherLayout(layoutPath));
                    }
                    catch (Exception e)
                    {
                        CrestronConsole.PrintLine("Error Getting Common SFX{0}", e);
                        // Rethrowing stops the update before the XSIG is rebuilt, and layouts is
                        // left only partly filled.
                        throw;
                    }
                }
            }

            updateLayoutXsig();
            updateSession();

            if (_controller != null && _controller.eventsupdated != null)
            {
                _controller.eventsupdated(_controller, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Reads the session file, when there is one: its text, the wall name, and striker i's name
        /// on serial join i
        /// </summary>
        private static void updateSession()
        {
            var sessionFile = System.IO.Path.Combine(_basepath, "html", "images", "layouts", "session.json");
            if (!System.IO.File.Exists(sessionFile))
            {
                return;
            }

            SessionStrikers_ContentRaw = System.IO.File.ReadAllText(sessionFile);
            var session = JObject.Parse(SessionStrikers_ContentRaw);
            simwallName = (string)session["simwallName"];

            using (MemoryStream xsigData = new MemoryStream())
            {
                using (XSigTokenStreamWriter xsigWriter = new XSigTokenStreamWriter(xsigData, true))
                {
                    var strikers = session["strikers"] ?? new JArray();
                    for (int i = 0; i < strikers.Count(); i++)
                    {
                        xsigWriter.WriteXSigData(new XSigToken[] { new XSigSerialToken(i + 1, (string)strikers[i]["name"]) });
                    }
                }
                SessionStrikers_XSIG = new string(xsigData.ToArray().Select(b => (char)b).ToArray());
            }
        }
        public static void getbaseDirectory()
        {
            var applicationDirectory = Directory.GetApplicationDirectory();
            _basepath = Directory.GetDirectoryRoot(applicationDirectory);
        }

        /// <summary>
        /// update the XSIG containing the layout names
        /// </summary>
        private static void updateLayoutXsig()
        {
            using (MemoryStream xsigData = new MemoryStream())
            {
                using (XSigTokenStreamWriter xsigWriter = new XSigTokenStreamWriter(xsigData, true))
                {
                    // Starts at 1 to skip the blank entry, so serial join i carries
                    // layouts[i].Title. More than 1024 layouts would make the token constructor
                    // throw.
                    for (int i = 1; i < layouts.Count; i++)
                    {
                        xsigWriter.WriteXSigData(new XSigToken[] { new XSigSerialToken(i, layouts[i].Title) });
                    }
                }
                Layout_names_XSIG = new string(xsigData.ToArray().Select(b => (char)b).ToArray());
            }
        }


        /// <summary>
        /// gather all the Layout info including presets and html locations
        /// </summary>
        /// <param name="layoutPath">the path to the layout</param>
        private static Layout GatherLayout(string layoutPath)
        {
            var layout = new Layout();

                
            layout.Title = GetNameFromPath(layoutPath);

            CrestronConsole.PrintLine("Layout : {0}", GetNameFromPath(layoutPath));


            layout.htmlroot = getHTMLRootPath(layout.Title);

            return layout;
        }

        private static string GetNameFromPath(string path) 
        {
            // Keeps the text before the first underscore. For example, a folder "Big Room_Layout"
            // gives "Big Room".
            return System.IO.Path.GetFileName(System.IO.Path.GetFullPath(path).TrimEnd(System.IO.Path.DirectorySeparatorChar)).Split('_')[0]; //This is a sloppy way of handling this, but it should work...
        }
        /// <summary>
        /// This method is used to get the local IP Address of the unit
        /// </summary>
        public static string GetLocalIPAddress()
        {
            // Returns the first IPv4 address in the host's list, so with several adapters that
            // list order decides which one is used.
            foreach (var ip in Dns.GetHostEntry(Dns.GetHostName()).AddressList)
            {
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                {
                    return ip.ToString();
                }
            }
            throw new Exception("No network adapters with an IPv4 address in the system!");
        }

        /// <summary>
        /// This is used to get the HTML base locstion
        /// </summary>
        private static string getHTMLRootPath(string layoutname)
        {
            // UrlPathEncode turns spaces into %20, so a title "Big Room" ends in
            // /images/layouts/Big%20Room_Layout.
            return HttpUtility.UrlPathEncode(String.Format("http://{0}/images/layouts/{1}_Layout", GetLocalIPAddress(), layoutname));
        }

        /// <summary>
        /// Get the path of the folder for the indexed theme
        /// used to build previews
        /// </summary>
        /// <param name="index"></param>
        public static string getPreview(int index)
        {
            // Only spaces are escaped here. Index 0 is the blank layout, and its null Title
            // formats as empty, giving "_Layout".
            return String.Format("http://{0}/images/layouts/{1}_Layout/preview_layout.png", GetLocalIPAddress(), layouts[index].Title).Replace(" ", "%20");
        }
        public static string getPreviewName(int index)
        {
            // Index 0 returns the blank entry's null Title.
            return layouts[index].Title;
        }    
    }

    public class Layout 
    {
        /// <summary>
        /// Where the base HTML is located on the dgs
        /// </summary>
        public string htmlroot;

        public string Title { get; set; }
    }
}
