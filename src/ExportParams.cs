/*
 * Defines the abstract base for export settings, where each concrete kind reports its export type,
 * default file extension and validity, and fills a native SysExportParamsT structure on request.
 * Disposal follows the standard pattern, sending explicit disposal and finalization to separate
 * hooks.
 */
namespace TorreVio
{
    using Galrarel;
    using System;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;

    public abstract class ExportParams : IDisposable
    {
        public abstract ExportType Type { get; }

        public abstract string DefaultExtension { get; }

        /// <summary>
        /// U1 marshals the getter's result as a one-byte boolean.
        /// </summary>
        public abstract bool IsValid { [return: MarshalAs(UnmanagedType.U1)] get; }

        protected internal abstract unsafe SysExportParamsT* GetSysParams(SysExportParamsT* p0, AccT* pAcc);

        public ExportParams()
        {
        }

        private void OnDispose()
        {
        }

        private void OnFinalize()
        {
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool bDisposing)
        {
            if (bDisposing)
            {
                this.OnDispose();
            }
            else
            {
                this.OnFinalize();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            // Dispose(true) has already run, so the finalizer is skipped.
            GC.SuppressFinalize(this);
        }
    }
}
