/*
 * Binds a recorder to the core. The constructor registers info, ready and alarm callbacks and
 * creates its license abilities, and properties read the core through Conn. Alarm callbacks arrive
 * on the native thread, update an id-keyed map under m_mapMutex, and then raise events on the
 * invoker's thread.
 */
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
            unsafe { NativeMethods.ListenAlarms(Conn, new AlarmListAddDelegate(proxy.HandleAlarmListAdd), new AlarmListRemoveDelegate(proxy.HandleAlarmListRemove)); }
        }

        public virtual string Name => NativeMethods.GetNvrName(Conn);
        public virtual string Hostname => NativeMethods.GetNvrHostname(Conn);
        /// <summary>
        /// IPAddress.Parse throws if the core returns text that is not an address.
        /// </summary>
        public virtual IPAddress Address => IPAddress.Parse(NativeMethods.GetNvrAddress(Conn));
        public virtual ushort Port => NativeMethods.GetNvrPort(Conn);
        /// <summary>
        /// The Version constructor throws on text that is not a dotted version string.
        /// </summary>
        public virtual Version NvrSoftwareVersion => new Version(NativeMethods.GetNvrSoftwareVersion(Conn));
        public virtual bool Online => NativeMethods.GetNvrOnline(Conn);
        public virtual bool Ready => NativeMethods.GetNvrReady(Conn);

        public virtual LoginResult Login(string userName, string passWord) => (LoginResult)NativeMethods.Login(Conn, userName, passWord);
        /// <summary>
        /// The reserved argument is not passed on, so the call matches the two-argument overload.
        /// </summary>
        public virtual LoginResult Login(string userName, string passWord, uint reserved) => Login(userName, passWord);
        public virtual ILoginExInfo LoginExStart(string userName) => new LoginExInfo(NativeMethods.LoginExStart(Conn, userName));
        public virtual ILoginExInfo LoginExStart(string userName, uint reserved) => LoginExStart(userName);
        /// <summary>
        /// Only a LoginExInfo created by LoginExStart works here; any other ILoginExInfo
        /// implementation fails the cast.
        /// </summary>
        public virtual unsafe LoginResult LoginExEnd(ILoginExInfo loginExInfo, string hash) => (LoginResult)NativeMethods.LoginExEnd(Conn, ((LoginExInfo)loginExInfo).NativeRef, hash);
        public virtual bool Authenticated => NativeMethods.GetAuthenticated(Conn);
        public virtual AvgError Logout() => (AvgError)NativeMethods.Logout(Conn);

        public virtual bool HasAlarms { get { lock (m_mapMutex) return m_alarmMap.Count > 0; } }
        public virtual List<IAlarm> Alarms { get { lock (m_mapMutex) return new List<IAlarm>(m_alarmMap.Values); } }
        public virtual IAlarm GetAlarmById(string alarmId)
        {
            // A null id returns null instead of reaching TryGetValue, which throws on a null key.
            lock (m_mapMutex) return alarmId != null && m_alarmMap.TryGetValue(alarmId, out var alarm) ? alarm : null;
        }
        public virtual IAlarm GetAlarmByName(string alarmName)
        {
            // Linear scan: with duplicate names, the first one in the map's enumeration wins, and
            // no match yields null.
            lock (m_mapMutex) foreach (Alarm alarm in m_alarmMap.Values) if (alarm.Name == alarmName) return alarm;
            return null;
        }

        /// <summary>An alarm was reported: creates it, then raises AlarmAdd on the invoker's thread.</summary>
        internal unsafe void HandleAlarmListAddEvent(std.bc* addedAlarmId)
        {
            string id = StringOps.StdStringToSystemString(addedAlarmId);
            lock (m_mapMutex)
            {
                // A zero Conn, or an id already in the map, ends here, so a repeated report
                // creates no second Alarm and no second event.
                if (Conn == 0 || m_alarmMap.ContainsKey(id)) return;
                m_alarmMap[id] = new Alarm(this, id);
            }
            // Raised outside the lock; if no invoker exists, Invoker.BeginInvoke drops the event.
            Invoker.BeginInvoke(new UuidHandler(RaiseAlarmListAddEventGuiT_), id);
        }

        /// <summary>An alarm was removed: drops it, then raises AlarmRemove on the invoker's thread.</summary>
        internal unsafe void HandleAlarmListRemoveEvent(std.bc* removedAlarmId)
        {
            string id = StringOps.StdStringToSystemString(removedAlarmId);
            // Only an id that was actually in the map raises AlarmRemove.
            lock (m_mapMutex) if (!m_alarmMap.Remove(id)) return;
            Invoker.BeginInvoke(new UuidHandler(RaiseAlarmListRemoveEventGuiT_), id);
        }

        private void ReleaseManaged_()
        {
            m_pLicenseAbilities.Dispose();
            List<Alarm> alarms;
            // The map is copied and cleared under the lock, and the alarms are disposed after it
            // is released, so Alarm.Dispose never runs while m_mapMutex is held.
            lock (m_mapMutex) { alarms = new List<Alarm>(m_alarmMap.Values); m_alarmMap.Clear(); }
            foreach (Alarm alarm in alarms) alarm.Dispose();
        }
    }
}
