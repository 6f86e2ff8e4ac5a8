/*
 * Wraps one native alarm: assign and release hand native helpers the address of the alarm ref in
 * m_pNativeImpl, and change notices are queued through Invoker.BeginInvoke so InfoChanged fires
 * only if the weak owner reference still holds a GalrarelControlCenter. The DEBUG define keeps the
 * Debug.WriteLine traces compiled.
 */
#define DEBUG

using System.Windows.Forms;
using System;

namespace TorreVio
{
	internal partial class Alarm : IAlarm, IDisposable
	{
		public virtual event VoidHandler InfoChanged;

		protected virtual void raise_InfoChanged()
		{
			// Copying to a local keeps the check and the call on the same delegate if a subscriber
			// detaches in between.
			VoidHandler handler = InfoChanged;
			if (handler != null)
			{
				handler();
			}
		}

		public virtual unsafe void AssignAlarm()
		{
			Module1.efz(Module1.ehe(&m_pNativeImpl->m_alarm));
		}

		public virtual unsafe void UnassignAlarm()
		{
			Module1.ega(Module1.ehe(&m_pNativeImpl->m_alarm));
		}

		public void HandleInfoChangedEvent()
		{
			// BeginInvoke returns without waiting, so the owner check happens later, when the
			// callback runs.
			Invoker.BeginInvoke(new AlarmCb(RaiseInfoChangedAlarmGuiT_), m_pwAcc);
		}

		private void RaiseInfoChangedAlarmGuiT_(System.WeakReference pAcc)
		{
			// A collected owner leaves Target null, the type test fails and the event is dropped.
			if (pAcc.Target is GalrarelControlCenter)
			{
				System.Diagnostics.Debug.WriteLine("Alarm raising event");
				raise_InfoChanged();
			}
			else
			{
				System.Diagnostics.Debug.WriteLine("Alarm not raising event - acc instance destroyed");
			}
		}

		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
		{
			// Both branches end in fwm, since OnDispose only calls it.
			if (disposing)
			{
				OnDispose();
			}
			else
			{
				fwm();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private global::TorreVio.AlarmCbProxy m_pCbProxy;

		private unsafe global::TorreVio.AlarmNativeImpl* m_pNativeImpl;

		private global::System.WeakReference m_pwAcc;

		private global::TorreVio.Nvr m_pNvr;

		private void OnDispose()
		{
			fwm();
		}
	}
}
