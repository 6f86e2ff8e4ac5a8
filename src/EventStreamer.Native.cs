/*
 * Streams events from the core to managed subscribers. The constructor creates a native streamer
 * and connects its new-event callback through EventStreamerCbProxy, which holds the streamer
 * weakly. Start and Stop switch delivery on the connection. Each delivered event is copied,
 * wrapped by Event.Create and raised on the invoker's thread. Dispose_Unmanaged_ releases the
 * connection, streamer handle and memory once.
 */
using System;
using System.Runtime.InteropServices;
using Galrarel;

namespace TorreVio
{
	internal struct EventStreamerNativeImpl
	{
		public int m_streamer;
		public int m_conn;
	}

	internal class EventStreamerCbProxy
	{
		private readonly WeakReference m_parent;
		public EventStreamerCbProxy(EventStreamer pParent) { m_parent = new WeakReference(pParent); }

		public unsafe void HandleNewEvent(aw* pEvent)
		{
			EventStreamer streamer = m_parent.Target as EventStreamer;
			// Once the streamer has been collected, incoming events are ignored.
			if (streamer != null) streamer.HandleNewEvent(pEvent);
		}
	}

	internal partial class EventStreamer
	{
		public unsafe EventStreamer(GalrarelControlCenter acc)
		{
			m_pCbProxy = new EventStreamerCbProxy(this);
			m_pNativeImpl = (EventStreamerNativeImpl*)Marshal.AllocHGlobal(sizeof(EventStreamerNativeImpl));
			m_pNativeImpl->m_streamer = NativeMethods.CreateEventStreamer();
			m_pNativeImpl->m_conn = NativeMethods.Connect(acc.Acc, m_pNativeImpl->m_streamer, new NewEventDelegate(m_pCbProxy.HandleNewEvent));
		}

		~EventStreamer() { Dispose(false); }

		public virtual unsafe void Start() { NativeMethods.SetEventStreamerStarted(m_pNativeImpl->m_conn, true); }
		public virtual unsafe void Stop() { NativeMethods.SetEventStreamerStarted(m_pNativeImpl->m_conn, false); }

		/// <summary>A recorder sent an event: wraps its own ref to it, then raises NewEvent on the invoker's thread.</summary>
		internal unsafe void HandleNewEvent(aw* pEvent)
		{
			// The event is copied first because Event.Create takes over the ref it is given. The
			// result is null for a type with no wrapper class, and that null is what gets queued.
			Invoker.BeginInvoke(new RaiseNewEventDelegate_(RaiseNewEventGuiT_), Event.Create(NativeMethods.CopyEvent(pEvent)));
		}

		/// <summary>Native release, once: drops the callback and the core's streamer.</summary>
		private unsafe void Dispose_Unmanaged_()
		{
			if (m_pNativeImpl == null) return;
			NativeMethods.Disconnect(m_pNativeImpl->m_conn);
			NativeMethods.CloseHandle(m_pNativeImpl->m_streamer);
			Marshal.FreeHGlobal((IntPtr)m_pNativeImpl);
			m_pNativeImpl = null;
		}
	}
}
