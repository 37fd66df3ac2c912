/*
 * Runs the audio-theme module in the host against a theme tree made by Themes, and checks what it
 * prints: the theme, SFX, tag and POL lists as XSig text; the theme image copied under /html and
 * served on port 9001; and the JSON requests it sends to a "qsys" device. Each test either starts
 * the host and waits for a start-up output before acting, or passes a whole script to HostRun.Run
 * and reads every printed line afterwards. Values are picked from the printed lines by output name
 * through Values.
 */
using System;
using System.Linq;
using XSigUtilityLibrary.Intersystem.Tokens;
using Xunit;

namespace Tests
{
    /// <summary>The audio-theme module (005) in the SIMPL host, on a theme tree under /user.</summary>
    public class DorsanoTests
    {
        private const string Folder = "005_UserModuleDORSANO";
        private const string Module = "UserModuleDORSANO.dll";
        private const string Forest = "/user/AudioThemes/Forest_Theme/";
        private const string Woods = Forest + "Deep Woods_SubTheme/";

        /// <summary>One theme with one subtheme; shared, theme and subtheme SFX, each file its own row.</summary>
        private static Scratch Themes()
        {
            var scratch = new Scratch();
            scratch.Dir("/html/images/audiothemes");
            // This file is tracked, not made. The module copies the subtheme image here at
            // start-up, with the space dropped from "Deep Woods", and Dispose must remove that
            // copy too.
            scratch.Track("/html/images/audiothemes/DeepWoods.png");
            // Common_SFX files are listed for every theme, its Extra subfolder included, and they
            // stay in the list after a theme change.
            scratch.File("/user/AudioThemes/Common_SFX/Door_indoor.wav");
            scratch.File("/user/AudioThemes/Common_SFX/Extra/Alarm_alert_indoor.wav");
            // EndOfSession.Wav is never listed as an SFX; it is the file ENDOFSESSION plays.
            scratch.File(Forest + "EndOfSession.Wav");
            scratch.File(Forest + "Forest_SFX/Bird_outdoor.wav");
            scratch.File(Woods + "Deep Woods.png", "woods image");
            // A file name splits on underscores. The part before the first underscore is the
            // display name, and each later part, with the extension dropped, is a tag, so this
            // file shows as Wind with tags outdoor and loud.
            scratch.File(Woods + "Deep Woods_SFX/Wind_outdoor_loud.wav");
            // With no underscore the whole name is kept, extension included: the POL list shows
            // "Crickets.wav", while Waves_calm.wav shows as "Waves".
            scratch.File(Woods + "Deep Woods_POL/Crickets.wav");
            return scratch;
        }

        private static string Tags(params string[] tags)
        {
            // Builds the SFXTAGSIG value printed for a full tag list. Tag n (counting from 1)
            // gives a serial token n with its text and digital tokens 100+n and 110+n, both set
            // true. The toggle test shows that 110+n is the tag's on/off state, so 111 false means
            // tag 1 is off.
            return HostRun.Xsig(tags.SelectMany((t, i) => new XSigToken[] { new XSigSerialToken(i + 1, t), new XSigDigitalToken(i + 101, true), new XSigDigitalToken(i + 111, true) }).ToArray());
        }

        [Fact]
        public void StartListsTheThemeAndItsFilesAndServesTheImage()
        {
            using (Themes())
            using (var host = HostRun.Start(Folder, Module))
            {
                // Start-up counts as done once SFXFILEITEMCOUNT is printed; the other start-up
                // outputs are read from the snapshot taken just after.
                Assert.NotNull(host.WaitFor(l => l.StartsWith("SFXFILEITEMCOUNT = "), 30000));
                // Lines returns a copy taken now, so the asserts below see only start-up output,
                // even after Finish.
                var lines = host.Lines;
                string ip = lines.Values("CURRENTPROCESSORIP").Single();
                string image = lines.Values("CURRENTTHEMEIMAGE").Single();
                Assert.Equal("http://" + ip + ":9001/images/audiothemes/DeepWoods.png", image);
                Assert.EndsWith("\r\n\r\nwoods image", Scratch.Http(9001, "GET", new Uri(image).AbsolutePath));
                host.Finish();

                Assert.Equal(HostRun.Names("Deep Woods"), lines.Values("THEMESXSIG").Single());
                Assert.Equal("Deep Woods", lines.Values("CURRENTTHEME").Single());
                Assert.Equal(HostRun.Names("Crickets.wav"), lines.Values("POLXSIG").Single());
                Assert.Equal(HostRun.Names("Door", "Alarm", "Bird", "Wind"), lines.Values("SFXXSIG").Single());
                // Tags come in first-seen order with duplicates dropped: Door gives indoor, Alarm
                // adds alert (its indoor is skipped), Bird adds outdoor and Wind adds loud.
                Assert.Equal(Tags("indoor", "alert", "outdoor", "loud"), lines.Values("SFXTAGSIG").Single());
                Assert.Equal(HostRun.Names(Enumerable.Repeat("Empty", 12).ToArray()), lines.Values("SFXBUTTONSSIG").Single());
                Assert.Equal(HostRun.Names(Enumerable.Repeat("Empty", 20).ToArray()), lines.Values("SFXTRIGGERBUTTONSSIG").Single());
                // The count is one more than the listed files: four SFX give 5.
                Assert.Equal("5", lines.Values("SFXFILEITEMCOUNT").Single());
            }
        }

        [Fact]
        public void UpdatePreviewAndChangeTheme()
        {
            using (var scratch = Themes())
            using (var host = HostRun.Start(Folder, Module))
            {
                Assert.NotNull(host.WaitFor(l => l.StartsWith("SFXFILEITEMCOUNT = "), 30000));
                scratch.Track("/html/images/audiothemes/Reef.png");
                scratch.File("/user/AudioThemes/Ocean_Theme/Reef_SubTheme/Reef.png");
                scratch.File("/user/AudioThemes/Ocean_Theme/Reef_SubTheme/Reef_SFX/Splash_water.wav");
                scratch.File("/user/AudioThemes/Ocean_Theme/Reef_SubTheme/Reef_POL/Waves_calm.wav");
                host.Send("push UPDATETHEMES");
                string themes = host.WaitFor(l => l.StartsWith("THEMESXSIG = ") && l.Contains("Reef"));
                Assert.NotNull(themes);
                // Directory order is not fixed, so Reef may be theme 1 or theme 2: if the text
                // holds Reef as serial token 1, it is first; otherwise it is second. Substring(13)
                // drops "THEMESXSIG = ", and either order is accepted.
                int reef = themes.Contains(HostRun.Names("Reef")) ? 1 : 2;
                Assert.Contains(themes.Substring(13), new[] { HostRun.Names("Reef", "Deep Woods"), HostRun.Names("Deep Woods", "Reef") });

                // Theme 9 is past the two themes and gives an empty name with nothemeimage.png.
                // Previewing Reef again lets CHANGETHEME apply Reef.
                host.Send("analog PREVIEWTHEME " + reef + "\nanalog PREVIEWTHEME 9\nanalog PREVIEWTHEME " + reef + "\npush CHANGETHEME");
                var lines = host.Finish();
                string ip = lines.Values("CURRENTPROCESSORIP").Last();
                string images = "http://" + ip + ":9001/images/audiothemes/";
                Assert.Equal(new[] { "Reef", "", "Reef" }, lines.Values("PREVIEWTHEMENAME"));
                Assert.Equal(new[] { images + "Reef.png", images + "nothemeimage.png", images + "Reef.png" }, lines.Values("PREVIEWTHEMEIMAGE"));
                Assert.Equal(new[] { "Deep Woods", "Reef" }, lines.Values("CURRENTTHEME"));
                Assert.Equal(images + "Reef.png", lines.Values("CURRENTTHEMEIMAGE").Last());
                Assert.Equal(HostRun.Names("Waves"), lines.Values("POLXSIG").Last());
                // After the change, Forest's Bird and Deep Woods' Wind are gone; Splash_water adds
                // Splash and the tag water.
                Assert.Equal(HostRun.Names("Door", "Alarm", "Splash"), lines.Values("SFXXSIG").Last());
                Assert.Equal(Tags("indoor", "alert", "water"), lines.Values("SFXTAGSIG").Last());
                Assert.Equal("4", lines.Values("SFXFILEITEMCOUNT").Last());
            }
        }

        [Fact]
        public void TagTogglesFilterTheFilesAndClearFiltersShowsAll()
        {
            using (Themes())
            {
                var lines = HostRun.Run(Folder, Module, "push TAGTOGGLEBUTTONS[3]\npush TAGTOGGLEBUTTONS[3]\npush TAGTOGGLEBUTTONS[1]\npush TAGTOGGLEBUTTONS[2]\npush CLEARFILTERS\n");
                var tags = lines.Values("SFXTAGSIG");
                var files = lines.Values("SFXXSIG");
                var counts = lines.Values("SFXFILEITEMCOUNT");
                string all = HostRun.Names("Door", "Alarm", "Bird", "Wind");
                // Tag 3 (outdoor) off hides Bird only, since Wind is also loud; on again shows it.
                Assert.Equal(new[] { HostRun.Xsig(new XSigDigitalToken(113, false)), HostRun.Xsig(new XSigDigitalToken(113, true)), HostRun.Xsig(new XSigDigitalToken(111, false)), HostRun.Xsig(new XSigDigitalToken(112, false)) }, tags.Skip(1).Take(4));
                // A file is hidden only when every one of its tags is off. With indoor off, Door
                // goes but Alarm stays on alert; once alert is off too, Alarm goes. CLEARFILTERS
                // turns every tag back on.
                Assert.Equal(new[] { all, HostRun.Names("Door", "Alarm", "Wind"), all, HostRun.Names("Alarm", "Bird", "Wind"), HostRun.Names("Bird", "Wind"), all }, files);
                Assert.Equal(new[] { "5", "4", "5", "4", "3", "5" }, counts);
                Assert.Equal(Tags("indoor", "alert", "outdoor", "loud"), tags.Last());
            }
        }

        [Fact]
        public void SelectedFilesGoToButtonsTriggersAndPol()
        {
            using (Themes())
            {
                // SFXSELECTED and POLSELECTED count from 1: 2 picks Alarm, the second SFX, and 1
                // picks the only POL file. With SFXSELECTED 0 nothing is picked, so the pushes on
                // button 4 and trigger 5 assign nothing.
                var lines = HostRun.Run(Folder, Module,
                    "analog SFXSELECTED 2\npush SFXBUTTONS[3]\npush SFXTRIGGERBUTTONS[16]\nanalog SFXSELECTED 0\npush SFXBUTTONS[4]\npush SFXTRIGGERBUTTONS[5]\npush SFXCLEARTRIGGERS\nanalog POLSELECTED 1\n");
                Assert.Equal(new[] { HostRun.Names(Enumerable.Repeat("Empty", 12).ToArray()), HostRun.Xsig(new XSigSerialToken(3, "Alarm")), HostRun.Xsig(new XSigSerialToken(3, "Alarm")) }, lines.Values("SFXBUTTONSSIG"));
                var triggers = lines.Values("SFXTRIGGERBUTTONSSIG");
                // Skip(1) drops the start-up list. Trigger 16 gets Alarm, the push with nothing
                // picked prints that same value again, and SFXCLEARTRIGGERS sets all 20 back to
                // Empty.
                Assert.Equal(new[] { HostRun.Xsig(new XSigSerialToken(16, "Alarm")), HostRun.Xsig(new XSigSerialToken(16, "Alarm")), HostRun.Names(Enumerable.Repeat("Empty", 20).ToArray()) }, triggers.Skip(1));
                Assert.Equal("Crickets.wav", lines.Values("POLNAME").Single());
            }
        }

        [Fact]
        public void PlaysThroughTheCoreAfterInit()
        {
            using (Themes())
            using (var core = HostRun.Device("qsys", "127.0.0.1"))
            {
                var lines = HostRun.Run(Folder, Module,
                    "push ILLUM1\npush INIT\nwait 1000\nanalog SFXSELECTED 2\npush SFXBUTTONS[3]\npush SFXTRIGGERBUTTONS[16]\npush SFXTRIGGERBUTTONS[2]\n" +
                    "push SFXMAINPAGEBTNS[3]\npush SFXTRIGGERS[16]\npush SFXTRIGGERS[2]\npush PLAYPOL\npush ILLUM1\npush ILLUM2\n" +
                    "push ENABLE_EOS_AUDIO\npush ENDOFSESSION\nrelease ENABLE_EOS_AUDIO\npush ENDOFSESSION\n" +
                    "release QSYSDEBUG\npush ILLUM1\npush QSYSDEBUG\npush ILLUM2\npush SFXCLEARTRIGGERS\npush SFXTRIGGERS[16]\nwait 4500\n",
                    "AudioTheme.AudioFXclass.QsysCoreIP=127.0.0.1");
                System.Threading.Thread.Sleep(300);
                var requests = core.Lines.Skip(1).ToList();
                // Paths under /user go to the core as Audio/ paths:
                // /user/AudioThemes/Common_SFX/Extra/Alarm_alert_indoor.wav is sent as this.
                const string alarm = "Audio/AudioThemes/Common_SFX/Extra/Alarm_alert_indoor.wav";
                // The requests are expected in this order and matched as substrings. Button 3
                // plays on SFX output 3, trigger 16 on TRIGGERS output 1 and trigger 2 on output
                // 2. ENDOFSESSION stops SFX and TRIGGERS and then plays EndOfSession.Wav, or
                // empty.wav once ENABLE_EOS_AUDIO is released. The illum plays are sent with
                // QSYSDEBUG off as well.
                string[] expected =
                {
                    "\"method\":\"NoOp\",\"params\":{},\"id\":100",
                    "{\"Files\":[{\"Name\":\"" + alarm + "\",\"Mode\":\"mono\",\"Output\":3}],\"Name\":\"SFX\",\"Loop\":false}",
                    "{\"Files\":[{\"Name\":\"" + alarm + "\",\"Mode\":\"mono\",\"Output\":1}],\"Name\":\"TRIGGERS\",\"Loop\":false}",
                    "{\"Files\":[{\"Name\":\"" + alarm + "\",\"Mode\":\"mono\",\"Output\":2}],\"Name\":\"TRIGGERS\",\"Loop\":false}",
                    "{\"Files\":[{\"Name\":\"Audio/AudioThemes/Forest_Theme/Deep Woods_SubTheme/Deep Woods_POL/Crickets.wav\",\"Mode\":\"mono\",\"Output\":1}],\"Name\":\"POL_EOS\",\"Loop\":true}",
                    "{\"Files\":[{\"Name\":\"Audio/AudioThemes/Special_SFX/Illum1.wav\",\"Mode\":\"mono\",\"Output\":1}],\"Name\":\"TRIGGERS\",\"Loop\":false}",
                    "{\"Files\":[{\"Name\":\"Audio/AudioThemes/Special_SFX/Illum2.wav\",\"Mode\":\"mono\",\"Output\":1}],\"Name\":\"TRIGGERS\",\"Loop\":false}",
                    "\"LoopPlayer.Stop\",\"params\":{\"Name\":\"SFX\",\"Outputs\":[1,2,3,4,5,6,7,8,9,10,11,12]}",
                    "\"LoopPlayer.Stop\",\"params\":{\"Name\":\"TRIGGERS\",\"Outputs\":[1,2,3,4,5,6,7,8,9,10,11,12,13,14,15,16,17,18,19,20]}",
                    "{\"Files\":[{\"Name\":\"Audio/AudioThemes/Forest_Theme/EndOfSession.Wav\",\"Mode\":\"mono\",\"Output\":1}],\"Name\":\"POL_EOS\",\"Loop\":false}",
                    "\"LoopPlayer.Stop\",\"params\":{\"Name\":\"SFX\"",
                    "\"LoopPlayer.Stop\",\"params\":{\"Name\":\"TRIGGERS\"",
                    "{\"Files\":[{\"Name\":\"Audio/AudioThemes/System_Theme/empty.wav\",\"Mode\":\"mono\",\"Output\":1}],\"Name\":\"POL_EOS\",\"Loop\":false}",
                    "Illum1.wav",
                    "Illum2.wav",
                };
                // NoOps come on a timer and can fall anywhere, so plays are compared with the
                // NoOps removed; only the first request must be a NoOp.
                var played = requests.Where(r => !r.Contains("NoOp")).ToList();
                Assert.Contains(expected[0], requests[0]);
                for (int i = 1; i < expected.Length; i++) Assert.Contains(expected[i], played[i - 1]);
                Assert.True(requests.Count(r => r.Contains("NoOp")) >= 2, "a NoOp every 5 seconds");

                // ILLUM1 before INIT fails in the module, which goes on; the client logs until
                // QSYSDEBUG is released, and again once it is pushed.
                Assert.Contains(lines, l => l.StartsWith("Exception in module: System.NullReferenceException"));
                // IndexOf gives -1 for a missing line, so off > 0 and on > off also prove that
                // both lines were printed, in that order.
                int off = lines.IndexOf("Qsys Debug Disabled");
                int on = lines.IndexOf("Qsys Debug Enabled");
                Assert.True(off > 0 && on > off);
                Assert.Contains(lines.Take(off), l => l.StartsWith("TO CORE") && l.Contains("EndOfSession.Wav"));
                Assert.DoesNotContain(lines.Skip(off).Take(on - off), l => l.StartsWith("TO CORE"));
                Assert.Contains(lines.Skip(on), l => l.StartsWith("TO CORE") && l.Contains("Illum2.wav"));
                // A trigger above 14 still plays once the triggers are cleared.
                Assert.DoesNotContain(lines, l => l.Contains("KeyNotFoundException"));
            }
        }
    }
}
