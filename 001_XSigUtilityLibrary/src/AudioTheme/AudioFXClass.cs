/*
 * Keeps the audio-theme state for a touch panel and drives a Q-SYS core. UpdateThemes scans the
 * user/AudioThemes folders into Theme objects holding sound-effect (SFX), pattern-of-life (POL)
 * and end-of-session files, with entry 0 of each list left as a blank placeholder so panel rows
 * count from 1. setTheme, update, toggleTag and showAllTags then pick, tag-filter and encode those
 * files. The results go into the public static *_XSIG strings as XSig byte streams, one char per
 * byte. The expected call order is init, initialize, UpdateThemes, setTheme, then update: init
 * creates the dictionaries, initialize creates the Q-SYS client that every play, stop and debug
 * call uses, and update builds the tag lists that updatevisibleSFXItems filters against.
 */
using Crestron.SimplSharp;
using Crestron.SimplSharp.CrestronIO;
using System;
using System.IO;
using System.Collections.Generic;
using XSigUtilityLibrary.Intersystem;
using XSigUtilityLibrary.Intersystem.Tokens;
using XSigUtilityLibrary.Intersystem.Serialization;
using System.Linq;
using System.Diagnostics;
using Newtonsoft.Json;
using QuasaNia;
using MemoryStream = Crestron.SimplSharp.CrestronIO.MemoryStream;
using Directory = System.IO.Directory;
using Path = System.IO.Path;
using DirectoryNotFoundException = System.IO.DirectoryNotFoundException;

namespace AudioTheme
{
    public static class AudioFXclass
    {
        /// <summary>
        /// Number of trigger slots that init and clearTriggers build, keyed 1 to 20.
        /// </summary>
        private const int NumberOfTriggers = 20;

        /// <summary>
        /// Each *_XSIG string below holds an XSig byte stream with each byte widened to one char,
        /// so every char is in the range 0–255.
        /// </summary>
        public static string THEME_names_XSIG;
        public static string POL_names_XSIG;
        public static string POL_tags_XSIG;
        public static string SFX_names_XSIG;
        public static string SFX_tags_XSIG;
        /// <summary>
        /// Maps each row of the filtered SFX list, counting from 1, to its file.
        /// updatevisibleSFXItems rebuilds it, and setFiletoButton and setFiletoTrigger read the
        /// selected row from it.
        /// </summary>
        public static Dictionary<int, sfxfile> SFX_SRL_BackingDict;
        /// <summary>
        /// Zero means no row is selected; setFiletoButton and setFiletoTrigger return early on 0.
        /// </summary>
        public static int SFXVisibleFileSelected = 0;

        /// <summary>
        /// SFX button slots, keyed 1 to 12 by init.
        /// </summary>
        public static Dictionary<int, sfxfile> SFXButtons;

        /// <summary>
        /// Written by both the full list rebuild and the single-button update, so it holds
        /// whichever ran last rather than a running total.
        /// </summary>
        public static string SFXTriggerButtons_XSIG;

        /// <summary>
        /// Trigger slots, keyed 1 to NumberOfTriggers.
        /// </summary>
        public static Dictionary<int, sfxfile> Triggers;

        public static string SFXTrigger_XSIG;

        /// <summary>
        /// The looping file that playPOL sends. setTheme sets it to the theme's first POL file, and
        /// setFiletoPol can replace it.
        /// </summary>
        public static sfxfile PatternOfLife;
        /// <summary>
        /// Keyed by the same index as the current theme's PatternOfLifeFiles, from 1; update
        /// rebuilds it.
        /// </summary>
        public static Dictionary<int, sfxfile> POL_SRL_BackingDict;
        private static int POLVisibleFileSelected = 0;
        /// <summary>
        /// Entry 0 is a blank Theme placed by UpdateThemes, so a panel index equals the list index.
        /// </summary>
        public static List<Theme> themes;
        public static int CurrentTheme;


        public static string CurrentThemeName;
        public static string CurrentThemeImageHttpPath;
        public static string CurrentProcessorIP;
        public static string QsysCoreIP = "192.168.20.19";

        /// <summary>
        /// Copied from the current theme by setTheme; endofsession plays it only when
        /// playendofsessionaudio is 1.
        /// </summary>
        private static sfxfile EndofSession;
        /// <summary>
        /// A value of 1 plays the theme's end-of-session file; any other value plays empty.wav on
        /// the same player.
        /// </summary>
        public static int playendofsessionaudio;
        /// <summary>
        /// A value of 1 makes GatherTheme copy each theme's PNG into the web image folder.
        /// </summary>
        public static int copyThemeImage;

        /// <summary>
        /// PatternOfLife must already be set by setTheme or setFiletoPol, since its Button is read
        /// directly.
        /// </summary>
        public static string getPOLname()
        {
            return PatternOfLife.Button;
        }

        /// <summary>
        /// With no themes or an index past the end, returns the placeholder image URL, chosen
        /// through the "null" string that getHttpImagePath checks for.
        /// </summary>
        public static string getThemeImage(int themeindex)
        {
            if (themes != null && themes.Count > themeindex)
            {
                return themes[themeindex].image;
            }
            return getHttpImagePath("null");
        }

        /// <summary>
        /// Returns an empty string when there are no themes or the index is past the end.
        /// </summary>
        public static string getThemeName(int themeindex)
        {
            if (themes != null && themes.Count > themeindex)
            {
                return themes[themeindex].Title;
            }
            return "";
        }

        /// <summary>
        /// Copies the selected filtered SFX row into button slot index, then sends only that slot's
        /// label.
        /// </summary>
        public static void setFiletoButton(int index)
        {
            CrestronConsole.PrintLine("SRL index {0} ", SFXVisibleFileSelected);

            if (SFXVisibleFileSelected == 0)
            {
                return;
            }
            // The selected row may be gone if a later tag change shortened the filtered list.
            if (SFX_SRL_BackingDict.ContainsKey(SFXVisibleFileSelected))
            {
                CrestronConsole.PrintLine("Setting Button {0} to {1}", index, SFX_SRL_BackingDict[SFXVisibleFileSelected].Button);
                SFXButtons[index] = SFX_SRL_BackingDict[SFXVisibleFileSelected];

                updateSingleMAINButton(index);
            }
            else
            {
                CrestronConsole.PrintLine("No Key Found");
            }
        }

        /// <summary>
        /// Works like setFiletoButton but fills a trigger slot and sends only that trigger's label.
        /// </summary>
        public static void setFiletoTrigger(int index)
        {
            CrestronConsole.PrintLine("SRL index {0} ", SFXVisibleFileSelected);

            if (SFXVisibleFileSelected == 0)
            {
                return;
            }
            if (SFX_SRL_BackingDict.ContainsKey(SFXVisibleFileSelected))
            {
                CrestronConsole.PrintLine("Setting Trigger {0} to {1}", index, SFX_SRL_BackingDict[SFXVisibleFileSelected].Button);
                Triggers[index] = SFX_SRL_BackingDict[SFXVisibleFileSelected];

                updateSingleTrigger(index);
            }
            else
            {
                CrestronConsole.PrintLine("No Key Found");
            }
        }

        /// <summary>
        /// Selects by the index argument alone, not by POLVisibleFileSelected; a key missing from
        /// POL_SRL_BackingDict throws KeyNotFoundException.
        /// </summary>
        public static void setFiletoPol(int index)
        {
            CrestronConsole.PrintLine("POL index {0} ", POLVisibleFileSelected);

            CrestronConsole.PrintLine("Setting Pol to {0}", POL_SRL_BackingDict[index].Button);
            PatternOfLife = POL_SRL_BackingDict[index];
        }

        /// <summary>
        /// Encodes one serial token so the panel updates a single label. The token index equals the
        /// slot key, so slot 5 goes out on serial 5.
        /// </summary>
        private static void updateSingleMAINButton(int index)
        {
            CrestronConsole.PrintLine("updateSingleMAINButton ");

            CrestronConsole.PrintLine("Update Xsig Buttons {0} : {1}", index, SFXButtons[index].Button);
            using (var stream = new MemoryStream())
            {
                using (var writer = new XSigTokenStreamWriter(stream, true))
                {
                    writer.WriteXSigData(new XSigToken[] {new XSigSerialToken(index, SFXButtons[index].Button)});
                }

                // Widening each byte to a char keeps the raw XSig bytes intact, one per char of
                // the string.
                SFXTriggerButtons_XSIG = new string(stream.ToArray().Select(b => (char) b).ToArray());
            }
        }

        /// <summary>
        /// Same as updateSingleMAINButton, but for triggers, and it overwrites SFXTrigger_XSIG.
        /// </summary>
        private static void updateSingleTrigger(int index)
        {
            CrestronConsole.PrintLine("updateSingleTrigger");

            CrestronConsole.PrintLine("Update Xsig Triggers {0} : {1}", index, Triggers[index].Button);
            using (var stream = new MemoryStream())
            {
                using (var writer = new XSigTokenStreamWriter(stream, true))
                {
                    writer.WriteXSigData(new XSigToken[] {new XSigSerialToken(index, Triggers[index].Button)});
                }

                SFXTrigger_XSIG = new string(stream.ToArray().Select(b => (char) b).ToArray());
            }
        }

        /// <summary>
        /// Stays null until initialize runs, so every play, stop and debug method depends on
        /// initialize having been called.
        /// </summary>
        private static QSYSClient _Qsys;


        /// <summary>
        /// Connects to the core on port 1710 with logging enabled.
        /// </summary>
        public static void initialize()
        {
            _Qsys = new QSYSClient(QsysCoreIP, 1710);
            _Qsys.logEnabled = true;
            _Qsys.Initialize();
        }

        public static void qsysdebugon()
        {
            _Qsys.logEnabled = true;
            CrestronConsole.PrintLine("Qsys Debug Enabled");
        }

        public static void qsysdebugoff()
        {
            _Qsys.logEnabled = false;
            CrestronConsole.PrintLine("Qsys Debug Disabled");
        }

        /// <summary>
        /// The button key doubles as the player number in the "SFX" group, so button 3 plays on SFX
        /// player 3.
        /// </summary>
        public static void playSFXButton(int index)
        {
            CrestronConsole.PrintLine("Sending PLay Command {0} {1}", SFXButtons[index].QSYSPath, index);
            _Qsys.LoopPlayerPlayFile("SFX", SFXButtons[index].QSYSPath, index);
        }

        /// <summary>
        /// Triggers 1–14 each use their own player number. Every index above 14 is sent to TRIGGERS
        /// player 1, so trigger 17 plays on player 1.
        /// </summary>
        public static void playTrigger(int index)
        {
            if (index > 14)
            {
                CrestronConsole.PrintLine("Sending PLay Command Using Global {0} {1}", Triggers[index].QSYSPath, index);
                _Qsys.LoopPlayerPlayFile("TRIGGERS", Triggers[index].QSYSPath, 1);
                return;
            }
            CrestronConsole.PrintLine("Sending PLay Command {0} {1}", Triggers[index].QSYSPath, index);
            _Qsys.LoopPlayerPlayFile("TRIGGERS", Triggers[index].QSYSPath, index);
        }

        /// <summary>
        /// Uses the looping call on POL_EOS player 1, the same player that endofsession sends its
        /// file to.
        /// </summary>
        public static void playPOL()
        {
            CrestronConsole.PrintLine("Sending POL Command {0} {1}", PatternOfLife.QSYSPath, 1);
            _Qsys.LoopPlayerPlayFileLoop("POL_EOS", PatternOfLife.QSYSPath, 1);
        }

        /// <summary>
        /// Plays a fixed special-effect file on TRIGGERS player 1, the same player used by triggers
        /// above 14 and by playIllum2.
        /// </summary>
        public static void playIllum1()
        {
            CrestronConsole.PrintLine("Sending illum 1 Command {0} {1}", "Audio/AudioThemes/Special_SFX/Illum1.wav", 1);
            _Qsys.LoopPlayerPlayFile("TRIGGERS", "Audio/AudioThemes/Special_SFX/Illum1.wav", 1);
        }

        public static void playIllum2()
        {
            CrestronConsole.PrintLine("Sending ILLUM 2Command {0} {1}", "Audio/AudioThemes/Special_SFX/Illum2.wav", 1);
            _Qsys.LoopPlayerPlayFile("TRIGGERS", "Audio/AudioThemes/Special_SFX/Illum2.wav", 1);
        }

        /// <summary>
        /// Stops players 1..Count, which assumes the dictionary keys run from 1 without gaps.
        /// </summary>
        public static void endofsession()
        {
            // With init's 12 buttons and 20 triggers, this stops SFX players 1–12 and TRIGGERS
            // players 1–20.
            var sfxplayers = Enumerable.Range(1, SFXButtons.Count).ToArray();
            var triggerplayers = Enumerable.Range(1, Triggers.Count).ToArray();
            _Qsys.StopPlayer("SFX", sfxplayers);
            _Qsys.StopPlayer("TRIGGERS", triggerplayers);

            CrestronConsole.PrintLine("Sending EOS COMMAND {0} {1}", EndofSession.QSYSPath, 1);
            // Both branches send a file to POL_EOS player 1, where the POL loop runs.
            if (playendofsessionaudio == 1)
            {
                _Qsys.LoopPlayerPlayFile("POL_EOS", EndofSession.QSYSPath, 1);
            }
            else
            {
                _Qsys.LoopPlayerPlayFile("POL_EOS", "Audio/AudioThemes/System_Theme/empty.wav", 1);
            }
        }

        public static void clearTriggers()
        {
            // Rebuilds every trigger as "Empty", as initialization does.
            Triggers.Clear();
            for (int i = 1; i <= NumberOfTriggers; i++)
            {
                Triggers.Add(i,new sfxfile(){Button = "Empty"});

            }

            // Resends the full trigger list so every panel trigger label reads "Empty".
            updateSFXTriggerNamesXsig();
        }

        /// <summary>
        /// An index past the end of themes keeps the previous CurrentTheme, but the name, image and
        /// files are still reloaded from it.
        /// </summary>
        public static void setTheme(int index)
        {
            if (themes != null && themes.Count > index)
            {
                CurrentTheme = index;
            }

            CurrentThemeName = themes[CurrentTheme].Title;
            CurrentThemeImageHttpPath = themes[CurrentTheme].image;
            // Entry 0 is the empty placeholder GatherTheme puts first, so entry 1, the theme's
            // first POL file, is the default loop.
            PatternOfLife = themes[CurrentTheme].PatternOfLifeFiles[1];
            // GatherTheme builds this path from the theme folder without checking that the file
            // exists.
            EndofSession = themes[CurrentTheme].EndofSession;
        }

        /// <summary>
        /// Root folder under which UpdateThemes looks for user/AudioThemes and GatherTheme copies
        /// images.
        /// </summary>
        static string _basepath;

        /// <summary>
        /// Because of [Conditional("DEBUG")], calls to this method are removed from builds without
        /// the DEBUG symbol; it uses the process's current directory.
        /// </summary>
        [Conditional("DEBUG")]
        public static void getbaseDirectoryDebug()
        {
            _basepath = Directory.GetCurrentDirectory();
        }

        /// <summary>
        /// Uses the root of the drive holding the application directory, so themes are read from
        /// &lt;root&gt;/user/AudioThemes.
        /// </summary>
        public static void getbaseDirectory()
        {
            _basepath = Crestron.SimplSharp.CrestronIO.Directory.GetDirectoryRoot(Crestron.SimplSharp.CrestronIO.Directory.GetApplicationDirectory());
        }

        public static void UpdateTags()
        {
        }

        /// <summary>
        /// Creates the button, trigger and backing dictionaries, fills 12 buttons and 20 triggers
        /// with "Empty", sends both label lists and starts SimpleWebserver.webserver. It must run
        /// before UpdateThemes, update or any slot method.
        /// </summary>
        public static void init()
        {
            SFX_SRL_BackingDict = new Dictionary<int, sfxfile>();
            POL_SRL_BackingDict = new Dictionary<int, sfxfile>();
            SFXButtons = new Dictionary<int, sfxfile>();

            Triggers = new Dictionary<int, sfxfile>();

            for (int i = 1; i <= 12; i++)
            {
                SFXButtons.Add(i, new sfxfile(){ Button = "Empty"});
            }

            for (int i = 1; i <= NumberOfTriggers; i++)
            {
                Triggers.Add(i, new sfxfile() { Button = "Empty" });
            }

            updateSFXMainBtnNamesXsig();
            updateSFXTriggerNamesXsig();

            SimpleWebserver.webserver.Start();
        }





        /// <summary>
        /// Loops 1..Count, so the SFXButtons keys must run from 1 without gaps, as init builds
        /// them.
        /// </summary>
        private static void updateSFXMainBtnNamesXsig()
        {
            using (var stream = new MemoryStream())
            {
                using (var writer = new XSigTokenStreamWriter(stream, true))
                {
                    for (int i = 1; i <= SFXButtons.Count; i++)
                    {
                        writer.WriteXSigData(new XSigToken[]
                        {new XSigSerialToken(i, SFXButtons[i].Button), });
                    }
                }
                SFXTriggerButtons_XSIG  = new string(stream.ToArray().Select(b => (char)b).ToArray());
            }
        }

        /// <summary>
        /// Same contiguous-key rule as the button list, applied to Triggers.
        /// </summary>
        private static void updateSFXTriggerNamesXsig()
        {
            using (var stream = new MemoryStream())
            {
                using (var writer = new XSigTokenStreamWriter(stream, true))
                {
                    for (int i = 1; i <= Triggers.Count; i++)
                    {
                        writer.WriteXSigData(new XSigToken[]
                        { new XSigSerialToken(i, Triggers[i].Button), }); 
                    }

                }

                SFXTrigger_XSIG = new string(stream.ToArray().Select(b => (char)b).ToArray());
            }
        }

        /// <summary>
        /// Lists the AudioThemes subfolders twice. The first pass collects every path containing
        /// "SFX" into a shared holder; an error there is logged and rethrown, which aborts the
        /// scan. The second pass turns each subfolder whose full path contains "SubTheme", inside a
        /// path containing "Theme", into a Theme.
        /// </summary>
        public static void UpdateThemes()
        {

            getbaseDirectory();

            CurrentProcessorIP = GetLocalIPAddress();

            // Discards any earlier themes and restores the blank entry 0.
            themes = new List<Theme> { new Theme() };
            CrestronConsole.PrintLine(_basepath);

            // Acts only as a container for the shared SFX files, which GatherTheme copies into
            // every theme.
            var topLevelAudio = new Theme() {SoundFXFiles = new List<sfxfile>()};


            string[] subDirs = Directory.GetDirectories(Path.Combine(_basepath,"user","AudioThemes"));
            foreach (string dir in subDirs)
            {
                CrestronConsole.PrintLine("{0}",dir);
                // The test is a substring match on the whole path, not an exact folder-name match.
                if (dir.TrimEnd(System.IO.Path.DirectorySeparatorChar).Contains("SFX"))
                {
                    try
                    {
                        GetSFXRecursive(dir, topLevelAudio);
                    }
                    catch (Exception exception)
                    {
                        CrestronConsole.PrintLine("Error Getting Common SFX{0}", exception); 
                        throw;
                    }
                }
            }

            string[] dirsOfThemePaths = Directory.GetDirectories(Path.Combine(_basepath,"user","AudioThemes"));

            foreach (var themePath in dirsOfThemePaths)
            {
                if (themePath.TrimEnd('/').Contains("Theme"))
                {
                    CrestronConsole.PrintLine("themePath {0}", themePath);
                    foreach (string subtheme in Directory.GetDirectories(themePath))
                    {
                        if (Path.GetFullPath(subtheme).TrimEnd(System.IO.Path.DirectorySeparatorChar).Contains("SubTheme"))
                        {
                            CrestronConsole.PrintLine("Found SubTheme.");
                            themes.Add(GatherTheme(subtheme, themePath,topLevelAudio));
                        }
                    }
                }
            }

            // Points at the first real theme, after the placeholder.
            CurrentTheme = 1;
            updateThemesXsig();
        }

        /// <summary>
        /// Starts at 1 to skip the placeholder, so theme 2 is sent on serial 2.
        /// </summary>
        private static void updateThemesXsig()
        {
            using (var stream = new MemoryStream())
            {
                using (var writer = new XSigTokenStreamWriter(stream, true))
                {
                    for (int i = 1; i < themes.Count; i++)
                    {
                        writer.WriteXSigData(new XSigToken[]
                        { new XSigSerialToken(i, themes[i].Title), });
                    }

                }
                THEME_names_XSIG = new string(stream.ToArray().Select(b => (char)b).ToArray());
            }
        }

        /// <summary>
        /// The title is the subtheme folder name up to its first underscore. For example,
        /// ".../Forest_Night" becomes "Forest", and its image URL becomes ".../Forest.png" with
        /// spaces removed.
        /// </summary>
        private static Theme GatherTheme(string subtheme, string rootThemePath, Theme topLevelSfx)
        {
            var temptheme = new Theme();
            temptheme.Title = GetThemeNameFromPath(subtheme);
            CrestronConsole.PrintLine("Theme : {0}", GetThemeNameFromPath(subtheme));

            // The path is joined with a backslash; getQsysPath later turns every backslash into a
            // forward slash.
            temptheme.EndofSession = new sfxfile()
            {
                Button = "",
                Tags = null,
                Filename = Path.GetFileName(string.Format("{0}\\{1}", rootThemePath, "EndOfSession.Wav")),
                FullPath = string.Format("{0}\\{1}", rootThemePath, "EndOfSession.Wav"),
                QSYSPath = getQsysPath(string.Format("{0}\\{1}", rootThemePath, "EndOfSession.Wav"))
            };

            temptheme.image = getHttpImagePath(temptheme.Title.Replace(" ",string.Empty));
            CrestronConsole.PrintLine("Theme Image URL : {0}", getHttpImagePath(temptheme.Title.Replace(" ", string.Empty)));

            // A failed copy is only logged, so gathering the theme's files still goes ahead.
            if (copyThemeImage == 1)
            {
                try
                {
                    // The source keeps spaces in the title but the destination drops them,
                    // matching the URL from getHttpImagePath. For example, "Deep Sea.png" is
                    // copied as "DeepSea.png".
                    var source = Path.Combine(subtheme, string.Format("{0}.png", temptheme.Title));
                    CrestronConsole.PrintLine(source);
                    var dest = Path.Combine(new[] {_basepath, _htmldirectory, _imagedirectory, _themedirectory, string.Format("{0}.png", temptheme.Title.Replace(" ", string.Empty)) });
                    CrestronConsole.PrintLine(dest);
                    System.IO.File.Copy(source, dest, true);

                }
                catch (Exception ex)
                {
                    CrestronConsole.PrintLine("Error Copying Theme Image File : {0} ", ex);
                }
            }

            // Order of SoundFXFiles sets the panel order: shared top-level SFX first, then the
            // theme folder's "<Name>_SFX", then the subtheme's "<Title>_SFX".
            // Both lists start with an empty entry, so their panel rows count from 1.
            temptheme.SoundFXFiles = new List<sfxfile> { new sfxfile() { Tags = new List<string>() } };
            temptheme.PatternOfLifeFiles = new List<sfxfile> { new sfxfile() };

            // Shared top-level SFX files are added before any theme-specific ones.
            foreach (var sfxfile in topLevelSfx.SoundFXFiles)
            {
                temptheme.SoundFXFiles.Add(sfxfile);
            }


            // The theme-level folder is "<name>_SFX", where name is the theme folder name up to
            // its first underscore. Failures are reported and gathering continues.
            string _SFXDir = Path.Combine(rootThemePath, string.Format("{0}_SFX", GetThemeNameFromPath(rootThemePath)));
            try
            {
                GetSFXRecursive(_SFXDir, temptheme);
            }
            catch (DirectoryNotFoundException ex)
            {
                CrestronConsole.PrintLine("No Common SFX Directory in Theme");
            }
            catch (Exception e)
            {

                ErrorLog.Error("Error Getting Theme Files : {0}", e);
            }

            var _ThemeSFXDir = Path.Combine(subtheme, string.Format("{0}_SFX", temptheme.Title));
            try
            {
                GetSFXRecursive(_ThemeSFXDir, temptheme);
            }
            catch (DirectoryNotFoundException ex)
            {
                CrestronConsole.PrintLine("No SFX Directory in Sub Theme");
            }

            catch (Exception e)
            {
                ErrorLog.Error("Error Getting Theme Files : {0}", e);
            }


            // GetPOLFiles does not check that the folder exists. A missing folder raises
            // DirectoryNotFoundException, caught here, leaving the theme with only the placeholder
            // POL entry.
            var _ThemePOLDir = Path.Combine(subtheme, string.Format("{0}_POL", temptheme.Title));
            try
            {
                GetPOLFiles(_ThemePOLDir, temptheme);
            }
            catch (DirectoryNotFoundException ex)
            {
                CrestronConsole.PrintLine("No POL Directory in Sub Theme");
            }
            catch (Exception e)
            {
                ErrorLog.Error("Error Getting Theme Files : {0}", e);
            }


            return temptheme;
        }

        /// <summary>
        /// Keeps the path from the first "AudioTheme" onward and prefixes "Audio". For example,
        /// "/r/user/AudioThemes/A_Theme/x.wav" becomes "Audio/AudioThemes/A_Theme/x.wav".
        /// </summary>
        private static string getQsysPath(string fullpath)
        {
            var refindex = fullpath.IndexOf(@"AudioTheme");
            var tempstring = string.Format(@"Audio\{0}", fullpath.Substring(refindex, fullpath.Length - refindex));

            return tempstring.Replace(@"\", "/");
        }


        /// <summary>
        /// These three folder names, joined under _basepath, form the image copy destination;
        /// _fullthemedirectory is the matching URL path.
        /// </summary>
        private static readonly string _htmldirectory = "html";
        private static readonly string _imagedirectory = "images";
        private static readonly string _themedirectory = "audiothemes";

        private static readonly string _fullthemedirectory = @"/images/audiothemes/";
        /// <summary>
        /// Reads files directly in fxPath and in its immediate subfolders only; deeper levels are
        /// not visited. A folder that does not exist adds nothing and raises no error.
        /// </summary>
        private static void GetSFXRecursive(string fxPath, Theme temptheme)
        {
            CrestronConsole.PrintLine("Getting SFX Files : {0}", Directory.Exists(fxPath));

            if (Directory.Exists(fxPath))
            {
                foreach (var file in Directory.GetFiles(fxPath))
                {
                    temptheme.SoundFXFiles.Add(new sfxfile()
                    {
                        Button = GetButtonName(file),
                        Tags = GetTags(file),
                        Filename = Path.GetFileName(file),
                        FullPath = file,
                        QSYSPath = getQsysPath(file)
                    });
                }



                foreach (var subpath in Directory.GetDirectories(fxPath))
                {
                    foreach (var file in Directory.GetFiles(subpath))
                    {
                        temptheme.SoundFXFiles.Add(new sfxfile()
                        {
                            Button = GetButtonName(file),
                            Tags = GetTags(file),
                            Filename = Path.GetFileName(file),
                            FullPath = file,
                            QSYSPath = getQsysPath(file)
                        });
                    }
                }
            }

        }

        /// <summary>
        /// Reads files only, with no subfolders, and leaves Tags unset on each entry.
        /// </summary>
        static void GetPOLFiles(string fxPath, Theme temptheme)
        {


            foreach (var file in Directory.GetFiles(fxPath))
            {
                temptheme.PatternOfLifeFiles.Add(new sfxfile()
                {
                    Button = GetButtonName(file),
                    Filename = Path.GetFileName(file),
                    FullPath = file,
                    QSYSPath = getQsysPath(file)
                });

            }

        }

        /// <summary>
        /// The literal "null" selects the placeholder image. The host IP is looked up again on
        /// every call.
        /// </summary>
        static string getHttpImagePath(string themename)
        {
            if (themename == "null")
            {
                return "http://" + GetLocalIPAddress() + ":9001" + _fullthemedirectory + "nothemeimage.png";
            }
            return "http://" + GetLocalIPAddress() + ":9001" + _fullthemedirectory +themename + ".png";
        }

        /// <summary>
        /// Returns the first IPv4 address of the host's DNS entry. It throws when there is none,
        /// which also fails getHttpImagePath and UpdateThemes.
        /// </summary>
        public static string GetLocalIPAddress()
        {
            foreach (Crestron.SimplSharp.IPAddress ip in Dns.GetHostEntry(Dns.GetHostName()).AddressList)
            {
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                {
                    return ip.ToString();
                }
            }
            throw new Exception("No network adapters with an IPv4 address in the system!");
        }

        /// <summary>
        /// Every underscore-separated part after the first becomes a tag. For example,
        /// "Thunder_Weather_Loud.wav" gives ["Weather","Loud"], and a name without an underscore
        /// gives an empty list.
        /// </summary>
        private static List<string> GetTags(string file)
        {


            var parts = Path.GetFileNameWithoutExtension(file).Split('_');
            var tags = new string[parts.Length - 1];

            for (int i = 1; i < parts.Length; i++)
            { 
                tags[i - 1] = parts[i];
            }

           

            return tags.ToList();
        }

        /// <summary>
        /// Returns the folder name up to its first underscore; "Forest_Theme" gives "Forest".
        /// </summary>
        static string GetThemeNameFromPath(string path)
        {
            var folder = Path.GetFullPath(path).TrimEnd(System.IO.Path.DirectorySeparatorChar);

            return Path.GetFileName(folder).Split('_')[0];
        }

        /// <summary>
        /// Splits the full file name, including its extension. "Rain_Storm.wav" gives "Rain", but
        /// "Rain.wav" keeps ".wav".
        /// </summary>
        private static string GetButtonName(string file)
        {
            return Path.GetFileName(file).Split('_')[0];
        }

        /// <summary>
        /// update builds these three collections. currentTags maps each tag row, from 1, to a
        /// unique tag; currentTagsEnable holds that row's on/off state; activetags lists the
        /// enabled tag names.
        /// </summary>
        private static Dictionary<int, string> currentTags;
        private static Dictionary<int, bool> currentTagsEnable;
        private static List<string> activetags;

        /// <summary>
        /// After filtering, this equals the number of matched rows plus one, or 0 when nothing
        /// matched.
        /// </summary>
        public static int SFXfileitemcount;

        /// <summary>
        /// Shows a file when any of its tags is active, numbering the visible rows from 1. For
        /// example, with files A[Rain] and B[Wind] and only Wind active, row 1 is B and the count
        /// ends at 2. Files with no tags never appear. update must run first so that activetags
        /// exists.
        /// </summary>
        public static void updatevisibleSFXItems()
        {
            SFX_SRL_BackingDict.Clear();

            SFXfileitemcount = 1;

            bool foundtag = false;

            using (var stream = new MemoryStream())
            {
                using (var writer = new XSigTokenStreamWriter(stream, true))
                {
                        // Starts at 1 to skip the theme's placeholder entry.
                        for (int i = 1; i < themes[CurrentTheme].SoundFXFiles.Count; i++)
                        {
                            bool filematch = false;
                            foreach (var tag in themes[CurrentTheme].SoundFXFiles[i].Tags)
                            {
                                if (activetags.Contains(tag))
                                {
                                    foundtag = true;
                                    filematch = true;
                                }
                            }

                            if (filematch)
                            {
                                SFX_SRL_BackingDict.Add(SFXfileitemcount, themes[CurrentTheme].SoundFXFiles[i]);
                                writer.WriteXSigData(new XSigToken[] { new XSigSerialToken(SFXfileitemcount, themes[CurrentTheme].SoundFXFiles[i].Button) }); 
                                SFXfileitemcount++;
                            }
                        }
                }

                // foundtag is set only on a match, so 0 here means the list is empty rather than
                // starting at 1.
                if (!foundtag)
                {
                    SFXfileitemcount = 0;
                }
                                        SFX_names_XSIG = new string(stream.ToArray().Select(b => (char)b).ToArray());

            }
        }

        /// <summary>
        /// Rebuilds the POL list and the tag list for CurrentTheme, turns every tag on and
        /// refilters the SFX list. It must run again whenever the theme changes, because the tag
        /// dictionaries describe a single theme.
        /// </summary>
        public static void update()
        {

            POL_SRL_BackingDict.Clear();

            using (var stream = new MemoryStream())
            {
                using (var writer = new XSigTokenStreamWriter(stream, true))
                {
                    for (int i = 1; i < themes[CurrentTheme].PatternOfLifeFiles.Count; i++)
                    {
                        CrestronConsole.PrintLine("POL: {0}", themes[CurrentTheme].PatternOfLifeFiles[i].Button);
                        POL_SRL_BackingDict.Add(i, themes[CurrentTheme].PatternOfLifeFiles[i]);
                        writer.WriteXSigData(new XSigToken[]
                        { new XSigSerialToken(i, themes[CurrentTheme].PatternOfLifeFiles[i].Button), }); 
                    }
                }

                POL_names_XSIG = new string(stream.ToArray().Select(b => (char)b).ToArray());
            }


            currentTags = new Dictionary<int, string>();
            currentTagsEnable = new Dictionary<int, bool>();

            activetags = new List<string>();
            var j = 1;
            // This loop includes the placeholder at index 0, which GatherTheme gives an empty Tags
            // list so it adds nothing here.
            foreach (var file in themes[CurrentTheme].SoundFXFiles)
            {
                foreach (var tag in file.Tags)
                {
                    // Keeps the first-seen order and drops duplicates, so keys run 1..n without
                    // gaps.
                    if (!currentTags.ContainsValue(tag))
                    {
                        currentTags.Add(j, tag);
                        currentTagsEnable.Add(j, true);
                        j++;
                    }
                }
            }

            foreach (var tag in currentTags)
            {
                activetags.Add(tag.Value);
            }

            using (var stream = new MemoryStream())
            {
                using (var writer = new XSigTokenStreamWriter(stream, true))
                {
                    // Tag i sends its name on serial i and sets digital joins i+100 and i+110; for
                    // example, tag 3 sets 103 and 113.
                    for (int i = 1; i <= currentTags.Count; i++)
                    {
                        writer.WriteXSigData(new XSigToken[]
                        {
                            new XSigSerialToken(i, currentTags[i]),
                            new XSigDigitalToken(i + 100, true),
                            new XSigDigitalToken(i + 110, true), 
                        }); 
                    }
                }
                SFX_tags_XSIG = new string(stream.ToArray().Select(b => (char)b).ToArray());
            }

            updatevisibleSFXItems();
        }

        /// <summary>
        /// The index must be an existing tag key, because updateToggleFB reads
        /// currentTagsEnable[index] without a check. activetags is rebuilt in currentTags order.
        /// </summary>
        public static void toggleTag(int index)
        {
            if (currentTagsEnable.ContainsKey(index))
            {
                currentTagsEnable[index] = !currentTagsEnable[index];
            }

            activetags = new List<string>();
            foreach (var tag in currentTags)
            {
                if (currentTagsEnable[tag.Key])
                {
                    activetags.Add(tag.Value);
                }
            }

            CrestronConsole.PrintLine("Active Tags: {0}", JsonConvert.SerializeObject(activetags) );
            // Only this tag's i+110 feedback is sent, not the whole tag list.
            updateToggleFB(index, currentTagsEnable[index]);
            updatevisibleSFXItems();
        }

        /// <summary>
        /// Relies on currentTags keys running 1..n, which update guarantees, since the counter i is
        /// used as the key.
        /// </summary>
        public static void showAllTags()
        {
            activetags = new List<string>();
            int i = 1;
            foreach (var tag in currentTags)
            {
                activetags.Add(tag.Value);
                currentTagsEnable[i] = true;
                i++;
            }
            CrestronConsole.PrintLine("Active Tags: {0}", JsonConvert.SerializeObject(activetags));

            using (var stream = new MemoryStream())
            {
                using (var writer = new XSigTokenStreamWriter(stream, true))
                {
                    for (int j = 1; j <= currentTags.Count; j++)
                    {
                        writer.WriteXSigData(new XSigToken[]
                        {
                            new XSigSerialToken(j, currentTags[j]),
                            new XSigDigitalToken(j + 100, true),
                            new XSigDigitalToken(j + 110, true)
                        });
                    }
                }
                SFX_tags_XSIG = new string(stream.ToArray().Select(b => (char) b).ToArray());
            }
            updatevisibleSFXItems();
        }

        /// <summary>
        /// Overwrites SFX_tags_XSIG with a single digital token, so afterwards it no longer holds
        /// the full tag list.
        /// </summary>
        private static void updateToggleFB(int index, bool state)
        {
            using (var stream = new MemoryStream())
            {
                using (var writer = new XSigTokenStreamWriter(stream, true))
                {
                    writer.WriteXSigData(new XSigToken[] {new XSigDigitalToken(index + 110, state)});
                }

                SFX_tags_XSIG = new string(stream.ToArray().Select(b => (char) b).ToArray());
            }

        }


        /// <summary>
        /// Binds digital join 1 to Active and serial join 2 to Message.
        /// </summary>
        public class StateObject : IXSigSerialization
        {


            public bool Active { get; set; }
            public string Message { get; set; }

            public IEnumerable<XSigToken> Serialize()
            {
                return new XSigToken[]
                {
                    new XSigDigitalToken(1, Active),
                    new XSigSerialToken(2, Message),
                };

            }

            /// <summary>
            /// Throws on any analog token or any other join index. The result is cast with "as", so
            /// a T that StateObject does not satisfy yields null.
            /// </summary>
            public T Deserialize<T>(IEnumerable<XSigToken> tokens) where T : class, IXSigSerialization
            {
                var sink = new StateObject();

                foreach (var token in tokens)
                {
                    switch (token.TokenType)
                    {
                        case XSigTokenType.Digital:
                            if (token.Index != 1)
                            {
                                throw new XSigSerializationException("Unexpected data within XSig information.");
                            }
                            sink.Active = ((XSigDigitalToken)token).Value;
                            break;
                        case XSigTokenType.Analog:
                            throw new XSigSerializationException("Unexpected data within XSig information.");
                        case XSigTokenType.Serial:
                            if (token.Index != 2)
                            {
                                throw new XSigSerializationException("Unexpected data within XSig information.");
                            }
                            sink.Message = ((XSigSerialToken)token).Value;
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }

                }

                return sink as T;
            }
        }

        /// <summary>
        /// Returns the file labels from index 1, skipping the placeholder. The out string receives
        /// the unique tags in first-seen order, each as a serial token plus digital join i+100.
        /// </summary>
        static string getNamesTags(List<sfxfile> sfxfiles, out string XsigTags)
        {
            var data = string.Empty;
            var tags = new List<string>();
            using (var stream = new MemoryStream())
            {
                using (var writer = new XSigTokenStreamWriter(stream, true))
                {
                    for (int i = 1; i < sfxfiles.Count; i++)
                    {
                        foreach (var tag in sfxfiles[i].Tags.Where(tag => !tags.Contains(tag)))
                        {
                            tags.Add(tag);
                        }
                        writer.WriteXSigData(new XSigToken[] { new XSigSerialToken(i, sfxfiles[i].Button) }); 
                    }
                }

                data = new string(stream.ToArray().Select(b => (char)b).ToArray());
            }

            using (var stream = new MemoryStream())
            {
                using (var writer = new XSigTokenStreamWriter(stream, true))
                {
                    for (int i = 1; i < tags.Count; i++)
                    {
                        writer.WriteXSigData(new XSigToken[]
                        {
                            new XSigSerialToken(i, tags[i]),
                            new XSigDigitalToken(i + 100, true) ,
                        }); 
                    }
                }

                byte[] bytes = stream.ToArray();
                XsigTags = new string(bytes.Select(b => (char)b).ToArray());
            }


            return data;
        }

        /// <summary>
        /// Encodes the labels from index 1, skipping the placeholder entry, with each token index
        /// equal to its list position.
        /// </summary>
        static string getNames(List<sfxfile> polfiles)
        {
            var data = string.Empty;
            using (var stream = new MemoryStream())
            {
                using (var writer = new XSigTokenStreamWriter(stream, true))
                {
                    for (int i = 1; i < polfiles.Count; i++)
                    {
                        writer.WriteXSigData(new XSigToken[] { new XSigSerialToken(i, polfiles[i].Button) }); 
                    }
                }
                data = new string(stream.ToArray().Select(b => (char) b).ToArray());
            }

            return data;
        }



    }
}
