/*
 * A text source a data store reports (a till or other source of text transactions).
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Galrarel;

namespace TorreVio
{
    internal struct TextSourceNativeImpl
    {
        public int m_conn;
    }

    /// <summary>
    /// The weak reference lets a TextSource be collected even though the core keeps this proxy's
    /// callback.
    /// </summary>
    internal class TextSourceCbProxy
    {
        public TextSourceCbProxy(TextSource pParent) { m_parent = new WeakReference(pParent); }

        public void HandleTextSourceInfoChange()
        {
            TextSource pTempParent = m_parent.Target as TextSource;
            if (pTempParent != null) pTempParent.HandleInfoChangedEvent();
        }

        WeakReference m_parent;
    }

    internal unsafe class TextSource : ITextSource, IDisposable
    {
        private TextSourceCbProxy m_pCbProxy;
        private TextSourceNativeImpl* m_pNativeImpl;

        public TextSource(DataStore dataStore, string textSourceId)
        {
            TextSourceId = textSourceId;
            m_pCbProxy = new TextSourceCbProxy(this);
            // The connection handle is kept in unmanaged memory and is set from ConnectTextSource,
            // which receives the proxy's callback.
            m_pNativeImpl = (TextSourceNativeImpl*)Marshal.AllocHGlobal(sizeof(TextSourceNativeImpl));
            m_pNativeImpl->m_conn = NativeMethods.ConnectTextSource(dataStore.Conn, textSourceId, new TextSourceInfoChangeDelegate(m_pCbProxy.HandleTextSourceInfoChange));
        }

        ~TextSource() { Dispose(false); }

        public event VoidHandler InfoChanged;
        /// <summary>
        /// Gives 0 once the native block is released, so later property reads pass connection 0 to
        /// the core instead of reading freed memory.
        /// </summary>
        private int Conn => m_pNativeImpl == null ? 0 : m_pNativeImpl->m_conn;
        public bool Valid => NativeMethods.GetTextSourceValid(Conn);
        public string ReportingNvrUuid => NativeMethods.GetTextSourceNvrUuid(Conn);
        public string ReportingDataStoreUuid => NativeMethods.GetTextSourceDataStoreUuid(Conn);
        public string TextSourceId { get; }
        public string Name => NativeMethods.GetTextSourceName(Conn);
        public TextSourceState State => (TextSourceState)NativeMethods.GetTextSourceState(Conn);

        /// <summary>
        /// The cast turns the method group into a delegate that Invoker.BeginInvoke accepts;
        /// handlers are not run on this thread.
        /// </summary>
        public void HandleInfoChangedEvent() { Invoker.BeginInvoke((MethodInvoker)RaiseInfoChangedEventGuiT_); }

        private void RaiseInfoChangedEventGuiT_()
        {
            // The event is copied once so a concurrent unsubscribe cannot null it between the
            // check and the call.
            VoidHandler handler = InfoChanged;
            if (handler != null) handler();
        }

        /// <summary>
        /// Both paths do the same work, because only unmanaged state is held.
        /// </summary>
        protected virtual void Dispose(bool disposing) { ReleaseNativeImpl(); }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void ReleaseNativeImpl()
        {
            // Null after the first release, so repeated Dispose calls and the finalizer do
            // nothing.
            if (m_pNativeImpl == null) return;
            // The connection is dropped before the memory holding its handle is freed.
            NativeMethods.Disconnect(m_pNativeImpl->m_conn);
            Marshal.FreeHGlobal((IntPtr)m_pNativeImpl);
            m_pNativeImpl = null;
        }
    }
}
