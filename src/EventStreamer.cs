/*
 * Wraps a native event streamer and publishes each incoming IEvent to NewEvent subscribers.
 * RaiseNewEventGuiT_ takes the event and forwards it to raise_NewEvent. Both disposal paths end in
 * Dispose_Unmanaged_.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace TorreVio
{
	internal partial class EventStreamer : IEventStreamer
	{
		private EventStreamerCbProxy m_pCbProxy;
		private unsafe EventStreamerNativeImpl* m_pNativeImpl;

		private void Dispose_Managed_()
		{
			Dispose_Unmanaged_();
		}

		#region Event raising

		public virtual event EventStreamerEventHandler NewEvent;

		protected virtual void raise_NewEvent( IEvent newEvent )
		{
			// Taking a local copy keeps a concurrent unsubscribe from turning the delegate null
			// between the check and the call.
			EventStreamerEventHandler handler = NewEvent;
			if (handler != null)
			{
				handler(newEvent);
			}
		}

		private void RaiseNewEventGuiT_(IEvent newEvent)
		{
			raise_NewEvent(newEvent);
		}

		/// <summary>
		/// The signature matches RaiseNewEventGuiT_, so that method can be wrapped in this delegate
		/// type.
		/// </summary>
		private delegate void RaiseNewEventDelegate_(IEvent newEvent);

		#endregion

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
		{
			if (disposing)
			{
				Dispose_Managed_();
			}
			else
			{
				Dispose_Unmanaged_();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
