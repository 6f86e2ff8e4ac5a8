using System;
namespace TorreVio
{
    internal struct AlarmNativeImpl { public int m_conn; public Galrarel.ao m_alarm; }
    internal class AlarmCbProxy { }
    internal delegate void AlarmCb(WeakReference pAcc);
    internal partial class Alarm
    {
        private void fwm() { }
    }
}
