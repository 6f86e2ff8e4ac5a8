using System;
namespace TorreVio
{
    internal struct LicenseAbilitiesNativeImpl { public int m_conn; }
    internal partial class LicenseAbilities
    {
        public virtual bool Valid { get { throw new NotImplementedException(); } }
        public virtual uint Class { get { throw new NotImplementedException(); } }
        public virtual string VendorId { get { throw new NotImplementedException(); } }
        public virtual bool Gateway { get { throw new NotImplementedException(); } }
        private void gcu() { }
    }
    internal partial class LoginExInfo
    {
        public virtual LoginResult Result { get { throw new NotImplementedException(); } }
        public virtual string Nonce { get { throw new NotImplementedException(); } }
    }
}
