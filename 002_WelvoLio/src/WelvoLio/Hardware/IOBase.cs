using System;

namespace WelvoLio.Hardware
{
    /// <summary>
    /// Establishes the IO Dry Contact And Sensor IO Commonality
    /// </summary>
    public abstract class IOBase : IPDeviceBase
    {

        private bool _sensorStatus;
        /// <summary>
        /// Stores the state of the IO might be improved by naming better
        /// </summary>

        public bool sensorStatus
        {
            get { return _sensorStatus; }
            // The event is raised only on a change. The field starts false, so a first reading of
            // false raises nothing.
            protected set
            {
                if (_sensorStatus == value) return;
                _sensorStatus = value;
                SensorEvent?.Invoke(this, new BoolEventArgs(_sensorStatus));
            }
        }

        /// <summary>
        /// Event Action to Send to Simpl based off of the state of the device
        /// </summary>
        public event EventHandler<BoolEventArgs> SensorEvent;


        /// <summary>
        /// Sets LogEnabled directly, apart from the abstract SetLogging that subclasses implement.
        /// </summary>
        public void setLogging(bool enable)
        {
            LogEnabled = enable;
        }
    }

    public class BoolEventArgs : EventArgs

    {


        public bool sensorstatus { get; private set; }

        public BoolEventArgs(bool state)
        {
            sensorstatus = state;
        }
    }

    /// <summary>
    /// The same name is also used by a class nested in AsynchronousClient, which carries the same
    /// single state value.
    /// </summary>
    public class ConnectionEventArgs : EventArgs

    {


        public bool connectionstate { get; private set; }

        public ConnectionEventArgs(bool state)
        {
            connectionstate = state;
        }
    }
}
