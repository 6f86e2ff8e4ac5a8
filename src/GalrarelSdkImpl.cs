/*
 * Shuts the SDK down and hosts a Windows Forms message loop on its own thread. Shutdown first
 * pumps pending messages. While m_accInstanceCount is nonzero it runs up to four rounds of
 * collect, wait for finalizers and collect again, each followed by a 250 ms pause, so finalizers
 * get a chance to close native objects. It then calls Module1.enq, and only a non-negative result
 * clears the invoker object. SdkThread_ runs the message loop, and Application.ExitThread in
 * ShutdownApplication_ ends the loop of whichever thread calls it.
 */
using System;
using System.Diagnostics;
using System.Resources;
using System.Threading;
using System.Windows.Forms;

namespace TorreVio
{
    internal partial class GalrarelSdkImpl : IDisposable
    {
        public AvgError Shutdown()
        {
            Debug.WriteLine("GalrarelSdkImpl::Shutdown started");
            Application.DoEvents();

            // Give time for managed objects to close, ensuring their backing native implementations are also closed
            int retries = 0;
            if (m_accInstanceCount != 0U)
            {
                // Each pass waits up to about 250 ms beyond collection time, so a count that never
                // reaches zero costs about one second before the native call runs anyway.
                for (retries = 0; retries < 4; ++retries)
                {
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    // The second collection reclaims objects that became unreachable only once
                    // their finalizers had run.
                    GC.Collect();
                    Thread.Sleep(250);
                    if (m_accInstanceCount == 0U)
                        break;
                }
            }
            Debug.WriteLine("GalrarelSdkImpl::Shutdown Garbage collection completed");

            // The native status is cast to AvgError, and a negative value counts as failure, so
            // the invoker is left in place.
            var result = (AvgError)Module1.enq();
            if (result >= 0)
            {
                // Success, shutdown invoker thread
                Invoker.ClearInvokerObject();
            }
            Debug.WriteLine("GalrarelSdkImpl::Shutdown completed");
            return result;
        }
        
        internal void ShutdownApplication_()
        {
            Debug.WriteLine("Call to exit application");
            Application.ExitThread();
        }

        private void SdkThread_()
        {
            _ = Invoker.InvokeObject;
            try
            {
                Debug.WriteLine("Running application");
                // Blocks this thread, pumping messages until ExitThread is called on it; any
                // exception from the loop is swallowed, so the thread simply ends.
                Application.Run();
                Debug.WriteLine("Application exit");
            }
            catch (Exception)
            {
            }
        }

        private uint m_accInstanceCount;
        private SdkInitMode m_initMode;
        private Thread m_thread;
        private readonly Owl.NativeMutexHolder m_mutex;

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // m_mutex is disposed even if the managed step throws.
                try {
                    // Do the managed dispose
                    DisposeManaged();
                } finally { m_mutex.Dispose(); }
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

        private void DisposeManaged() {
        }

        private void DisposeNative() {
        }
    }
}
