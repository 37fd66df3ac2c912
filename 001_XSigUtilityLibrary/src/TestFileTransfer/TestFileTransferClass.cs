/*
 * Copies fixed image files from the user folder into the html folder and prints folder access
 * rules to the console, with every path built from the root of the application directory. Both
 * copy methods overwrite an existing target and print, rather than rethrow, any error;
 * getpermissions has no handler, so a failure there reaches the caller.
 */
using Crestron.SimplSharp;
using Crestron.SimplSharp.CrestronIO;
using System;

namespace TestFileTransfer
{
    public static class TestFileTransferClass
    {
        public static void DoFileTransfer()
        {
             try
            {
                string htmlRoot = "html";
                string root = Directory.GetDirectoryRoot(Directory.GetApplicationDirectory());
                // Source and target names differ: the copy drops the space, so Africa Forest.png
                // lands as AfricaForest.png under images\audiothemes.
                string sourceThemefilePath = System.IO.Path.Combine(root, "user", "AudioThemes", "Africa_Theme", "Africa Forest_SubTheme", "Africa Forest.png");
                CrestronConsole.PrintLine(sourceThemefilePath);
                string destThemefilePath = System.IO.Path.Combine(root, htmlRoot, "images", "audiothemes", "AfricaForest.png");
                CrestronConsole.PrintLine(destThemefilePath);


                // Copy throws, and the catch prints it, if the source is missing or the target
                // folder does not exist.
                System.IO.File.Copy(sourceThemefilePath, destThemefilePath, true);
            }
            catch (Exception e)
            {
                CrestronConsole.PrintLine("Error Copying Theme Image File : {0} ", e);
            }
        }

        public static void DoFileTransferSimple()
        {
            {
                try
                {
                    string htmlRoot = "html";
                    string root = Directory.GetDirectoryRoot(Directory.GetApplicationDirectory());
                    // Same steps as DoFileTransfer, but copies user\test.png to Test.png directly
                    // under the html folder.
                    string sourceThemefilePath = System.IO.Path.Combine(root, "user", "test.png");
                    CrestronConsole.PrintLine(sourceThemefilePath);
                    string destThemefilePath = System.IO.Path.Combine(root, htmlRoot, "Test.png");
                    CrestronConsole.PrintLine(destThemefilePath);


                    System.IO.File.Copy(sourceThemefilePath, destThemefilePath, true);
                }
                catch (Exception e)
                {
                    CrestronConsole.PrintLine("Error Copying Theme Image File : {0} ", e);
                }
            }
        }

        public static void getpermissions()
        {
            CrestronConsole.PrintLine("\naudiothemes");
            var root = Directory.GetDirectoryRoot(Directory.GetApplicationDirectory());
            // The arguments take both explicit and inherited rules and report identities as
            // account names, printed one per rule as name:rights.
            foreach (System.Security.AccessControl.FileSystemAccessRule rule in System.IO.Directory.GetAccessControl(System.IO.Path.Combine(root, "html", "images", "audiothemes")).GetAccessRules(true, true, typeof(System.Security.Principal.NTAccount)))
            {
                var user = rule.IdentityReference.Value;
                CrestronConsole.PrintLine(user + ":" + rule.FileSystemRights + "\n");
            }

            CrestronConsole.PrintLine("\naudiothemes_bak");
            foreach (System.Security.AccessControl.FileSystemAccessRule rule in System.IO.Directory.GetAccessControl(System.IO.Path.Combine(root, "html", "images", "audiothemes_bak")).GetAccessRules(true, true, typeof(System.Security.Principal.NTAccount)))
            {
                var user = rule.IdentityReference.Value;
                CrestronConsole.PrintLine(user + ":" + rule.FileSystemRights + "\n");
            }
        }
    }
}
