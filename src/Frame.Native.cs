/*
 * Wraps a frame the native core hands over. Construction takes the frame into a holder and adds
 * its buffer size as memory pressure. Create picks the raw or JPEG wrapper by the frame's coding.
 * The frame data is copied to a managed array on first request and that same array is returned
 * afterwards.
 */
using System;
using System.IO;
using Galrarel;

namespace TorreVio
{
    internal abstract unsafe partial class Frame
    {
        protected Frame(cn frame)
        {
            m_pFrame = new Owl.NativeObjectHolder(frame);
            m_mutex = new Owl.NativeMutexHolder();
            m_bufferSize = NativeMethods.GetFrameBufferSize(m_pFrame.GetRef());
            m_memoryPressure.Add((long)m_bufferSize);
        }

        ~Frame() { Dispose(false); }

        /// <summary>The wrapper of a frame the core handed over, by its coding; null for none.</summary>
        internal static Frame Create(cn* pFrame)
        {
            if (pFrame == null) return null;
            return (MediaCoding)NativeMethods.GetFrameCoding(pFrame) == MediaCoding.Raw ? new FrameImageRaw(*pFrame) : new FrameImage(*pFrame);
        }

        internal cn* NativeRef => m_pFrame.GetRef();
        public virtual DateTime Timestamp => NativeMethods.GetFrameTime(NativeRef);

        public virtual byte[] GetAsArray()
        {
            // The lock makes concurrent first calls fetch the data once; later calls return the
            // cached array, which callers share.
            lock (m_mutex) return m_defaultByteArray ?? (m_defaultByteArray = NativeMethods.GetFrameData(NativeRef));
        }

        public virtual System.IO.Stream GetAsStream() => new MemoryStream(GetAsArray(), false);
    }
}
