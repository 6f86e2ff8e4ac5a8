namespace TorreVio
{
    /// <summary>
    /// Class representing File Archives in the SDK domain.
    /// File Archives are enumerated from the GalrarelControlCenter instance.
    /// </summary>
    partial class FileArchive : DataStore, IFileArchive
    {
        ~FileArchive()
        {
            Dispose(false);
        }

        #region IFileArchive Members

        /// <summary>
        /// File Archive info has been changed (connection state, name) by ACC.  
        /// This event is handled on the SDK's GUI thread
        /// </summary>
        [System.Reflection.Obfuscation]
        virtual public event VoidHandler InfoChanged;

        #endregion

        #region IFileArchive Properties
        #endregion

        #region IFileArchive Methods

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

        private void ReleaseManaged_()
        {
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
    }
}
