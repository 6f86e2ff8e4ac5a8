/*
 * Lets an application subscribe to notices that a recorder or a file archive was added, and reads
 * or sets the decompression quality through the native implementation's imaging settings. Notices
 * reach subscribers through the GuiT_ helpers, which forward to the raise_ methods. Disposal runs
 * the explicit-dispose hook and then releases the map mutex.
 */
namespace TorreVio
{
    using Galrarel;
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;

    internal partial class GalrarelControlCenter : IGalrarelControlCenter
    {
        /// <summary>
        /// Holds the combined delegate chain for NvrListAdd and is null when nobody has subscribed.
        /// </summary>
        private UuidHandler m_nvrListAdd;
        private Uuid2Handler m_fileArchiveListAdd;

        private GalrarelControlCenterCbProxy m_pCbProxy;
        private unsafe GalrarelControlCenterNativeImpl* m_pNativeImpl;
        private bool m_bReleased;
        private Dictionary<string, Nvr> m_nvrMap;
        private Dictionary<string, FileArchive> m_fileArchiveMap;
        private readonly Owl.NativeMutexHolder m_mapMutex;

        public virtual event UuidHandler NvrListAdd
        {
            // Synchronized locks on this instance, so concurrent subscribe and unsubscribe calls
            // can't lose a handler from the chain.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.m_nvrListAdd = (UuidHandler)Delegate.Combine(this.m_nvrListAdd, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.m_nvrListAdd = (UuidHandler)Delegate.Remove(this.m_nvrListAdd, value);
            }
        }

        [SpecialName]
        protected virtual void raise_NvrListAdd(string nvrUuid)
        {
            // Copying the field first means a remove on another thread between the null check and
            // the call can't leave a null delegate to invoke.
            UuidHandler handler = this.m_nvrListAdd;
            if (handler != null)
            {
                handler(nvrUuid);
            }
        }

        public virtual event Uuid2Handler FileArchiveListAdd
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.m_fileArchiveListAdd = (Uuid2Handler)Delegate.Combine(this.m_fileArchiveListAdd, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.m_fileArchiveListAdd = (Uuid2Handler)Delegate.Remove(this.m_fileArchiveListAdd, value);
            }
        }

        [SpecialName]
        protected virtual void raise_FileArchiveListAdd(string dataStoreUuid, string nvrUuid)
        {
            // Uses the same copy-then-check as raise_NvrListAdd.
            Uuid2Handler handler = this.m_fileArchiveListAdd;
            if (handler != null)
            {
                handler(dataStoreUuid, nvrUuid);
            }
        }

        public virtual unsafe ImageQuality DecompressionBias
        {
            // The getter and setter build the same imaging-settings address from m_pNativeImpl and
            // cast directly between ImageQuality and ImageQuality_t, so values map by their
            // numbers.
            get =>
                ((ImageQuality) NativeMethods.GetDecompressionBias(NativeMethods.GetImagingSettings(&this.m_pNativeImpl->m_acc)));
            set
            {
                NativeMethods.SetDecompressionBias(NativeMethods.GetImagingSettings(&this.m_pNativeImpl->m_acc), (ImageQuality_t) value);
            }
        }

        private void RaiseNvrListAddEventGuiT_(string nvrUuid)
        {
            this.raise_NvrListAdd(nvrUuid);
        }

        private void RaiseFileArchiveListAddEventGuiT_(string dataStoreUuid, string nvrUuid)
        {
            this.raise_FileArchiveListAdd(dataStoreUuid, nvrUuid);
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool bDisposing)
        {
            // This is true for an explicit Dispose call and false from finalization, where only
            // OnFinalize runs and the mutex is left alone.
            if (bDisposing)
            {
                // The finally block disposes m_mapMutex even when OnDispose throws.
                try
                {
                    this.OnDispose();
                }
                finally
                {
                    this.m_mapMutex.Dispose();
                }
            }
            else
            {
                this.OnFinalize();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            // Suppresses the finalizer so the cleanup doesn't run a second time.
            GC.SuppressFinalize(this);
        }
    }
}
