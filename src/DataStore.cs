/*
 * Managed side of a data store that reads its class from native memory and republishes device and
 * text source notifications as .NET events. The GuiT_ methods raise DeviceListAdd, TextSourceAdd
 * and TextSourceRemove with the id string they receive. Each event keeps its own delegate field,
 * and adding or removing a handler locks the instance. The store also holds device and text source
 * maps keyed by string, a list of deleted text sources, a weak reference and a callback proxy.
 * Explicit disposal runs gco and then releases m_mapMutex, while Dispose(false) runs only gcp.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using System.Windows.Forms;

namespace TorreVio
{
    internal partial class DataStore : IDataStore, IDisposable
    {
        /// @return DataStoreClass
        public virtual unsafe DataStoreClass Class
        {
            get
            {
                // Takes the address of m_dataStoreClass inside the native object, passes it
                // through Module1.epu and then Module1.eol, and casts the result; m_pNativeImpl
                // must point to live native memory whenever this is read.
                return (DataStoreClass) Module1.eol(Module1.epu(&this.m_pNativeImpl->m_dataStoreClass));
            }
        }

        /// <summary>
        /// These three methods only forward the id and do no thread switching themselves, so
        /// handlers run on whatever thread calls them.
        /// </summary>
        private void RaiseDeviceListAddEventGuiT_(String deviceId)
        {
            this.raise_DeviceListAdd(deviceId);
        }

        private void RaiseTextSourceListAddEventGuiT_(String textSourceId)
        {
            this.raise_TextSourceAdd(textSourceId);
        }

        private void RaiseTextSourceListRemoveEventGuiT_(String textSourceId)
        {
            this.raise_TextSourceRemove(textSourceId);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                try {
                    // Do the managed dispose
                    this.gco();
                } finally { m_mapMutex.Dispose(); }
            }
            else
            {
                // Do the unmanaged dispose
                this.gcp();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            // After explicit disposal finalization is suppressed, so the gcp path is not run by
            // the finalizer as well.
            GC.SuppressFinalize(this);
        }

        private UuidHandler m_deviceListAdd;
        private UuidHandler m_textSourceAdd;
        private UuidHandler m_textSourceRemove;
        /// <summary>
        /// Held weakly, so the store does not keep its target alive.
        /// </summary>
        protected System.WeakReference m_pwAcc;
        protected DataStoreCbProxy m_pCbProxy;
        protected unsafe DataStoreNativeImpl* m_pNativeImpl;
        protected readonly Owl.NativeMutexHolder m_mapMutex;
        private Dictionary<String, Device> m_deviceMap;
        private Dictionary<String, TextSource> m_textSourceMap;
        private List<TextSource> m_deletedTextSources;

        public virtual event UuidHandler DeviceListAdd
        {
            // A synchronized accessor locks the instance, so concurrent subscribers cannot lose
            // each other's delegates; removing a handler that was never added leaves the list
            // unchanged.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this.m_deviceListAdd = (UuidHandler) Delegate.Combine(this.m_deviceListAdd, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this.m_deviceListAdd = (UuidHandler) Delegate.Remove(this.m_deviceListAdd, value); }
        }

        [SpecialName]
        protected virtual void raise_DeviceListAdd(String deviceId)
        {
            // Copying to a local means a concurrent unsubscribe cannot make the field null between
            // the check and the call.
            UuidHandler handler = this.m_deviceListAdd;
            if (handler != null)
            {
                handler(deviceId);
            }
        }

        public virtual event UuidHandler TextSourceAdd
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this.m_textSourceAdd = (UuidHandler) Delegate.Combine(this.m_textSourceAdd, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this.m_textSourceAdd = (UuidHandler) Delegate.Remove(this.m_textSourceAdd, value); }
        }

        [SpecialName]
        protected virtual void raise_TextSourceAdd(String textSourceId)
        {
            // Handlers run synchronously in subscription order, and an exception from one stops
            // the ones after it.
            UuidHandler handler = this.m_textSourceAdd;
            if (handler != null)
            {
                handler(textSourceId);
            }
        }

        public virtual event UuidHandler TextSourceRemove
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this.m_textSourceRemove = (UuidHandler) Delegate.Combine(this.m_textSourceRemove, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this.m_textSourceRemove = (UuidHandler) Delegate.Remove(this.m_textSourceRemove, value); }
        }

        [SpecialName]
        protected virtual void raise_TextSourceRemove(String textSourceId)
        {
            UuidHandler handler = this.m_textSourceRemove;
            if (handler != null)
            {
                handler(textSourceId);
            }
        }
    }
}
