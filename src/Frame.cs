/*
 * Abstract base for media frames whose subclasses report their media coding. Each frame owns two
 * disposable handles and a buffer size that is counted in one memory-pressure tracker shared by
 * every frame. Dispose() takes the managed path, which removes the buffer size from the shared
 * tracker, releases the handles and suppresses finalization; Dispose(false) only removes the size.
 */
using System;

namespace TorreVio
{
    internal abstract partial class Frame : IFrame
    {
        /// @return MediaCoding
        public abstract MediaCoding Type
        {
            get;
        }
        
        private void DisposeManaged() {
            DisposeNative();
        }

        private void DisposeNative() {
            m_memoryPressure.Remove((long)m_bufferSize);
            m_bufferSize = 0;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The nested finally blocks release m_mutex and then m_pFrame even if an earlier
                // step throws.
                try {
                    // Do the managed dispose
                    DisposeManaged();
                } finally { try { m_mutex.Dispose(); } finally { m_pFrame.Dispose(); }
                }
            }
            else
            {
                // Do the unmanaged dispose
                DisposeNative();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected readonly Owl.NativeObjectHolder m_pFrame;
        protected readonly Owl.NativeMutexHolder m_mutex;

        protected ulong m_bufferSize;
        protected static MemoryPressure m_memoryPressure;

        private Byte[] m_defaultByteArray;

        static Frame()
        {
            TimeSpan maxTimeBetweenCollections = new TimeSpan(0, 0, 0, 10, 0);
            TimeSpan interAllocationThreshold = new TimeSpan(0, 0, 0, 0, 500);
            const long minReclaimInBytes = 1024L * 1024;
            const long maxReclaimInBytes = 1024L * 1024 * 256;
            // Built once per process and shared by all frames, with byte bounds of 1 MiB and 256 MiB.
            m_memoryPressure = new MemoryPressure(
                minReclaimInBytes, maxReclaimInBytes, interAllocationThreshold, maxTimeBetweenCollections);
        }
    }
}
