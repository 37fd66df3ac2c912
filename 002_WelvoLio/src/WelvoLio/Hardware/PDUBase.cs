/*
 * Holds the outlets of a switched power unit. The constructor fills Outlets with entries keyed 1
 * to n, each off with zero voltage and current; subclasses update those entries and then call
 * OnStateChanged to raise StateChangedEvent.
 */
using System.Collections.Generic;

namespace WelvoLio.Hardware
{
    /// <summary>
    /// Base Class for All IP PDUs - Handles Switched Power Only ATM
    /// </summary>
    /// 
    public abstract class PDUBase:IPDeviceBase
    {

        

        /// <summary>
        /// With 4 outlets the keys are 1 to 4, named "Outlet 1" to "Outlet 4"; a count of zero or
        /// less leaves the dictionary empty.
        /// </summary>
        protected PDUBase(int numberofOutlets)
        {
            Outlets = new Dictionary<int, PduOutlet>();
            for (int i = 1; i <= numberofOutlets; i++)
            {
                Outlets.Add(i, new PduOutlet
                {
                    Id = i,
                    Name = $"Outlet {i}",
                    Current = 0,
                    Voltage = 0,
                    State = false
                });
            }
        }

        public int _maxnumberofOutlets { get; set; }
        private int NumberofOutlets { get; set; }


        public Dictionary<int, bool> States { get; set; }
        public Dictionary<int, PduOutlet> Outlets;

        /// <summary>
        /// AtenPdu treats 0 as "all outlets" for status reads, and stores voltage and current only
        /// under a nonzero selection.
        /// </summary>
        public int _outletSelected;
        public override void setAuthenticationBasic(string user, string pass)
        {
            throw new System.NotSupportedException();
        }

        public override void UpdateIp(string ipaddress)
        {
            throw new System.NotSupportedException();
        }

        public override void getStatus()
        {
            throw new System.NotSupportedException();
        }


        public event System.EventHandler StateChangedEvent;
        public void ProcessResponse()
        {
            StateChangedEvent?.Invoke(this, new System.EventArgs());
        }




        /// <summary>
        /// Sends empty event args, so listeners read the new values from Outlets.
        /// </summary>
        public void OnStateChanged()
        {
            StateChangedEvent?.Invoke(this, new System.EventArgs());
        }

        public abstract void Reboot();
        public abstract void Close();
        public abstract void Open();

        public abstract void OpenOutlet(int i);

        public abstract void CloseOutlet(int i);
        public abstract void RebootOutlet(int i);
        public abstract void connect();
    }



    public class PduOutlet
    {
        public string Name { get; set; }
        public int Id { get; set; }
        public bool State { get; set; }
        public double Voltage { get; set; }
        public double Current { get; set; }
    }
}
