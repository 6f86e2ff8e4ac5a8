/*
 * Wraps a native login-ex reference in an owning holder; Result and Nonce read from it, and
 * NativeRef feeds Nvr.LoginExEnd.
 */
using Galrarel;

namespace TorreVio
{
    internal partial class LoginExInfo
    {
        public LoginExInfo(LoginExRef loginEx) { m_pNativeImpl = new Owl.wq(loginEx); }

        internal unsafe LoginExRef* NativeRef => m_pNativeImpl.GetRef();
        public virtual unsafe LoginResult Result => (LoginResult)NativeMethods.GetLoginExResult(m_pNativeImpl.GetRef());
        public virtual unsafe string Nonce => NativeMethods.GetLoginExNonce(m_pNativeImpl.GetRef());
    }
}
