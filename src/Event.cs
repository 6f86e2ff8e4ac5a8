/*
 * Abstract base for events coming from the native SDK. It holds a NativeRef to the native
 * SdkEvent, and subclasses supply Type. Explicit disposal releases that NativeRef. The finalizer
 * path only runs Dispose_Unmanaged_, which is empty.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace TorreVio
{
	internal abstract partial class Event : IEvent, IDisposable
	{
		/// <summary>
		/// Every property getter reads through this reference, so each access queries native code
		/// again rather than using a cached value.
		/// </summary>
		protected readonly NativeRef<SdkEvent> m_pNativeEvent;

		private void Dispose_Managed_()
		{
		}

		private void Dispose_Unmanaged_()
		{
		}

		#region IEvent Members

		public virtual EventCategory Category
		{
			get
			{
				return (EventCategory) SdkEvent_Special_GetCategory(m_pNativeEvent.GetRef());
			}
		}

		public virtual EventLinkMode LinkMode
		{
			get
			{
				return (EventLinkMode) SdkEvent_Special_GetLinkMode(m_pNativeEvent.GetRef());
			}
		}

		public virtual EventType LinkedEventType
		{
			get
			{
				return (EventType) SdkEvent_Special_GetLinkedEventType(m_pNativeEvent.GetRef());
			}
		}

		public abstract EventType Type
		{
			get;
		}

		#endregion

		#region IDisposable Members

		[ HandleProcessCorruptedStateExceptions ]
		protected virtual void Dispose( [ MarshalAs( UnmanagedType.U1 ) ] bool disposing )
		{
			if ( disposing )
			{
				try
				{
					// The finally block still disposes the NativeRef if this call throws.
					Dispose_Managed_();
				}
				finally
				{
					m_pNativeEvent.Dispose();
				}				
			}
			else
			{
				Dispose_Unmanaged_();
			}
		}

		public void Dispose()
		{
			Dispose( true );
			GC.SuppressFinalize( this );
		}

		#endregion
	}
}
