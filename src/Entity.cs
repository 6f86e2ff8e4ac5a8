/*
 * Entity is the abstract base for device entities. Subclasses supply Type and SetupPrivateImpl_,
 * which receives a native entity pointer, while the base keeps the owning Device and raises
 * InfoChanged. HandleInfoChangedEvent queues the raise through Invoker.BeginInvoke, so subscribers
 * run later rather than inside the notifying call. Both Dispose paths end in ReleaseNativeImpl,
 * and the managed path reaches it through InvokeDispose.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;


namespace TorreVio
{
    internal unsafe abstract partial class Entity : IEntity, IDisposable
    {
        public virtual event VoidHandler InfoChanged;
        protected virtual void raise_InfoChanged()
        {
            VoidHandler handler = InfoChanged;
            if (handler != null) handler();
        }

        private void InvokeDispose()
        {
            ReleaseNativeImpl();
        }

        protected EntityCbProxy m_pCbProxy = null;
        protected EntityNativeImpl* m_pNativeImpl = null;
        protected Device m_pDevice = null;

        public abstract EntityType Type { get; }

        public virtual IDevice ParentDevice
        {
            get
            {
                // Returns the stored Device, which stays null until something assigns m_pDevice.
                return m_pDevice; 
            }
        }

        public void HandleInfoChangedEvent()
        {
            Invoker.BeginInvoke((MethodInvoker)RaiseInfoChangedEventGuiT_);
        }

        protected abstract void SetupPrivateImpl_(Galrarel.eo* pEntity);

        private void RaiseInfoChangedEventGuiT_()
        {
            raise_InfoChanged();
        }


        // Protected implementation of Dispose pattern. 
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
                InvokeDispose();
            else
                ReleaseNativeImpl();
        }

        public void Dispose()
        {
            // Do not change this code.  Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            // SuppressFinalize stops the runtime from running a finalizer for an object already
            // released through Dispose.
            GC.SuppressFinalize(this);
        }
    }
}
