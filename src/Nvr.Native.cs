using System;
using System.Collections.Generic;
using System.Net;
using Galrarel;

namespace TorreVio
{
    partial class Nvr
    {
        public Nvr(GalrarelControlCenter acc, string uuid) : base(acc, uuid)
        {
            m_alarmMap = new Dictionary<string, Alarm>();
            NvrCbProxy proxy = new NvrCbProxy(this);
            ConnectCallbacks(proxy);
            NativeMethods.Listen(Conn, new NvrInfoChangeDelegate(proxy.HandleNvrInfoChange), new NvrReadyDelegate(proxy.NvrReady));
            m_pLicenseAbilities = new LicenseAbilities(this);
        }

        public virtual string Name => NativeMethods.GetNvrName(Conn);
        public virtual string Hostname => NativeMethods.GetNvrHostname(Conn);
        public virtual IPAddress Address => IPAddress.Parse(NativeMethods.GetNvrAddress(Conn));
        public virtual ushort Port => NativeMethods.GetNvrPort(Conn);
        public virtual Version NvrSoftwareVersion => new Version(NativeMethods.GetNvrSoftwareVersion(Conn));
        public virtual bool Online => NativeMethods.GetNvrOnline(Conn);
        public virtual bool Ready => NativeMethods.GetNvrReady(Conn);

        public virtual LoginResult Login(string userName, string passWord) => (LoginResult)NativeMethods.Login(Conn, userName, passWord);
        public virtual LoginResult Login(string userName, string passWord, uint reserved) => Login(userName, passWord);
        public virtual ILoginExInfo LoginExStart(string userName) => new LoginExInfo(NativeMethods.LoginExStart(Conn, userName));
        public virtual ILoginExInfo LoginExStart(string userName, uint reserved) => LoginExStart(userName);
        public virtual unsafe LoginResult LoginExEnd(ILoginExInfo loginExInfo, string hash) => (LoginResult)NativeMethods.LoginExEnd(Conn, ((LoginExInfo)loginExInfo).NativeRef, hash);
        public virtual bool Authenticated => NativeMethods.GetAuthenticated(Conn);
        public virtual AvgError Logout() => (AvgError)NativeMethods.Logout(Conn);

        public virtual bool HasAlarms { get { throw new NotImplementedException(); } }
        public virtual IAlarm GetAlarmById(string alarmId) { throw new NotImplementedException(); }
        public virtual IAlarm GetAlarmByName(string alarmName) { throw new NotImplementedException(); }
        public virtual List<IAlarm> Alarms { get { throw new NotImplementedException(); } }
        internal unsafe void HandleAlarmListAddEvent(std.bc* addedAlarmId) { throw new NotImplementedException(); }
        internal unsafe void HandleAlarmListRemoveEvent(std.bc* removedAlarmId) { throw new NotImplementedException(); }

        private void ReleaseManaged_()
        {
            m_pLicenseAbilities.Dispose();
        }
    }
}
