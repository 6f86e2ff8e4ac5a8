/*
 * Forwards native query-response callbacks, carrying a request id, error code and result pointer,
 * to a Requestor held by weak reference, so the proxy does not keep it alive.
 */
namespace TorreVio
{
	using System;
	using System.Runtime.InteropServices;
	using Owl;
	using std;
	using Galrarel;

	internal class RequestorCbProxy : System.IDisposable
	{
		public RequestorCbProxy(Requestor pParent)
		{
			m_parent = new System.WeakReference(pParent);
		}

		~RequestorCbProxy()
		{
			Dispose(false);
		}

		private System.WeakReference m_parent;

		public unsafe void HandleQueryResponseFrame(uint requestId, Galrarel.AvgError_t error, Galrarel.cn* pResult)
		{
			Requestor requestor = m_parent.Target as Requestor;
			// When the Requestor has been collected, the response is discarded and pResult is left
			// untouched.
			if (requestor != null)
			{
				requestor.HandleQueryResponseFrameEvent(requestId, error, pResult);
			}
		}

		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose( [MarshalAs( UnmanagedType.U1 )] bool disposing )
		{
		}

		public void Dispose()
		{
			this.Dispose( true );
			System.GC.SuppressFinalize( this );
		}
	}
}
