/*
 * Base of the stream types. The constructor opens a stream factory, has the core create a stream
 * for the camera in the group, and keeps it in an unmanaged block. ConnectCallbacks_ fills in its
 * connection, properties read and write the core through Conn, and end_ releases everything once.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using Galrarel;

namespace TorreVio
{
    internal struct StreamNativeImpl
    {
        public ft m_stream;
        public int m_conn;
    }

    internal abstract unsafe partial class Stream
    {
        protected Stream(GalrarelControlCenter acc, StreamGroup group, EntityCamera camera)
        {
            m_acc = acc;
            m_pNativeFactory = new Owl.pr(NativeMethods.OpenStreamFactory(acc.Acc));
            ft stream = NativeMethods.CreateStream(m_pNativeFactory.GetRef(), group.NativeRef, camera.Conn);
            m_pNativeImpl = (StreamNativeImpl*)Marshal.AllocHGlobal(sizeof(StreamNativeImpl));
            m_pNativeImpl->m_stream = stream;
            // The stream lives in unmanaged memory, so the pointer passed here stays valid until
            // end_ frees the block.
            SetupPrivateImpl_(&m_pNativeImpl->m_stream);
        }

        private readonly GalrarelControlCenter m_acc;
        /// <summary>
        /// Zero after release, so properties then pass a zero connection to the core.
        /// </summary>
        internal int Conn => m_pNativeImpl == null ? 0 : m_pNativeImpl->m_conn;

        /// <summary>Hands the proxy's audio callbacks to the core.</summary>
        protected void ConnectCallbacks_(ft* pStream)
        {
            m_pCbProxy = new StreamCbProxy(this);
            m_pNativeImpl->m_conn = NativeMethods.ConnectStream(m_acc.Acc, pStream, new StreamAudioAvailableDelegate(m_pCbProxy.HandleStreamAudioAvailable),
                new StreamAudioOutAvailableDelegate(m_pCbProxy.HandleStreamAudioOutAvailable));
        }

        /// <summary>Releases the native stream once: stops it, drops its callbacks and the core's stream.</summary>
        private void end_()
        {
            if (m_pNativeImpl == null) return;
            // The stream is released before its callbacks are disconnected; the proxy stays null
            // when ConnectCallbacks_ never ran, hence the null check.
            NativeMethods.ReleaseStream(&m_pNativeImpl->m_stream);
            NativeMethods.Disconnect(m_pNativeImpl->m_conn);
            Marshal.FreeHGlobal((IntPtr)m_pNativeImpl);
            m_pNativeImpl = null;
            m_pCbProxy?.Dispose();
        }

        public virtual bool Enable { get => NativeMethods.GetStreamEnabled(Conn); set => NativeMethods.SetStreamEnabled(Conn, value); }
        public virtual Rectangle SourceImageDimensions => new Rectangle(Point.Empty, NativeMethods.GetStreamSourceSize(Conn));
        /// <summary>
        /// A fractional rectangle of the source image, each coordinate relative to the source width
        /// or height.
        /// </summary>
        public virtual RectangleF DisplayedSourceRectF { get => NativeMethods.GetStreamView(Conn); set => NativeMethods.SetStreamView(Conn, value); }
        public virtual Rectangle DisplayedSourceRect
        {
            // Scales the fractional view to pixels. For example, a 1920x1080 source with view
            // (0.25, 0.5, 0.5, 0.25) gives (480, 540, 960, 270), rounded.
            get { Size s = SourceImageDimensions.Size; RectangleF v = DisplayedSourceRectF; return Rectangle.Round(new RectangleF(v.X * s.Width, v.Y * s.Height, v.Width * s.Width, v.Height * s.Height)); }
            // The inverse of the getter: pixel values are divided by the current source size, so
            // (480, 540, 960, 270) on 1920x1080 yields (0.25, 0.5, 0.5, 0.25).
            set { Size s = SourceImageDimensions.Size; DisplayedSourceRectF = new RectangleF((float)value.X / s.Width, (float)value.Y / s.Height, (float)value.Width / s.Width, (float)value.Height / s.Height); }
        }
        public virtual Overlay Overlays { get => NativeMethods.GetStreamOverlays(Conn); set => NativeMethods.SetStreamOverlays(Conn, value); }
        public virtual bool AudioPresent => NativeMethods.GetStreamAudioPresent(Conn);
        public virtual bool EnableAudio { get => NativeMethods.GetStreamAudio(Conn); set => NativeMethods.SetStreamAudio(Conn, value); }
        public virtual bool AudioOutPresent => NativeMethods.GetStreamAudioOutPresent(Conn);
        public virtual bool EnableAudioOut { get => NativeMethods.GetStreamAudioOut(Conn); set => NativeMethods.SetStreamAudioOut(Conn, value); }

        public virtual bool AdjustPlaybackStartTime(DateTime startTime, out DateTime adjustedStartTime) => Adjust_(startTime, true, out adjustedStartTime);
        public virtual bool AdjustPlaybackEndTime(DateTime endTime, out DateTime adjustedEndTime) => Adjust_(endTime, false, out adjustedEndTime);

        /// <summary>The recorded time nearest t from the start or end side; t itself when there is none.</summary>
        private bool Adjust_(DateTime t, bool start, out DateTime adjusted)
        {
            bool ok = NativeMethods.AdjustStreamTime(Conn, t, start, out adjusted);
            // When the core finds no adjustment, adjusted is reset to t, so callers always get a
            // usable time alongside false.
            if (!ok) adjusted = t;
            return ok;
        }
    }
}
