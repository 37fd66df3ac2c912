// Stand-in for the Crestron SDK's Crestron.SimplSharp.CrestronIO namespace, on System.IO. The
// processor's file system ignores case, so File.Exists and FileStream look paths up that way.
using System.IO;
using System.Linq;

namespace Crestron.SimplSharp.CrestronIO
{
    public enum FileMode
    {
        Open = System.IO.FileMode.Open
    }

    public enum FileAccess
    {
        Read = System.IO.FileAccess.Read
    }

    public static class Directory
    {
        public static string GetApplicationDirectory()
        {
            return System.AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
        }

        public static string GetDirectoryRoot(string path) { return System.IO.Directory.GetDirectoryRoot(path); }
    }

    public static class File
    {
        public static bool Exists(string path) { return System.IO.File.Exists(MatchCase(path)); }

        /// <summary>
        /// Gives the path as it stands on disk, matching each part without regard to case; a part
        /// that matches nothing is kept as it was written.
        /// </summary>
        internal static string MatchCase(string path)
        {
            string full = Path.GetFullPath(path);
            string result = Path.GetPathRoot(full);
            foreach (string part in full.Substring(result.Length).Split(Path.DirectorySeparatorChar).Where(p => p.Length > 0))
            {
                string exact = Path.Combine(result, part);
                string found = System.IO.Directory.Exists(result) && !System.IO.File.Exists(exact) && !System.IO.Directory.Exists(exact)
                    ? System.IO.Directory.GetFileSystemEntries(result).FirstOrDefault(e => string.Equals(Path.GetFileName(e), part, System.StringComparison.OrdinalIgnoreCase))
                    : null;
                result = found ?? exact;
            }
            return result;
        }
    }

    public class FileStream : System.IO.FileStream
    {
        public FileStream(string path, FileMode mode, FileAccess access)
            : base(File.MatchCase(path), (System.IO.FileMode)mode, (System.IO.FileAccess)access)
        {
        }
    }

    public class MemoryStream : System.IO.MemoryStream
    {
    }
}
