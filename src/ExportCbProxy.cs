/*
 * Passes native export state and progress pointers to an Export reached through a weak reference,
 * so this proxy does not keep the Export alive.
 */
namespace TorreVio
{
	using System;
	using System.Runtime.InteropServices;
	using Owl;
	using std;
	using Galrarel;

	internal class ExportCbProxy : System.IDisposable
	{
		public ExportCbProxy(Export pParent)
		{
			m_parent = new System.WeakReference(pParent);
		}

		~ExportCbProxy()
		{
			Dispose(false);
		}
		/// <summary>
		/// Both pointers are handed on unchanged; nothing here reads them or checks them for null,
		/// and the call does nothing if the Export is gone.
		/// </summary>
		public unsafe void HandleExportUpdate(Galrarel.IExport.ExportState_t* state, Galrarel.IExport.ExportProgress_t* progress)
		{
			Export pExport = m_parent.Target as Export;
			if (pExport != null)
			{
				pExport.HandleExportChangedEvent(state, progress);
			}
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
