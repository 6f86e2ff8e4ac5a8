using System.Threading;

namespace TorreVio
{
    internal partial class GalrarelSdkImpl
    {
        public GalrarelSdkImpl()
        {
            m_mutex = new Owl.NativeMutexHolder();
        }

        /// <summary>
        /// Starts the invoker on first use (or after Shutdown): on m_thread in service mode, on the
        /// caller's thread in GUI mode; then creates a control center.
        /// </summary>
        public IGalrarelControlCenter CreateInstance(SdkInitParams @params)
        {
            lock (m_mutex)
            {
                if (!Invoker.Created)
                {
                    m_initMode = @params.ServiceMode ? SdkInitMode.Service : SdkInitMode.Gui;
                    if (m_initMode == SdkInitMode.Service)
                    {
                        m_thread = new Thread(SdkThread_) { IsBackground = true, Name = "TorreVio SDK" };
                        m_thread.SetApartmentState(ApartmentState.STA);
                        m_thread.Start();
                        Invoker.WaitUntilRunning();
                    }
                    else
                    {
                        _ = Invoker.InvokeObject;
                    }
                }
                return new GalrarelControlCenter();
            }
        }

        internal void AccInstanceAdded() { lock (m_mutex) ++m_accInstanceCount; }
        internal void AccInstanceReleased() { lock (m_mutex) --m_accInstanceCount; }
    }
}
