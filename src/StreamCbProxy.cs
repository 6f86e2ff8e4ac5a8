/*
 * Routes audio-availability callbacks to a weakly referenced Stream and, in the Owl namespace,
 * wraps a native pointer whose Dispose runs Clear from both explicit disposal and the finalizer.
 */
namespace TorreVio
{
	using System;
	using System.Runtime.InteropServices;
	using Owl;
	using std;
	using Galrarel;


	internal class StreamCbProxy : System.IDisposable
	{
		public StreamCbProxy(Stream pParent)
		{
			m_parent = new System.WeakReference(pParent);
		}

		~StreamCbProxy()
		{
			Dispose(false);
		}
		public void HandleStreamAudioAvailable()
		{
			// Each handler re-reads Target, since the Stream may be collected between callbacks; a
			// null result drops the call.
			Stream stream = m_parent.Target as Stream;
			if (stream != null)
			{
				stream.HandleAudioAvailableEvent();
			}
		}
		public void HandleStreamAudioOutAvailable()
		{
			Stream stream = m_parent.Target as Stream;
			if (stream != null)
			{
				stream.HandleAudioOutAvailableEvent();
			}
		}
		protected System.WeakReference m_parent;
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
}
namespace Owl
{
	using System;
	using System.Runtime.InteropServices;
	using TorreVio;
	using std;
	using Galrarel;

	internal partial class pr : IDisposable
	{
		unsafe Galrarel.az* pNative;
		unsafe IAutoNativePtrDeleter* m_pDeleter;
		~pr()
		{
			this.Dispose( false );
		}

		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose( [MarshalAs( UnmanagedType.U1 )] bool disposing )
		{
			// Both branches call Clear, so a missed Dispose call still clears through the
			// finalizer.
			if( disposing )
			{
				Clear();
			}
			else
			{
				Clear();
			}
		}

		public void Dispose()
		{
			Dispose( true );
			// Suppressing finalization after an explicit Dispose keeps Clear from running a second
			// time from the finalizer.
			GC.SuppressFinalize( this );
		}

		/// <summary>
		/// Gets the wrapped native pointer.
		/// </summary>
		/// <returns>The wrapped native pointer.</returns>
		public unsafe Galrarel.az* GetRef()
		{
			return pNative;
		}
	}
}
