using System.Collections.Generic;

namespace TorreVio
{
    /// <summary>
    /// Delegates for NVR events
    /// </summary>
    public delegate void BoolHandler(bool value0);

    /// <summary>
    /// Class representing Network Video Recorders (NVRs) in the SDK domain.
    /// NVRs are enumerated from the GalrarelControlCenter instance.
    /// </summary>
    partial class Nvr : DataStore, INvr
    {
        ~Nvr()
        {
            Dispose(false);
        }

        #region INvr Members

        /// <summary>
        /// NVR info has been changed (connection state, name) by ACC.  
        /// This event is handled on the SDK's GUI thread
        /// </summary>
        [System.Reflection.Obfuscation]
        virtual public event VoidHandler InfoChanged;

        /// <summary>
        /// NVR ready has been changed by ACC. This event is handled on the SDK's GUI thread
        /// </summary>
        [System.Reflection.Obfuscation]
        virtual public event BoolHandler NvrReady;

        /// <summary>
        /// Alarm was added through ACC. This event is handled on the SDK's GUI thread
        /// </summary>
        [System.Reflection.Obfuscation]
        virtual public event UuidHandler AlarmAdd;

        /// <summary>
        /// Alarm was removed through ACC. This event is handled on the SDK's GUI thread
        /// </summary>
        [System.Reflection.Obfuscation]
        virtual public event UuidHandler AlarmRemove;
        #endregion

        #region INvr Properties
        [System.Reflection.Obfuscation]
        virtual public bool IsShuttingDown
        {
            get
            {
                return false;
            }
        }

        virtual public ILicenseAbilities License
        {
            get
            {
                return m_pLicenseAbilities;
            }
        }

        #endregion

        #region INvr Methods

        #endregion

        #region Internal cross-boundary interfaces for callbacks
        /// <summary>
        /// Event handler registered with native callback
        /// Info changed event registered with native callback. 
        /// Forwards the event to Voltron SDK consumers
        /// </summary>
        public void HandleInfoChangedEvent()
        {
            Invoker.BeginInvoke(new System.Windows.Forms.MethodInvoker(RaiseInfoChangedEventGuiT_));
        }
        /// <summary>
        /// Event handler registered with native callback
        /// NVR Ready event registered with native callback. 
        /// Forwards the event to Voltron SDK consumers
        /// </summary>
        /// <param name="bReady">Whether the NVR is ready</param>
        public void HandleNvrReadyEvent(bool bReady)
        {
            Invoker.BeginInvoke(new BoolHandler(RaiseNvrReadyEventGuiT_), bReady);
        }

        /// <summary>
        /// Handles SDK-local state, and calls the Voltron SDK event
        /// </summary>
        private void RaiseInfoChangedEventGuiT_()
        {
            VoidHandler handler = this.InfoChanged;
            if (handler != null)
            {
                handler();
            }
        }
        private void RaiseNvrReadyEventGuiT_(bool bReady)
        {
            BoolHandler handler = this.NvrReady;
            if (handler != null)
            {
                handler(bReady);
            }
        }
        /// <summary>
        /// Handles SDK-local state, and calls the Alarm added SDK event
        /// </summary>
        /// <param name="addedAlarmId">UUID of new alarm</param>
        private void RaiseAlarmListAddEventGuiT_(string addedAlarmId)
        {
            UuidHandler handler = this.AlarmAdd;
            if (handler != null)
            {
                handler(addedAlarmId);
            }
        }

        /// <summary>
        /// Handles SDK-local state, and calls the Alarm removed SDK event
        /// </summary>
        /// <param name="removedAlarmId">UUID of removed alarm</param>
        private void RaiseAlarmListRemoveEventGuiT_(string removedAlarmId)
        {
            UuidHandler handler = this.AlarmRemove;
            if (handler != null)
            {
                handler(removedAlarmId);
            }
        }

        private void ReleaseUnmanaged_()
        {
        }

        /// <summary>
        /// Internal Dispose call
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    ReleaseManaged_();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                try
                {
                    ReleaseUnmanaged_();
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }
        #endregion

        #region Private Data
        // Map of alarms referenced by this NVR instance
        Dictionary<string, Alarm> m_alarmMap;
        LicenseAbilities m_pLicenseAbilities = null;
        #endregion
    }
}
