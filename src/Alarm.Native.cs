/*
 * Wraps one alarm of a recorder. The constructor opens the alarm through the recorder's
 * connection, keeps the handle in unmanaged memory and registers an info-change callback. fwm
 * undoes those steps in reverse. Callbacks go through AlarmCbProxy, which holds the alarm only
 * weakly.
 */
using System;
using System.Runtime.InteropServices;
using Galrarel;

namespace TorreVio
{
	[StructLayout(LayoutKind.Explicit)]
	internal struct AlarmNativeImpl
	{
		[FieldOffset(0)] public int m_conn;
		/// <summary>
		/// The alarm handle starts at byte 4, right after the 4-byte connection id at offset 0.
		/// </summary>
		[FieldOffset(4)] public ao m_alarm;
	}

	internal unsafe delegate void AlarmListAddDelegate(std.bc* addedAlarmId);
	internal unsafe delegate void AlarmListRemoveDelegate(std.bc* removedAlarmId);
	internal delegate void AlarmInfoChangeDelegate();
	internal delegate void AlarmCb(WeakReference pAcc);

	internal class AlarmCbProxy
	{
		private readonly WeakReference m_parent;
		public AlarmCbProxy(Alarm pParent) { m_parent = new WeakReference(pParent); }

		public void HandleAlarmInfoChange()
		{
			// Target is null once the alarm has been collected, and the change is then ignored.
			Alarm alarm = m_parent.Target as Alarm;
			if (alarm != null) alarm.HandleInfoChangedEvent();
		}
	}

	internal partial class Alarm
	{
		public unsafe Alarm(Nvr nvr, string alarmId)
		{
			m_pwAcc = new WeakReference(nvr.Acc);
			m_pNvr = nvr;
			m_pCbProxy = new AlarmCbProxy(this);
			m_pNativeImpl = (AlarmNativeImpl*)Marshal.AllocHGlobal(sizeof(AlarmNativeImpl));
			m_pNativeImpl->m_alarm = NativeMethods.OpenAlarm(nvr.Conn, alarmId);
			// The alarm must be opened first, since ConnectAlarm receives the address of m_alarm
			// inside the unmanaged block.
			m_pNativeImpl->m_conn = NativeMethods.ConnectAlarm(nvr.Conn, &m_pNativeImpl->m_alarm, new AlarmInfoChangeDelegate(m_pCbProxy.HandleAlarmInfoChange));
		}

		~Alarm() { Dispose(false); }

		internal unsafe string Name => m_pNativeImpl == null ? null : NativeMethods.GetAlarmName(&m_pNativeImpl->m_alarm);

		/// <summary>Releases the native alarm once: its callbacks, then the core's reference.</summary>
		private unsafe void fwm()
		{
			if (m_pNativeImpl == null) return;
			NativeMethods.Disconnect(m_pNativeImpl->m_conn);
			NativeMethods.CloseHandle(m_pNativeImpl->m_alarm.h);
			Marshal.FreeHGlobal((IntPtr)m_pNativeImpl);
			m_pNativeImpl = null;
		}
	}
}
