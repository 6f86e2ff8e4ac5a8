/*
 * Creates a native export job from ExportParams, forwards its updates through a callback proxy,
 * reads its progress and releases the native side. The constructor allocates one unmanaged block
 * holding the export and the connection id. ReleaseNativeImpl disconnects the callback, releases
 * the export, frees the block and ends the proxy; the finalizer reaches it through Dispose(false).
 */
using System;
using System.Runtime.InteropServices;
using Galrarel;

namespace TorreVio
{
    /// <summary>
    /// Explicit layout with the connection id at offset 0 and the export at offset 4, in a block
    /// sized by sizeof and allocated with AllocHGlobal.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    internal struct ExportNativeImpl
    {
        [FieldOffset(0)] public int m_conn;
        [FieldOffset(4)] public gm m_export;
    }

    internal partial class Export
    {
        public unsafe Export(GalrarelControlCenter acc, ExportParams @params)
        {
            m_pCbProxy = new ExportCbProxy(this);
            m_pNativeImpl = (ExportNativeImpl*)Marshal.AllocHGlobal(sizeof(ExportNativeImpl));
            SysExportParamsT sysParams;
            // GetSysParams fills the local struct and returns its address, which stays valid only
            // within this constructor.
            m_pNativeImpl->m_export = NativeMethods.CreateExport(@params.GetSysParams(&sysParams, acc.Acc));
            m_pNativeImpl->m_conn = NativeMethods.Connect(acc.Acc, m_pNativeImpl->m_export.h, new ExportUpdateDelegate(m_pCbProxy.HandleExportUpdate));
        }

        ~Export() { Dispose(false); }

        public virtual unsafe ExportProgress Progress
        {
            get { Galrarel.IExport.ExportProgress_t progress = Module1.evt(Module1.evv(&m_pNativeImpl->m_export)); return Convert(&progress); }
        }

        /// <summary>Releases the native export once: its callbacks, then the job, which stops if it still runs.</summary>
        private unsafe void ReleaseNativeImpl()
        {
            // The pointer is cleared after freeing, so a second call returns here and nothing is
            // released twice.
            if (m_pNativeImpl == null) return;
            NativeMethods.Disconnect(m_pNativeImpl->m_conn);
            NativeMethods.ReleaseExport(&m_pNativeImpl->m_export);
            Marshal.FreeHGlobal((IntPtr)m_pNativeImpl);
            m_pNativeImpl = null;
            m_pCbProxy.Dispose();
        }
    }
}
