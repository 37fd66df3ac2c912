// Stand-in for the SIMPL program that a processor runs around an S+ module. It loads one module,
// initializes it and runs its FunctionMain, then takes the module's inputs from standard input as
// lines (push NAME, release NAME, analog NAME VALUE, serial NAME TEXT, wait MS) and prints each
// output update as "NAME = value". NAME is the module's field name, with [n] for an array element.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Crestron.Logos.SplusObjects;

namespace SimplHost
{
    public static class Program
    {
        private static readonly object ConsoleLock = new object();

        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: mono SimplHost.exe <module assembly> [Namespace.Type.Field=value ...]");
                return 2;
            }
            string modulePath = Path.GetFullPath(args[0]);
            string moduleDir = Path.GetDirectoryName(modulePath);
            AppDomain.CurrentDomain.AssemblyResolve += (s, e) =>
            {
                string candidate = Path.Combine(moduleDir, new AssemblyName(e.Name).Name + ".dll");
                return File.Exists(candidate) ? Assembly.LoadFrom(candidate) : null;
            };
            Assembly module = Assembly.LoadFrom(modulePath);
            foreach (string setting in args.Skip(1))
                SetStaticField(module, setting);

            Type moduleType = module.GetTypes().First(t => typeof(SplusObject).IsAssignableFrom(t) && !t.IsAbstract);
            // Every module gets the fixed instance name S-1 and reference id 1, where a SIMPL
            // program gives each of its module instances its own.
            var instance = (SplusObject)Activator.CreateInstance(moduleType, "S-1", "1", CrestronStringEncoding.eEncodingASCII);
            instance.LogosSplusInitialize();

            var inputs = new Dictionary<string, object>();
            var outputs = new Dictionary<object, string>();
            foreach (FieldInfo field in moduleType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                MapSignal(field.Name, field.GetValue(instance), inputs, outputs);
            instance.OutputChanged += (output, value) =>
            {
                string name;
                if (outputs.TryGetValue(output, out name))
                    lock (ConsoleLock) Console.WriteLine("{0} = {1}", name, Escape(value));
            };

            instance.LogosSimplSharpInitialize();
            instance.FunctionMain(null);

            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                try { Execute(line.Trim(), inputs); }
                catch (Exception e) { Console.Error.WriteLine("host: {0}: {1}", line, e.Message); }
            }
            // The end of standard input ends the process, with any handler threads still running,
            // whereas a program on a processor keeps running.
            Environment.Exit(0);
            return 0;
        }

        private static void SetStaticField(Assembly module, string setting)
        {
            int equals = setting.IndexOf('=');
            string path = setting.Substring(0, equals);
            string typeName = path.Substring(0, path.LastIndexOf('.'));
            string fieldName = path.Substring(typeName.Length + 1);
            Type type = new[] { module }.Concat(module.GetReferencedAssemblies().Select(Assembly.Load))
                .Select(a => a.GetType(typeName)).First(t => t != null);
            FieldInfo field = type.GetField(fieldName, BindingFlags.Static | BindingFlags.Public);
            field.SetValue(null, Convert.ChangeType(setting.Substring(equals + 1), field.FieldType));
        }

        private static void MapSignal(string name, object value, Dictionary<string, object> inputs, Dictionary<object, string> outputs)
        {
            if (value == null) return;
            Type type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(InOutArray<>))
            {
                var indexer = type.GetProperty("Item");
                int count = (int)type.GetProperty("Count", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(value);
                for (uint i = 1; i <= count; i++)
                    MapSignal(string.Format("{0}[{1}]", name, i), indexer.GetValue(value, new object[] { i }), inputs, outputs);
            }
            else if (value is DigitalInput || value is AnalogInput || value is StringInput)
                inputs[name] = value;
            else if (value is ValueOutput || value is StringOutput)
                outputs[value] = name;
        }

        private static void Execute(string line, Dictionary<string, object> inputs)
        {
            if (line.Length == 0) return;
            string[] parts = line.Split(new[] { ' ' }, 3);
            string command = parts[0];
            if (command == "wait")
            {
                Thread.Sleep(int.Parse(parts[1]));
                return;
            }
            object input;
            if (parts.Length < 2 || !inputs.TryGetValue(parts[1], out input))
                throw new ArgumentException("no such input");
            Thread handlers = null;
            switch (command)
            {
                case "push": handlers = ((DigitalInput)input).Change(true); break;
                case "release": handlers = ((DigitalInput)input).Change(false); break;
                case "analog": handlers = ((AnalogInput)input).Change(ushort.Parse(parts[2])); break;
                case "serial": ((StringInput)input).Change(parts.Length > 2 ? parts[2] : ""); break;
                default: throw new ArgumentException("unknown command");
            }
            // Handlers run on their own thread; waiting a moment for them keeps the outputs in the
            // order of the inputs, while a handler that loops goes on beside the next input.
            if (handlers != null) handlers.Join(1000);
        }

        /// <summary>Serial text with its non-printable characters as \xHH.</summary>
        private static string Escape(string value)
        {
            var text = new StringBuilder();
            foreach (char c in value)
            {
                if (c < 0x20 || c > 0x7E) text.AppendFormat("\\x{0:X2}", (int)c);
                else text.Append(c);
            }
            return text.ToString();
        }
    }
}
