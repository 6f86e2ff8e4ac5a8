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
