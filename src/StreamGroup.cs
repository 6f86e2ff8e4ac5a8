/*
 * Gives StreamGroup its InfoChanged and TimeChanged events. The core's callbacks reach
 * StreamGroupCbProxy, which calls HandleInfoChangedEvent or HandleTimeChangedEvent; those hand the
 * raise to Invoker.BeginInvoke, and raise_Xxx then invokes the subscribers. The proxy holds only a
 * weak reference, so a group nobody references can be finalized even though the core still holds
 * the proxy's delegates; after that those callbacks do nothing. Disposal matches Stream: end_ runs
 * on both paths, and the factory is disposed only by an explicit Dispose.
 */
namespace TorreVio
{
	using System;
	using System.Collections.Generic;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	using Owl;
	using std;
	using Galrarel;

	internal class StreamGroupCbProxy : System.IDisposable
	{
		public StreamGroupCbProxy(StreamGroup pParent)
		{
			// A weak reference lets the group be collected while the core still calls into this
			// proxy.
			m_parent = new System.WeakReference(pParent);
		}

		~StreamGroupCbProxy()
		{
			Dispose(false);
		}
		public void HandleStreamGroupInfoChange()
		{
			// Target is null once the group has been collected, and the callback is then dropped.
			StreamGroup streamGroup = m_parent.Target as StreamGroup;
			if (streamGroup != null)
			{
				streamGroup.HandleInfoChangedEvent();
			}
		}
		public void HandleStreamGroupTimeChange()
		{
			StreamGroup streamGroup = m_parent.Target as StreamGroup;
			if (streamGroup != null)
			{
				streamGroup.HandleTimeChangedEvent();
			}
		}
		protected System.WeakReference m_parent;
		/// <summary>
		/// Releases nothing, so the proxy's Dispose, called from end_, only suppresses its
		/// finalizer.
		/// </summary>
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing)
		{
		}
		public void Dispose()
		{
			this.Dispose(true);
			System.GC.SuppressFinalize(this);
		}
	}

	internal partial class StreamGroup : IStreamGroup
	{
		~StreamGroup()
		{
			this.Dispose( false );
		}

		public virtual event VoidHandler InfoChanged
		{
			// Synchronized locks the group, so concurrent subscribe and unsubscribe calls cannot
			// lose updates.
			[MethodImpl( MethodImplOptions.Synchronized )]
			add
			{
				m_infoChanged = (VoidHandler)System.Delegate.Combine( m_infoChanged, value );
			}
			[MethodImpl( MethodImplOptions.Synchronized )]
			remove
			{
				m_infoChanged = (VoidHandler)System.Delegate.Remove( m_infoChanged, value );
			}
		}

		private VoidHandler m_infoChanged;

		[System.Runtime.CompilerServices.SpecialName]
		protected virtual void raise_InfoChanged()
		{
			// The field is copied once, so a concurrent unsubscribe cannot null it between the
			// check and the call.
			VoidHandler handler = m_infoChanged;
			if (handler != null)
			{
				handler();
			}
		}
		public virtual event VoidHandler TimeChanged
		{
			[MethodImpl( MethodImplOptions.Synchronized )]
			add
			{
				m_timeChanged = (VoidHandler)System.Delegate.Combine( m_timeChanged, value );
			}
			[MethodImpl( MethodImplOptions.Synchronized )]
			remove
			{
				m_timeChanged = (VoidHandler)System.Delegate.Remove( m_timeChanged, value );
			}
		}

		private VoidHandler m_timeChanged;

		[System.Runtime.CompilerServices.SpecialName]
		protected virtual void raise_TimeChanged()
		{
			VoidHandler handler = m_timeChanged;
			if (handler != null)
			{
				handler();
			}
		}
		public virtual unsafe PlaybackMode Mode
		{
			get
			{
				// The mode is the value fmu returns for what fmz gives for the group's native
				// reference, cast to PlaybackMode.
				return (PlaybackMode)Module1.fmu( Module1.fmz( &this.m_pNativeImpl->m_streamGroup ) );
			}
		}
		public void HandleInfoChangedEvent()
		{
			// Handlers are not run here; the raise is handed to Invoker.BeginInvoke.
			Invoker.BeginInvoke( new VoidHandler( this.RaiseInfoChangedEventGuiT_ ) );
		}
		public void HandleTimeChangedEvent()
		{
			Invoker.BeginInvoke( new VoidHandler( this.RaiseTimeChangedEventGuiT_ ) );
		}
		private void RaiseInfoChangedEventGuiT_()
		{
			this.raise_InfoChanged();
		}
		private void RaiseTimeChangedEventGuiT_()
		{
			this.raise_TimeChanged();
		}
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose( [MarshalAs( UnmanagedType.U1 )] bool disposing )
		{
			if( disposing )
			{
				// The finally block disposes the factory even when end_ throws.
				try
				{
					this.end_();
				}
				finally
				{
					m_pNativeFactory.Dispose();
				}
			}
			else
			{
				this.end_();
			}
		}

		public void Dispose()
		{
			this.Dispose( true );
			// Keeps the finalizer from calling end_ again after an explicit Dispose.
			System.GC.SuppressFinalize( this );
		}

		private StreamGroupCbProxy m_pCbProxy;
		private readonly pr m_pNativeFactory;
		/// <summary>
		/// Null once end_ has run.
		/// </summary>
		private unsafe StreamGroupNativeImpl* m_pNativeImpl;
	}
}
