/*
 * Export wraps a native export job. Start, Stop, Pause, Resume, State and Error all take the
 * address of the export ref in m_pNativeImpl and pass it through Module1.evv. They then hand that result
 * to a per-operation Module1 call and cast its result to AvgError or ExportState. Native change
 * notifications arrive in HandleExportChangedEvent, which copies the state and progress into
 * managed values and queues RaiseExportChangedEventGuiT_ through Invoker.BeginInvoke to fire
 * ProgressChanged.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace TorreVio
{
    internal partial class Export : IExport
    {
        /// <summary>
        /// BeginInvoke with an argument array needs a delegate whose parameters match that array in
        /// order, here state then progress.
        /// </summary>
        private delegate void RaiseExportChangedEventDelegate_(ExportState state, ExportProgress progress);
        public virtual event ExportProgressHandler ProgressChanged;
        protected virtual void raise_ProgressChanged(ExportState state, ExportProgress progress)
        {
            ExportProgressHandler handler = ProgressChanged;
            if (handler != null) handler(state, progress);
        }
        private ExportCbProxy m_pCbProxy = null;
        private unsafe ExportNativeImpl* m_pNativeImpl = null;

        private void InvokeDispose()
        {
            ReleaseNativeImpl();
        }

        public virtual unsafe AvgError Start() { return (AvgError)Module1.evo(Module1.evv(&m_pNativeImpl->m_export)); }
        public virtual unsafe AvgError Stop() { return (AvgError)Module1.evp(Module1.evv(&m_pNativeImpl->m_export)); }
        public virtual unsafe AvgError Pause() { return (AvgError)Module1.evq(Module1.evv(&m_pNativeImpl->m_export)); }
        public virtual unsafe AvgError Resume() { return (AvgError)Module1.evr(Module1.evv(&m_pNativeImpl->m_export)); }
        public virtual unsafe ExportState State { get { return (ExportState)Module1.evs(Module1.evv(&m_pNativeImpl->m_export)); } }
        public virtual unsafe AvgError Error { get { return (AvgError)Module1.evu(Module1.evv(&m_pNativeImpl->m_export)); } }

        /// <summary>
        /// Copies the native progress record field by field from fixed byte offsets: percent is the
        /// double at offset 0, count is the int at offset 8, and written is the 64-bit value at
        /// offset 16.
        /// </summary>
        public static unsafe ExportProgress Convert(Galrarel.IExport.ExportProgress_t* progress)
        {
            ExportProgress exportProgress = new ExportProgress();
            exportProgress.count = *(int*)((byte*)progress + 8);
            exportProgress.percent = *(double*)progress;
            // The signed value is reinterpreted, not checked, so a stored -1 becomes
            // 18446744073709551615.
            exportProgress.written = (ulong)(*(long*)((byte*)progress + 16));
            return exportProgress;
        }

        unsafe
        public void HandleExportChangedEvent(Galrarel.IExport.ExportState_t* state, Galrarel.IExport.ExportProgress_t* progress)
        {
            // State and progress are copied into managed values here, so the queued call never
            // reads through the native pointers after this method returns.
            object[] args = new object[2];
            args[0] = (ExportState)(*state);
            args[1] = Convert(progress);

            Invoker.BeginInvoke(new RaiseExportChangedEventDelegate_(RaiseExportChangedEventGuiT_), args);
        }

        private void RaiseExportChangedEventGuiT_(ExportState state, ExportProgress progress)
        {
            raise_ProgressChanged(state, progress);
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
            GC.SuppressFinalize(this);
        }
    }
}
