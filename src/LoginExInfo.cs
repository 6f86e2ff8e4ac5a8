/*
 * Wraps a native object holding extended sign-in details and releases it through the standard
 * dispose pattern, in which only an explicit Dispose call frees it.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace TorreVio
{
    internal partial class LoginExInfo : ILoginExInfo, IDisposable
    {
        private readonly Owl.wq m_pNativeImpl;
        private void ReleaseManaged()
        {
        }

        private void ReleaseNative()
        {
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // The native object is disposed only when disposing is true, so a call with false
            // releases nothing.
            if (disposing)
                this.m_pNativeImpl.Dispose();
        }

        public void Dispose()
        {
            this.Dispose(true);
            // Disposal is complete at this point, so the garbage collector is told to skip this
            // object's finalizer.
            GC.SuppressFinalize(this);
        }
    }
}
