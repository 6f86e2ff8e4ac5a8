/*
 * Wraps one native stream and turns its audio notifications into the AudioAvailable and
 * AudioOutAvailable events. A notification enters through HandleAudioAvailableEvent or
 * HandleAudioOutAvailableEvent, which pass the matching RaiseXxxEventGuiT_ method to
 * Invoker.BeginInvoke; that method then calls raise_Xxx, which invokes the subscribers. Disposal
 * follows the Dispose(bool) pattern: end_ runs on both the explicit and the finalizer path, while
 * m_pNativeFactory is disposed only by an explicit Dispose. StreamCallback and StreamWindow add
 * finalizers and overrides that lead into the same path.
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

	internal abstract partial class Stream : IStream
	{
		/// <summary>
		/// Finalization passes false so only end_ runs; m_pNativeFactory is a managed object that
		/// may already have been finalized, so it is not touched here.
		/// </summary>
		~Stream()
		{
			this.Dispose( false );
		}

		/// <summary>
		/// Both subclasses shown implement this by handing the native stream to ConnectCallbacks_.
		/// </summary>
		protected abstract unsafe void SetupPrivateImpl_( Galrarel.ft* pStream );
		public virtual event VoidHandler AudioAvailable
		{
			// Synchronized locks the instance, so concurrent subscribe and unsubscribe calls
			// cannot lose each other's update to the delegate field.
			[MethodImpl( MethodImplOptions.Synchronized )]
			add
			{
				m_audioAvailable = (VoidHandler)System.Delegate.Combine( m_audioAvailable, value );
			}
			[MethodImpl( MethodImplOptions.Synchronized )]
			remove
			{
				m_audioAvailable = (VoidHandler)System.Delegate.Remove( m_audioAvailable, value );
			}
		}

		private VoidHandler m_audioAvailable;

		[System.Runtime.CompilerServices.SpecialName]
		protected virtual void raise_AudioAvailable()
		{
			// The field is copied once, so an unsubscribe that sets it to null between the check
			// and the call cannot cause a NullReferenceException.
			VoidHandler handler = m_audioAvailable;
			if (handler != null)
			{
				handler();
			}
		}
		public virtual event VoidHandler AudioOutAvailable
		{
			[MethodImpl( MethodImplOptions.Synchronized )]
			add
			{
				m_audioOutAvailable = (VoidHandler)System.Delegate.Combine( m_audioOutAvailable, value );
			}
			[MethodImpl( MethodImplOptions.Synchronized )]
			remove
			{
				m_audioOutAvailable = (VoidHandler)System.Delegate.Remove( m_audioOutAvailable, value );
			}
		}

		private VoidHandler m_audioOutAvailable;

		[System.Runtime.CompilerServices.SpecialName]
		protected virtual void raise_AudioOutAvailable()
		{
			VoidHandler handler = m_audioOutAvailable;
			if (handler != null)
			{
				handler();
			}
		}
		public void HandleAudioAvailableEvent()
		{
			// Subscribers are not called here. The raise is handed to Invoker.BeginInvoke, which
			// decides the thread the handlers run on.
			Invoker.BeginInvoke( new VoidHandler( this.RaiseAudioAvailableEventGuiT_ ) );
		}
		public void HandleAudioOutAvailableEvent()
		{
			Invoker.BeginInvoke( new VoidHandler( this.RaiseAudioOutAvailableEventGuiT_ ) );
		}
		protected void RaiseAudioAvailableEventGuiT_()
		{
			this.raise_AudioAvailable();
		}
		protected void RaiseAudioOutAvailableEventGuiT_()
		{
			this.raise_AudioOutAvailable();
		}
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose( [MarshalAs( UnmanagedType.U1 )] bool disposing )
		{
			if( disposing )
			{
				// The finally block makes sure the factory is disposed even when end_ throws.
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
			// Finalization is suppressed so the finalizer does not run end_ a second time after an
			// explicit Dispose.
			System.GC.SuppressFinalize( this );
		}

		protected StreamCbProxy m_pCbProxy;
		protected readonly pr m_pNativeFactory;
		/// <summary>
		/// Points to unmanaged memory holding the stream's native state.
		/// </summary>
		protected unsafe StreamNativeImpl* m_pNativeImpl;

	}

	internal partial class StreamCallback : Stream, IStreamCallback
	{
		~StreamCallback()
		{
			this.Dispose( false );
		}

		/// <summary>
		/// Any IAsyncResult that is not an AsynchFrameResult gives null. A real one blocks until it
		/// completes and returns its frame, which is null after a cancel, a disabled queue or a
		/// timeout.
		/// </summary>
		public virtual IFrame EndGetFrame( System.IAsyncResult asyncResult )
		{
			AsynchFrameResult result = asyncResult as AsynchFrameResult;
			if( result != null )
			{
				return result.EndInvoke();
			}
			return null;
		}

		/// <summary>
		/// Returns false for a foreign IAsyncResult, or when the request has already completed, so
		/// only the first cancel or answer takes effect.
		/// </summary>
		[return: MarshalAs( UnmanagedType.U1 )]
		public virtual bool CancelGetFrame( System.IAsyncResult asyncResult )
		{
			AsynchFrameResult result = asyncResult as AsynchFrameResult;
			if( result != null )
			{
				return result.SetCancelled();
			}
			return false;
		}

		/// <summary>
		/// Passes the flag through unchanged, so a StreamCallback is released exactly as a Stream
		/// is.
		/// </summary>
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void Dispose( [MarshalAs( UnmanagedType.U1 )] bool disposing )
		{
			if( disposing )
			{
				base.Dispose( true );
			}
			else
			{
				base.Dispose( false );
			}
		}
	}

	internal partial class StreamWindow : Stream, IStreamWindow
	{
		~StreamWindow()
		{
			this.Dispose( false );
		}

		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void Dispose( [MarshalAs( UnmanagedType.U1 )] bool disposing )
		{
			if( disposing )
			{
				base.Dispose( true );
			}
			else
			{
				base.Dispose( false );
			}
		}
	}
}
