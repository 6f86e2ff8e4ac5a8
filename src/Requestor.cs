/*
 * Exposes query results as a ResultFrameReceived event: each result goes through
 * raise_ResultFrameReceived, which hands the frame to subscribers or disposes it when nobody
 * listens. Disposal, whether explicit or from the finalizer, runs end_.
 */
namespace TorreVio
{
	using System;
	using System.Collections.Generic;
	using System.Runtime.InteropServices;
	using Owl;
	using std;
	using Galrarel;

	internal partial class Requestor : IRequestor
	{
		~Requestor()
		{
			this.Dispose( false );
		}

		private delegate void RaiseQueryResultFrameEventDelegate_( uint requestId, AvgError error, IFrame image );
		public virtual event RequestResultFrameHandler ResultFrameReceived
		{
			add
			{
				m_frameEvent = (RequestResultFrameHandler)System.Delegate.Combine( m_frameEvent, value );
			}
			remove
			{
				m_frameEvent = (RequestResultFrameHandler)System.Delegate.Remove( m_frameEvent, value );
			}
		}

		private RequestResultFrameHandler m_frameEvent;

		[System.Runtime.CompilerServices.SpecialName]
		protected virtual void raise_ResultFrameReceived( uint requestId, AvgError error, IFrame frame )
		{
			// Copying the delegate first keeps a removal between the null check and the call from
			// invoking null.
			RequestResultFrameHandler handler = m_frameEvent;
			if( handler != null )
			{
				handler( requestId, error, frame );
			}
			else if( frame != null )
			{
				// Unclaimed frames are disposed here; with a subscriber, the frame is passed on
				// and this method does not dispose it.
				frame.Dispose();
			}
		}

		private void RaiseQueryResultFrameEventGuiT_( uint requestId, AvgError error, IFrame frame )
		{
			this.raise_ResultFrameReceived( requestId, error, frame );
		}

		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose( [MarshalAs( UnmanagedType.U1 )] bool disposing )
		{
			if( disposing )
			{
				this.end_();
			}
			else
			{
				this.end_();
			}
		}

		public void Dispose()
		{
			Dispose( true );
			System.GC.SuppressFinalize( this );
		}

		private RequestorCbProxy m_pCbProxy;
		private unsafe RequestorNativeImpl* m_pNativeImpl;
	}
}
