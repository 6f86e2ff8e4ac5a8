/*
 * Requests single frames from the core. Query counts a request as outstanding and sends it; the
 * native callback uncounts it and raises the frame on the invoker's thread; end_ releases the
 * connection.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using Galrarel;

namespace TorreVio
{
    internal struct RequestorNativeImpl
    {
        public int m_conn;
        public int m_outstanding;
    }

    internal unsafe partial class Requestor
    {
        public Requestor(GalrarelControlCenter acc)
        {
            m_pCbProxy = new RequestorCbProxy(this);
            m_pNativeImpl = (RequestorNativeImpl*)Marshal.AllocHGlobal(sizeof(RequestorNativeImpl));
            m_pNativeImpl->m_outstanding = 0;
            m_pNativeImpl->m_conn = NativeMethods.ConnectRequestor(acc.Acc, new QueryResponseFrameDelegate(m_pCbProxy.HandleQueryResponseFrame));
        }

        public virtual bool IsBusy => OutstandingImageCount > 0;
        /// <summary>
        /// Interlocked and Volatile keep the count coherent between caller threads and the native
        /// callback thread; after release it reads zero.
        /// </summary>
        public virtual uint OutstandingImageCount => m_pNativeImpl == null ? 0 : (uint)Volatile.Read(ref m_pNativeImpl->m_outstanding);

        public virtual void Query(uint requestId, RequestParams @params)
        {
            // Counting before sending keeps a fast reply from decrementing first. For example,
            // with two requests sent and one answered, IsBusy stays true with a count of one.
            Interlocked.Increment(ref m_pNativeImpl->m_outstanding);
            NativeMethods.RequestFrame(m_pNativeImpl->m_conn, requestId, @params);
        }

        /// <summary>The core answered a request: wraps the frame, then raises ResultFrameReceived on the invoker's thread.</summary>
        internal void HandleQueryResponseFrameEvent(uint requestId, AvgError_t error, cn* pResult)
        {
            // After release no count is touched and no event is raised.
            if (m_pNativeImpl == null) return;
            Interlocked.Decrement(ref m_pNativeImpl->m_outstanding);
            Invoker.BeginInvoke(new RaiseQueryResultFrameEventDelegate_(RaiseQueryResultFrameEventGuiT_), requestId, (AvgError)error, Frame.Create(pResult));
        }

        /// <summary>Releases the native requestor once: its callbacks, then its memory.</summary>
        private void end_()
        {
            if (m_pNativeImpl == null) return;
            NativeMethods.Disconnect(m_pNativeImpl->m_conn);
            Marshal.FreeHGlobal((IntPtr)m_pNativeImpl);
            m_pNativeImpl = null;
            m_pCbProxy.Dispose();
        }
    }
}
