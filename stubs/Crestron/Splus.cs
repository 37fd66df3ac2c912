// Stand-in for the SIMPL+ runtime (Crestron.Logos.SplusLibrary and Crestron.Logos.SplusObjects)
// that a processor hands a compiled S+ module. The SIMPL host in stubs/SimplHost drives the inputs
// and prints the outputs through the internal members.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using Crestron.Logos.SplusObjects;

[assembly: InternalsVisibleTo("SimplHost")]

namespace Crestron.Logos.SplusLibrary
{
    public static class Functions
    {
        public static bool TestForTrue(int value) { return value != 0; }

        public static int BoolToInt(bool value) { return value ? 1 : 0; }

        public static int GetSecondsNum() { return DateTime.Now.Second; }

        public static string ItoA(int value) { return value.ToString(); }

        /// <summary>Waits the given hundredths of a second.</summary>
        public static void Delay(int hundredths) { Thread.Sleep(hundredths * 10); }

        /// <summary>Drives the output high, and low again after the given hundredths of a second.</summary>
        public static void Pulse(int hundredths, DigitalOutput output)
        {
            output.Value = 1;
            new Timer(_ => output.Value = 0, null, hundredths * 10, Timeout.Infinite);
        }

        /// <summary>The 1-based element of the array input whose change raised the event.</summary>
        public static int GetLastModifiedArrayIndex(SignalEventArgs args)
        {
            // Only digital inputs carry an array position here, so a change on an analog array
            // gives 0; SIMPL+ gives the position for those arrays too.
            var input = args.Signal as DigitalInput;
            return input == null ? 0 : (int)(input.Index - input.ArrayBase + 1);
        }
    }
}

namespace Crestron.Logos.SplusObjects
{
    public enum CrestronStringEncoding
    {
        eEncodingASCII,
        eEncodingANSI,
        eEncodingUTF16
    }

    public class SplusExecutionContext
    {
        public int SourceCodeLine { get; set; }
    }

    public class SignalEventArgs : EventArgs
    {
        internal object Signal;
    }

    public delegate object InputChangeHandler(object eventInfo);

    public class InputChangeHandlerWrapper
    {
        internal readonly InputChangeHandler Handler;

        public InputChangeHandlerWrapper(InputChangeHandler handler, bool runOnce) { Handler = handler; }
    }

    public abstract class SplusObject
    {
        protected Dictionary<uint, DigitalInput> m_DigitalInputList = new Dictionary<uint, DigitalInput>();
        protected Dictionary<uint, AnalogInput> m_AnalogInputList = new Dictionary<uint, AnalogInput>();
        protected Dictionary<uint, StringInput> m_StringInputList = new Dictionary<uint, StringInput>();
        protected Dictionary<uint, DigitalOutput> m_DigitalOutputList = new Dictionary<uint, DigitalOutput>();
        protected Dictionary<uint, AnalogOutput> m_AnalogOutputList = new Dictionary<uint, AnalogOutput>();
        protected Dictionary<uint, StringOutput> m_StringOutputList = new Dictionary<uint, StringOutput>();

        public SplusStructureBase NVRAM { get; set; }

        /// <summary>Raised with the output and its new value, as text, on every output update.</summary>
        internal event Action<object, string> OutputChanged;

        protected SplusObject(string InstanceName, string ReferenceID, CrestronStringEncoding nEncodingType) { }

        public virtual void LogosSplusInitialize() { }

        public virtual void LogosSimplSharpInitialize() { }

        public virtual object FunctionMain(object __obj__) { return __obj__; }

        protected SplusExecutionContext SplusThreadStartCode(SignalEventArgs args) { return new SplusExecutionContext(); }

        protected SplusExecutionContext SplusFunctionMainStartCode() { return new SplusExecutionContext(); }

        protected SplusExecutionContext SplusSimplSharpDelegateThreadStartCode() { return new SplusExecutionContext(); }

        protected void ObjectCatchHandler(Exception e) { Console.WriteLine("Exception in module: {0}", e); }

        protected void ObjectFinallyHandler() { }

        protected void ObjectFinallyHandler(SignalEventArgs args) { }

        /// <summary>The host initializes the module before FunctionMain runs, so there is nothing to wait for.</summary>
        protected void WaitForInitializationComplete() { }

        protected void MakeString(StringOutput output, string format, params object[] args) { output.UpdateValue(string.Format(format, args)); }

        protected void Print(string format, params object[] args) { Console.WriteLine(args.Length == 0 ? format : string.Format(format, args)); }

        internal void ReportOutput(object output, string value)
        {
            var handler = OutputChanged;
            if (handler != null) handler(output, value);
        }

        /// <summary>Runs the handlers of one input change, in order, on a thread of their own.</summary>
        internal Thread RunHandlers(List<InputChangeHandlerWrapper> handlers, object signal)
        {
            var thread = new Thread(() =>
            {
                foreach (var wrapper in handlers.ToArray())
                    wrapper.Handler(new SignalEventArgs { Signal = signal });
            }) { IsBackground = true };
            thread.Start();
            return thread;
        }
    }

    public class DigitalInput
    {
        internal readonly uint Index;
        internal readonly uint ArrayBase;
        private readonly SplusObject _owner;

        public DigitalInput(uint index, SplusObject owner) : this(index, index, owner) { }

        public DigitalInput(uint index, uint arrayBase, SplusObject owner)
        {
            Index = index;
            ArrayBase = arrayBase;
            _owner = owner;
            OnDigitalPush = new List<InputChangeHandlerWrapper>();
            OnDigitalRelease = new List<InputChangeHandlerWrapper>();
        }

        public ushort Value { get; private set; }

        public List<InputChangeHandlerWrapper> OnDigitalPush { get; private set; }

        public List<InputChangeHandlerWrapper> OnDigitalRelease { get; private set; }

        /// <summary>
        /// Runs the push or release handlers on every call, even when the value does not change; a
        /// SIMPL+ PUSH or RELEASE event fires only when the input actually goes high or low.
        /// </summary>
        internal Thread Change(bool high)
        {
            Value = (ushort)(high ? 1 : 0);
            return _owner.RunHandlers(high ? OnDigitalPush : OnDigitalRelease, this);
        }
    }

    public class AnalogInput
    {
        private readonly SplusObject _owner;

        public AnalogInput(uint index, SplusObject owner)
        {
            _owner = owner;
            OnAnalogChange = new List<InputChangeHandlerWrapper>();
        }

        public ushort UshortValue { get; private set; }

        public int IntValue { get { return UshortValue; } }

        public List<InputChangeHandlerWrapper> OnAnalogChange { get; private set; }

        internal Thread Change(ushort value)
        {
            UshortValue = value;
            return _owner.RunHandlers(OnAnalogChange, this);
        }
    }

    public class StringInput
    {
        private readonly int _maxLength;

        public StringInput(uint index, int maxLength, SplusObject owner) { _maxLength = maxLength; }

        public string Value { get; private set; }

        /// <summary>
        /// Only stores the value, truncated to the maximum length; no handlers run on a string
        /// change in this stub, while SIMPL+ runs a module's CHANGE event for a string input.
        /// </summary>
        internal void Change(string value) { Value = value.Length > _maxLength ? value.Substring(0, _maxLength) : value; }
    }

    /// <summary>A digital or analog output; each write of Value is an update.</summary>
    public abstract class ValueOutput
    {
        private readonly SplusObject _owner;
        private ushort _value;

        protected ValueOutput(SplusObject owner) { _owner = owner; }

        public ushort Value
        {
            get { return _value; }
            set { _value = value; _owner.ReportOutput(this, value.ToString()); }
        }
    }

    public class DigitalOutput : ValueOutput
    {
        public DigitalOutput(uint index, SplusObject owner) : base(owner) { }
    }

    public class AnalogOutput : ValueOutput
    {
        public AnalogOutput(uint index, SplusObject owner) : base(owner) { }
    }

    public class StringOutput
    {
        private readonly SplusObject _owner;

        public StringOutput(uint index, SplusObject owner) { _owner = owner; }

        public void UpdateValue(string value)
        {
            _owner.ReportOutput(this, value ?? "");
        }
    }

    /// <summary>An S+ array of inputs or outputs, indexed from 1.</summary>
    public class InOutArray<T> where T : class
    {
        private readonly T[] _items;

        public InOutArray(uint size, SplusObject owner) { _items = new T[size + 1]; }

        public T this[uint index]
        {
            get { return _items[index]; }
            set { _items[index] = value; }
        }

        internal int Count { get { return _items.Length - 1; } }
    }

    public class CrestronString
    {
        private readonly int _capacity;
        private string _value = "";

        public CrestronString(CrestronStringEncoding encoding, int capacity, SplusObject owner) { _capacity = capacity; }

        /// <summary>Keeps at most the string's capacity.</summary>
        public void UpdateValue(string value)
        {
            value = value ?? "";
            _value = value.Length > _capacity ? value.Substring(0, _capacity) : value;
        }

        public override string ToString() { return _value; }
    }

    public class SplusStructureBase
    {
        public SplusStructureBase(SplusObject __caller__) : this(__caller__, false) { }

        public SplusStructureBase(SplusObject __caller__, bool bIsStructureVolatile) { Owner = __caller__; }

        public SplusObject Owner { get; private set; }

        public void PopulateCustomAttributeList(bool bIsStructureVolatile) { }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Field)]
    public class SplusStructAttribute : Attribute
    {
        public SplusStructAttribute(int index, bool isStructure, bool isVolatile) { }
    }
}

// Namespaces that RunLogState only imports: one type each so the imports resolve.
namespace Crestron.Logos.SplusObjects.DigitalInputInterlock { internal class NamespaceMarker { } }
namespace Crestron.Logos.SplusObjects.DigitalOutputInterlock { internal class NamespaceMarker { } }
namespace Crestron.Logos.SplusObjects.AnalogInputInterlock { internal class NamespaceMarker { } }
namespace Crestron.Logos.SplusObjects.AnalogOutputInterlock { internal class NamespaceMarker { } }
namespace Crestron.Logos.SplusObjects.StringInputInterlock { internal class NamespaceMarker { } }
namespace Crestron.Logos.SplusObjects.StringOutputInterlock { internal class NamespaceMarker { } }
namespace Crestron.Logos.SplusObjects.BufferInputInterlock { internal class NamespaceMarker { } }
namespace Crestron.Logos.SplusObjects.UshortInputInterlock { internal class NamespaceMarker { } }
namespace Crestron.Logos.SplusObjects.BinaryInputInterlock { internal class NamespaceMarker { } }
namespace Crestron.Logos.SplusObjects.BinaryOutputInterlock { internal class NamespaceMarker { } }
namespace Crestron.Logos.SplusObjects.AnalogSerialInputInterlock { internal class NamespaceMarker { } }
namespace Crestron.Logos.SplusObjects.AnalogSerialOutputInterlock { internal class NamespaceMarker { } }
namespace Crestron.Logos.SplusObjects.SignedAnalogInputInterlock { internal class NamespaceMarker { } }
namespace Crestron.Logos.SplusObjects.SignedAnalogOutputInterlock { internal class NamespaceMarker { } }
namespace Crestron.Logos.SplusObjects.SignedAnalogSerialInputInterlock { internal class NamespaceMarker { } }
namespace Crestron.Logos.SplusObjects.SignedAnalogSerialOutputInterlock { internal class NamespaceMarker { } }
