/*
 * Runs the layouts module in the host against layout folders and a session.json made under
 * /html/images/layouts. It checks the layout list, the image URLs built for the chosen layout and
 * its zones, and the wall and striker data read from the session file. Each test builds the
 * folders with LayoutFolders, drives the module by a script or by a running host, and compares
 * printed values through Values.
 */
using System;
using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>The layouts module (003) in the SIMPL host, on layout folders under /html.</summary>
    public class LayoutsTests
    {
        private const string Folder = "003_UserModuleSYMETOLAYOUTSV7";
        private const string Module = "UserModuleSYMETOLAYOUTSV7.dll";
        private const string Layouts = "/html/images/layouts/";

        /// <summary>
        /// Each X_Layout folder is listed as X. Only Alpha's preview image exists, yet URLs for its
        /// briefing and full images are printed too.
        /// </summary>
        private static Scratch LayoutFolders()
        {
            var scratch = new Scratch();
            scratch.File(Layouts + "Big Room_Layout/Small/1.png");
            scratch.File(Layouts + "Alpha_Layout/preview_layout.png");
            scratch.File(Layouts + "session.json", "{\"simwallName\":\"Wall A\",\"strikers\":[{\"name\":\"Alpha\"},{\"name\":\"Bravo\"}]}");
            return scratch;
        }

        /// <summary>The URL of the layouts folder, with the address the module found.</summary>
        private static string Root(System.Collections.Generic.List<string> lines)
        {
            return "http://" + new Uri(lines.Values("BRIEFINGIMAGE").First()).Host + "/images/layouts/";
        }

        [Fact]
        public void StartListsTheLayoutsAndAppliesTheFirst()
        {
            using (LayoutFolders())
            {
                // Empty input still sends a newline and closes, so this run sees only start-up
                // output.
                var lines = HostRun.Run(Folder, Module, "");
                string root = Root(lines) + "Alpha_Layout/";
                Assert.Equal(HostRun.Names("Alpha", "Big Room"), lines.Values("LAYOUTSXSIG").Single());
                Assert.Equal("Alpha", lines.Values("LAYOUTNAME").Single());
                Assert.Equal(root + "briefing_layout.png", lines.Values("BRIEFINGIMAGE").Single());
                Assert.Equal(root + "full_layout.png", lines.Values("FULLSCREENIMAGE").Single());
                Assert.Equal(root + "preview_layout.png", lines.Values("SMALLIMAGE").Single());
                Assert.Equal("Wall A", lines.Values("SIMWALLNAME").Single());
                Assert.DoesNotContain("Event Handler Called", lines);
                // Strikers are not printed at start-up, only after UPDATELAYOUTS.
                Assert.Empty(lines.Values("SIMSTRIKEXSIG"));
            }
        }

        [Fact]
        public void PreviewThenSelectAppliesALayout()
        {
            using (LayoutFolders())
            {
                // NEWTHEMESELECTED counts from 1, so 2 previews Big Room and SELECTNEWLAYOUT
                // applies it. 3 is past the end, and the release after it shows the module still
                // responds.
                var lines = HostRun.Run(Folder, Module, "analog NEWTHEMESELECTED 2\npush SELECTNEWLAYOUT\nanalog NEWTHEMESELECTED 3\nrelease ZONEACTIVE[1]\n");
                // Spaces in folder names are percent-encoded in the URLs, as in Big%20Room.
                string root = Root(lines) + "Big%20Room_Layout/";
                Assert.Equal(new[] { root + "preview_layout.png" }, lines.Values("PREVIEWIMAGE"));
                Assert.Equal(new[] { "Big Room" }, lines.Values("PREVIEWNAME"));
                Assert.Equal(new[] { "Alpha", "Big Room" }, lines.Values("LAYOUTNAME"));
                Assert.Equal(root + "briefing_layout.png", lines.Values("BRIEFINGIMAGE").Last());
                Assert.Equal(root + "full_layout.png", lines.Values("FULLSCREENIMAGE").Last());
                Assert.Equal(root + "preview_layout.png", lines.Values("SMALLIMAGE").Last());
                // Applying a layout sets all six zones to their inactive image under Small/, such
                // as Small/1-inactive.png.
                for (int z = 1; z <= 6; z++)
                    Assert.Equal(root + "Small/" + z + "-inactive.png", lines.Values("IPAD_IMAGEOUT[" + z + "]").First());
                // Layout 3 is past the last: the module prints the failure and goes on.
                Assert.Contains(lines, l => l.StartsWith("Exception in module: System.ArgumentOutOfRangeException"));
                // Zone 1 has two images: one from applying the layout and one from the release.
                // Start-up applies Alpha without printing any zone image.
                Assert.Equal(2, lines.Values("IPAD_IMAGEOUT[1]").Count);
            }
        }

        [Fact]
        public void ZonePushAndReleaseSwitchTheZoneImage()
        {
            using (LayoutFolders())
            {
                var lines = HostRun.Run(Folder, Module, "push ZONEACTIVE[3]\nrelease ZONEACTIVE[3]\n");
                string root = Root(lines) + "Alpha_Layout/Small/";
                // A push shows Small/3.png, and the release shows Small/3-inactive.png; zones that
                // are not touched print nothing.
                Assert.Equal(new[] { root + "3.png", root + "3-inactive.png" }, lines.Values("IPAD_IMAGEOUT[3]"));
                Assert.Empty(lines.Values("IPAD_IMAGEOUT[2]"));
            }
        }

        [Fact]
        public void UpdateRescansAndTheEventSendsTheSession()
        {
            using (var scratch = LayoutFolders())
            using (var host = HostRun.Start(Folder, Module))
            {
                Assert.NotNull(host.WaitFor(l => l.StartsWith("LAYOUTSXSIG = "), 30000));
                scratch.Dir(Layouts + "Charlie_Layout");
                string session = "{\"simwallName\":\"Wall B\",\"strikers\":[{\"name\":\"Delta\"}]}";
                // session.json is already tracked, so overwriting it needs no Track.
                System.IO.File.WriteAllText(Layouts + "session.json", session);
                host.Send("push UPDATELAYOUTS\nwait 300");
                var lines = host.Finish();

                // The asserts start from the 1 of the LAYOUTSUPDATED pulse; pulse > 0 also proves
                // the pulse was printed.
                int pulse = lines.IndexOf("LAYOUTSUPDATED = 1");
                Assert.True(pulse > 0);
                var after = lines.Skip(pulse).ToList();
                Assert.Equal(new[] { "1", "0" }, after.Values("LAYOUTSUPDATED"));
                // After the pulse, the wall name and the list come twice each, while the strikers
                // and the raw file text come once.
                Assert.Equal(new[] { "Wall B", "Wall B" }, after.Values("SIMWALLNAME"));
                Assert.Equal(new[] { HostRun.Names("Alpha", "Big Room", "Charlie"), HostRun.Names("Alpha", "Big Room", "Charlie") }, after.Values("LAYOUTSXSIG"));
                Assert.Equal(HostRun.Names("Delta"), after.Values("SIMSTRIKEXSIG").Single());
                Assert.Equal(session, after.Values("RAWJSON").Single());
            }
        }
    }
}
