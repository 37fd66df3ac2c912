using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Runs a module in the SIMPL host as a child process, as a user would: the input lines go to
    /// its standard input, and its printed lines come back.
    /// </summary>
    public static class HostRun
    {
        public static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", ".."));

        public static string Build(string folder, string assembly)
        {
            return Path.Combine(Root, folder, "bin", "Debug", "net472", assembly);
        }

        public static List<string> Run(string folder, string assembly, string input, params string[] settings)
        {
            string host = Build(Path.Combine("stubs", "SimplHost"), "SimplHost.exe");
            var info = new ProcessStartInfo("mono", string.Join(" ", new[] { host, Build(folder, assembly) }.Concat(settings).Select(a => "\"" + a + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                WorkingDirectory = Root
            };
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (var process = Process.Start(info))
            {
                var output = process.StandardOutput.ReadToEndAsync();
                process.StandardInput.Write(input.Replace("\r", ""));
                process.StandardInput.Close();
                if (!process.WaitForExit(120000)) process.Kill();
                return output.Result.Split('\n').Select(l => l.TrimEnd('\r')).ToList();
            }
        }

        /// <summary>The values printed for one output, in order.</summary>
        public static List<string> Values(this List<string> lines, string name)
        {
            return lines.Where(l => l.StartsWith(name + " = ")).Select(l => l.Substring(name.Length + 3)).ToList();
        }
    }
}

namespace Tests
{
    /// <summary>
    /// A device stand-in from stubs/Devices running as a child process; its printed lines are
    /// collected as they come.
    /// </summary>
    public sealed class DeviceRun : IDisposable
    {
        private readonly Process _process;
        private readonly List<string> _lines = new List<string>();

        public DeviceRun(params string[] args)
        {
            var info = new ProcessStartInfo("mono", string.Join(" ", new[] { HostRun.Build(Path.Combine("stubs", "Devices"), "Devices.exe") }.Concat(args)))
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            _process = Process.Start(info);
            _process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (_lines) _lines.Add(e.Data); };
            _process.BeginOutputReadLine();
            WaitFor(l => l.Contains("listening"), 20000);
        }

        public List<string> Lines
        {
            get { lock (_lines) return _lines.ToList(); }
        }

        /// <summary>Waits until a printed line matches, and gives it, or null after the timeout.</summary>
        public string WaitFor(Func<string, bool> match, int timeoutMs = 10000)
        {
            var clock = Stopwatch.StartNew();
            while (clock.ElapsedMilliseconds < timeoutMs)
            {
                string line = Lines.FirstOrDefault(match);
                if (line != null) return line;
                System.Threading.Thread.Sleep(50);
            }
            return null;
        }

        public void Send(string line)
        {
            _process.StandardInput.WriteLine(line);
            _process.StandardInput.Flush();
        }

        public void Dispose()
        {
            if (!_process.HasExited) _process.Kill();
            _process.WaitForExit();
            _process.Dispose();
        }
    }
}
