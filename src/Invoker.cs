/*
 * Moves callbacks from the native dispatch thread to the thread that owns the invoker: the SDK's
 * own thread in service mode, the caller's thread in GUI mode.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace TorreVio
{
	internal static class Invoker
	{
		private static Control s_invokeObject;
		private static Thread s_thread;
		private static readonly object s_lock = new object();

		/// <summary>The invoker control, created once on the calling thread with its handle forced.</summary>
		public static Control InvokeObject
		{
			get
			{
				lock (s_lock)
				{
					if (s_invokeObject == null)
					{
						var control = new Control();
						var handle = control.Handle;
						s_thread = Thread.CurrentThread;
						s_invokeObject = control;
						Monitor.PulseAll(s_lock);
					}
					return s_invokeObject;
				}
			}
		}

		public static bool Created { get { lock (s_lock) return s_invokeObject != null; } }

		/// <summary>Waits until another thread has created the invoker, then until its message loop runs.</summary>
		public static void WaitUntilRunning()
		{
			Control control;
			lock (s_lock)
			{
				while (s_invokeObject == null) Monitor.Wait(s_lock);
				control = s_invokeObject;
			}
			control.Invoke(new MethodInvoker(delegate { }));
		}

		public static IAsyncResult BeginInvoke(Delegate method, params object[] args)
		{
			Control control;
			lock (s_lock) control = s_invokeObject;
			if (control == null || control.IsDisposed) return null;
			return control.BeginInvoke(method, args);
		}

		/// <summary>Ends the invoker thread's message loop and drops the control.</summary>
		public static void ClearInvokerObject()
		{
			Control control;
			Thread thread;
			lock (s_lock)
			{
				control = s_invokeObject;
				thread = s_thread;
				s_invokeObject = null;
				s_thread = null;
			}
			if (control == null) return;
			if (thread == Thread.CurrentThread) GalrarelSdk.Holder.ShutdownApplication_();
			else
			{
				control.BeginInvoke(new MethodInvoker(delegate { GalrarelSdk.Holder.ShutdownApplication_(); PostQuit(control); }));
				thread.Join();
			}
		}

		/// <summary>
		/// Mono posts ExitThread's quit message to the window of the first thread that used Windows Forms,
		/// so a later thread's loop would not end: post it to this thread's control as well.
		/// </summary>
		private static void PostQuit(Control control)
		{
			Type xplatUI = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUI"), msg = typeof(Control).Assembly.GetType("System.Windows.Forms.Msg");
			xplatUI?.GetMethod("PostMessage", BindingFlags.Static | BindingFlags.NonPublic, null, new[] { typeof(IntPtr), msg, typeof(IntPtr), typeof(IntPtr) }, null)
				?.Invoke(null, new object[] { control.Handle, Enum.ToObject(msg, 0x12), IntPtr.Zero, IntPtr.Zero });
		}
	}

	internal static class StringOps
	{
		public static unsafe string StdStringToSystemString(std.bc* s)
		{
			return s == null ? null : new string(s->m_data, 0, s->m_size);
		}
	}
}
