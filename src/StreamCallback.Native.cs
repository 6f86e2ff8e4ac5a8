/*
 * Requests single frames from the core. BeginGetFrame creates an AsynchFrameResult with a new
 * request id and passes that result's FrameDelegate to RequestStreamFrame. The core's answer comes
 * back through HandleFrame, which completes the result. Each result completes once, through
 * whichever comes first: the answer, a cancel, or a disabled queue. Later attempts are refused,
 * and a frame that arrives after that is disposed. GetFrame is the blocking form: it chains
 * BeginGetFrame and EndGetFrame.
 */
using System;
using System.Drawing;
using System.Threading;
using Galrarel;

namespace TorreVio
{
    internal partial class StreamCallback
    {
        /// <summary>
        /// The counter is shared by all instances, and Interlocked.Increment gives concurrent
        /// requests distinct ids. After int.MaxValue it wraps to int.MinValue, which the uint cast
        /// turns into 2147483648, so ids keep rising until the uint wraps.
        /// </summary>
        private static int s_lastRequestId;

        public StreamCallback(GalrarelControlCenter acc, StreamGroup group, EntityCamera camera) : base(acc, group, camera) { }

        protected override unsafe void SetupPrivateImpl_(ft* pStream) { ConnectCallbacks_(pStream); }

        public virtual bool QueueingEnabled { get; set; } = true;
        public virtual MediaCoding StreamFrameType { get; set; } = MediaCoding.Raw;
        public virtual Size OutputSize { get; set; }
        public virtual float EncodeQuality { get; set; } = 0.75f;

        /// <summary>
        /// Blocks with no managed timeout of its own; it returns once the core answers or the
        /// request is cancelled.
        /// </summary>
        public virtual IFrame GetFrame(TimeSpan timeout) => EndGetFrame(BeginGetFrame(timeout, null, null));

        /// <summary>Asks the core for the stream's next frame; completes at once, with none, when queueing is disabled.</summary>
        public virtual IAsyncResult BeginGetFrame(TimeSpan timeout, AsyncCallback asyncCallback, object asyncState)
        {
            // The timeout sent to the core is worked out as follows: a negative span becomes -1,
            // 2.5 s becomes 2500, 1.9 ms is truncated to 1, and anything past int.MaxValue
            // milliseconds is clamped to int.MaxValue.
            var result = new AsynchFrameResult(Conn, (uint)Interlocked.Increment(ref s_lastRequestId), asyncCallback, asyncState);
            // With queueing off, the result completes at once with no frame and is marked
            // synchronous; a supplied callback is still queued.
            if (!QueueingEnabled) result.Complete(null, true);
            else NativeMethods.RequestStreamFrame(Conn, result.Id, StreamFrameType, OutputSize, EncodeQuality,
                timeout < TimeSpan.Zero ? -1 : (int)Math.Min(int.MaxValue, timeout.TotalMilliseconds), result.FrameDelegate);
            return result;
        }
    }

    /// <summary>A pending GetFrame: completed by the core's answer (a frame, or none on timeout) or by cancelling.</summary>
    internal unsafe class AsynchFrameResult : IAsyncResult
    {
        /// <summary>
        /// Used only to name the connection when cancelling.
        /// </summary>
        private readonly int m_conn;
        private readonly AsyncCallback m_callback;
        /// <summary>
        /// Serves as both the lock that guards completion and the signal that EndInvoke and
        /// AsyncWaitHandle wait on.
        /// </summary>
        private readonly ManualResetEvent m_done = new ManualResetEvent(false);
        private bool m_completed, m_sync;
        private IFrame m_frame;

        public AsynchFrameResult(int conn, uint id, AsyncCallback callback, object state)
        {
            m_conn = conn;
            Id = id;
            m_callback = callback;
            AsyncState = state;
            // Storing the delegate in a property means the same instance handed to the core stays
            // reachable for as long as this result is.
            FrameDelegate = new QueryResponseFrameDelegate(HandleFrame);
        }

        internal uint Id { get; }
        internal QueryResponseFrameDelegate FrameDelegate { get; }
        public object AsyncState { get; }
        public WaitHandle AsyncWaitHandle => m_done;
        public bool CompletedSynchronously => m_sync;
        /// <summary>
        /// Polls the event with a zero timeout. It turns true only after Set, just after
        /// m_completed is set under the lock.
        /// </summary>
        public bool IsCompleted => m_done.WaitOne(0);

        private void HandleFrame(uint requestId, AvgError_t error, cn* pFrame)
        {
            Frame frame = Frame.Create(pFrame);
            // A frame that loses the race to a cancel is disposed, because nobody will receive it.
            // The null check covers a missing frame.
            if (!Complete(frame, false)) frame?.Dispose();
        }

        /// <summary>Completes once with frame; false when already complete.</summary>
        internal bool Complete(IFrame frame, bool sync)
        {
            // The lock makes the check and the set atomic, so exactly one caller wins.
            lock (m_done)
            {
                if (m_completed) return false;
                m_completed = true;
                m_frame = frame;
                m_sync = sync;
            }
            m_done.Set();
            // The event is set and the callback queued outside the lock. The callback goes to the
            // thread pool, so the thread completing the request, such as the core's, never runs
            // user code.
            if (m_callback != null) ThreadPool.QueueUserWorkItem(_ => m_callback(this));
            return true;
        }

        /// <summary>
        /// Waits with no timeout; the result is null for a cancel, a disabled queue, or a timeout
        /// answer without a frame.
        /// </summary>
        public IFrame EndInvoke() { m_done.WaitOne(); return m_frame; }

        public bool SetCancelled()
        {
            // Completing first decides the race with HandleFrame. The core is told to cancel only
            // when this call won; otherwise the answer already arrived and false is returned.
            if (!Complete(null, false)) return false;
            NativeMethods.CancelStreamFrame(m_conn, Id);
            return true;
        }
    }
}
