/*
 * Device republishes native notifications as .NET events. HandleInfoChangedEvent queues
 * RaiseInfoChangedEventGuiT_ through Invoker.BeginInvoke, and that call then fires InfoChanged.
 * Each raise_ method copies the event delegate before testing it. Disposal has two paths:
 * Dispose(true) runs InvokeDispose and then disposes m_mapMutex, while Dispose(false) only calls
 * ReleaseNativeImpl.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace TorreVio
{
    internal unsafe partial class Device : IDevice, IDisposable
    {
        public virtual event VoidHandler InfoChanged;
        protected virtual void raise_InfoChanged()
        {
            // Reading the delegate into a local means a handler removed on another thread between
            // the null check and the call cannot cause a NullReferenceException.
            VoidHandler handler = InfoChanged;
            if (handler != null) handler();
        }

        public virtual event UuidHandler EntityListAdd;
        protected virtual void raise_EntityListAdd(string entityId)
        {
            UuidHandler handler = EntityListAdd;
            if (handler != null) handler(entityId);
        }

        private DeviceCbProxy m_pCbProxy = null;
        private DeviceNativeImpl* m_pNativeImpl = null;
        private DataStore m_pDataStore = null;
        private Dictionary<string, Entity> m_entityMap = null;
		private readonly Owl.NativeMutexHolder m_mapMutex = new Owl.NativeMutexHolder();

		public DataStore GetParent()
		{
			return m_pDataStore;
		}

		public void HandleInfoChangedEvent()
        {
            // BeginInvoke only queues the call, so this method returns before any InfoChanged
            // subscriber runs.
            Invoker.BeginInvoke((MethodInvoker)RaiseInfoChangedEventGuiT_);
        }

        private void RaiseInfoChangedEventGuiT_()
        {
            raise_InfoChanged();
        }

        private void RaiseEntityListAddEventGuiT_(string addedEntityId)
        {
            raise_EntityListAdd(addedEntityId);
        }


        // Protected implementation of Dispose pattern. 
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // The finally block disposes m_mapMutex even when InvokeDispose throws, so the mutex
            // is never skipped on a failed cleanup.
            if (disposing)
                try
                {
                    InvokeDispose();
                }
                finally
                {
                    m_mapMutex.Dispose();
                }
            else
                ReleaseNativeImpl();
        }

        public void Dispose()
        {
            // Do not change this code.  Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
