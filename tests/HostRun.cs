using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using XSigUtilityLibrary.Intersystem.Tokens;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts the programs in stubs/ as child processes, as a user would: a module in the SIMPL
    /// host, or a device stand-in.
    /// </summary>
    public static class HostRun
    {
        public static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", ".."));

        public static string Build(string folder, string assembly)
        {
            return Path.Combine(Root, folder, "bin", "Debug", "net472", assembly);
        }

        public static ChildProcess Start(string folder, string assembly, params string[] settings)
        {
            return new ChildProcess(new[] { Build(Path.Combine("stubs", "SimplHost"), "SimplHost.exe"), Build(folder, assembly) }.Concat(settings));
        }

        /// <summary>Runs a module on the whole input and gives every line it printed.</summary>
        public static List<string> Run(string folder, string assembly, string input, params string[] settings)
        {
            using (var host = Start(folder, assembly, settings))
            {
                host.Send(input);
                return host.Finish();
            }
        }

        /// <summary>Starts a device stand-in and waits until it listens.</summary>
        public static ChildProcess Device(params string[] args)
        {
            var device = new ChildProcess(new[] { Build(Path.Combine("stubs", "Devices"), "Devices.exe") }.Concat(args));
            device.WaitFor(l => l.Contains("listening"), 20000);
            return device;
        }

        /// <summary>Tokens as the host prints them.</summary>
        public static string Xsig(params XSigToken[] tokens)
        {
            var text = new StringBuilder();
            foreach (byte b in tokens.SelectMany(t => t.GetBytes()))
                text.Append(b < 0x20 || b > 0x7E ? string.Format("\\x{0:X2}", b) : ((char)b).ToString());
            return text.ToString();
        }

        public static string Names(params string[] names)
        {
            return Xsig(names.Select((n, i) => (XSigToken)new XSigSerialToken(i + 1, n)).ToArray());
        }

        /// <summary>The values printed for one output, in order.</summary>
        public static List<string> Values(this List<string> lines, string name)
        {
            return lines.Where(l => l.StartsWith(name + " = ")).Select(l => l.Substring(name.Length + 3)).ToList();
        }
    }

    /// <summary>A program run under Mono whose printed lines are collected as they come.</summary>
    public sealed class ChildProcess : IDisposable
    {
        private readonly Process _process;
        private readonly List<string> _lines = new List<string>();

        public ChildProcess(IEnumerable<string> args)
        {
            var info = new ProcessStartInfo("mono", string.Join(" ", args.Select(a => "\"" + a + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                WorkingDirectory = HostRun.Root
            };
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            _process = Process.Start(info);
            _process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (_lines) _lines.Add(e.Data); };
            _process.BeginOutputReadLine();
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

        public void Send(string text)
        {
            _process.StandardInput.Write(text.EndsWith("\n") ? text : text + "\n");
            _process.StandardInput.Flush();
        }

        /// <summary>Ends the input, waits for the program to end and gives every line it printed.</summary>
        public List<string> Finish()
        {
            _process.StandardInput.Close();
            if (!_process.WaitForExit(120000)) _process.Kill();
            _process.WaitForExit();
            return Lines;
        }

        public void Dispose()
        {
            if (!_process.HasExited) _process.Kill();
            _process.WaitForExit();
            _process.Dispose();
        }
    }
}
