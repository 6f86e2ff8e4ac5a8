/*
 * Exposes a recorder's license abilities, read live from the core. The constructor allocates an
 * unmanaged block and connects a change callback through a proxy. Each property queries the core
 * through that connection, and gcu releases it.
 */
using System;
using System.Runtime.InteropServices;
using Galrarel;

namespace TorreVio
{
    internal struct LicenseAbilitiesNativeImpl
    {
        public int m_conn;
    }

    internal partial class LicenseAbilities
    {
        public unsafe LicenseAbilities(Nvr nvr)
        {
            m_pCbProxy = new LicenseAbilitiesCbProxy(this);
            m_pNativeImpl = (LicenseAbilitiesNativeImpl*)Marshal.AllocHGlobal(sizeof(LicenseAbilitiesNativeImpl));
            // The license connection is made against the recorder's own connection, read through
            // nvr.Conn.
            m_pNativeImpl->m_conn = NativeMethods.ConnectLicense(nvr.Conn, new LicenseAbilitiesInfoChangeDelegate(m_pCbProxy.HandleLicenseAbilitiesInfoChange));
        }

        ~LicenseAbilities() { Dispose(false); }

        public virtual unsafe bool Valid => NativeMethods.GetLicenseValid(m_pNativeImpl->m_conn);
        public virtual unsafe uint Class => NativeMethods.GetLicenseClass(m_pNativeImpl->m_conn);
        public virtual unsafe string VendorId => NativeMethods.GetLicenseVendorId(m_pNativeImpl->m_conn);
        public virtual unsafe bool Gateway => NativeMethods.GetLicenseGateway(m_pNativeImpl->m_conn);

        /// <summary>Releases the native license abilities once.</summary>
        private unsafe void gcu()
        {
            // A null block marks an earlier release, so repeated calls do nothing.
            if (m_pNativeImpl == null) return;
            NativeMethods.Disconnect(m_pNativeImpl->m_conn);
            Marshal.FreeHGlobal((IntPtr)m_pNativeImpl);
            m_pNativeImpl = null;
            m_pCbProxy.Dispose();
        }
    }
}
