/*
 * Builds StreamGroup against the core. The constructor opens a stream factory, creates the native
 * group, and connects its info and time callbacks through a StreamGroupCbProxy. The group
 * reference lives in unmanaged memory, so its address (NativeRef) can be passed to the playback
 * calls, each of which forwards to one NativeMethods function. end_ releases these in order: the
 * connection, the group handle, the memory, then the proxy.
 */
using System;
using System.Runtime.InteropServices;
using Galrarel;

namespace TorreVio
{
    /// <summary>
    /// Allocated with AllocHGlobal, so the garbage collector never moves it and the field addresses
    /// passed to the core stay valid.
    /// </summary>
    internal struct StreamGroupNativeImpl
    {
        public StreamGroupRef m_streamGroup;
        public int m_conn;
    }

    internal unsafe partial class StreamGroup
    {
        public StreamGroup(GalrarelControlCenter acc)
        {
            m_pNativeFactory = new Owl.pr(NativeMethods.OpenStreamFactory(acc.Acc));
            // The proxy holds the group only weakly, so the delegates the core keeps do not keep
            // the group alive and its finalizer can still run.
            m_pCbProxy = new StreamGroupCbProxy(this);
            m_pNativeImpl = (StreamGroupNativeImpl*)Marshal.AllocHGlobal(sizeof(StreamGroupNativeImpl));
            m_pNativeImpl->m_streamGroup = NativeMethods.CreateStreamGroup(m_pNativeFactory.GetRef());
            // The connection is made after the group exists, because it receives the address of
            // the stored group reference.
            m_pNativeImpl->m_conn = NativeMethods.ConnectStreamGroup(acc.Acc, &m_pNativeImpl->m_streamGroup,
                new StreamGroupInfoChangeDelegate(m_pCbProxy.HandleStreamGroupInfoChange), new StreamGroupTimeChangeDelegate(m_pCbProxy.HandleStreamGroupTimeChange));
        }

        internal StreamGroupRef* NativeRef => &m_pNativeImpl->m_streamGroup;

        /// <summary>Releases the native group once: its callbacks (which stops playback), then the core's group.</summary>
        private void end_()
        {
            // After the first release the pointer is null, so a later Dispose or the finalizer
            // returns here.
            if (m_pNativeImpl == null) return;
            // Disconnecting comes first so no callback arrives for a group whose handle is already
            // closed. The memory is freed only after its handle has been read.
            NativeMethods.Disconnect(m_pNativeImpl->m_conn);
            NativeMethods.CloseHandle(m_pNativeImpl->m_streamGroup.h);
            Marshal.FreeHGlobal((IntPtr)m_pNativeImpl);
            m_pNativeImpl = null;
            m_pCbProxy.Dispose();
        }

        /// <summary>
        /// A null value or a non-Stream value sends connection 0.
        /// </summary>
        public virtual IStream FocusedStream { set => NativeMethods.SetStreamGroupFocus(NativeRef, (value as Stream)?.Conn ?? 0); }
        public virtual bool Repeat { get => NativeMethods.GetStreamGroupRepeat(NativeRef); set => NativeMethods.SetStreamGroupRepeat(NativeRef, value); }
        public virtual void Play() { NativeMethods.PlayStreamGroup(NativeRef); }
        public virtual void Pause() { NativeMethods.PauseStreamGroup(NativeRef); }
        public virtual bool IsPaused => NativeMethods.GetStreamGroupPaused(NativeRef);
        public virtual void Step(bool bFwd) { NativeMethods.StepStreamGroup(NativeRef, bFwd); }
        public virtual double Speed { get => NativeMethods.GetStreamGroupSpeed(NativeRef); set => NativeMethods.SetStreamGroupSpeed(NativeRef, value); }
        /// <summary>
        /// The core's result is returned cast to AvgError.
        /// </summary>
        public virtual AvgError SetCurrentPosition(DateTime dateTime) => (AvgError)NativeMethods.SeekStreamGroup(NativeRef, dateTime);
        public virtual AvgError SetCurrentPositionWithBounds(DateTime minTime, DateTime maxTime, DateTime currentTime) => (AvgError)NativeMethods.SeekStreamGroup(NativeRef, minTime, maxTime, currentTime);
        public virtual void GetCurrentTimeBounds(out DateTime minTime, out DateTime maxTime) { NativeMethods.GetStreamGroupBounds(NativeRef, out minTime, out maxTime); }
        public virtual DateTime CurrentPosition => NativeMethods.GetStreamGroupPosition(NativeRef);
    }
}
