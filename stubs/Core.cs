/*
 * STAND-IN for the native Galrarel core, which is not available here. It keeps the simulated
 * objects in a handle table, the callbacks each managed wrapper handed to it (a connection), and
 * one dispatch thread from which every callback is called, as the native core would.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Galrarel
{
	internal static unsafe class Core
	{
		public unsafe delegate void BcAction(std.bc* s);

		sealed class Conn { public int Acc; public object Target; public List<Delegate> Cbs = new List<Delegate>(); }

		static readonly Dictionary<int, object> s_table = new Dictionary<int, object>();
		static int s_next;
		static readonly BlockingCollection<Action> s_queue = new BlockingCollection<Action>();
		static readonly Thread s_thread = StartDispatch();

		static Thread StartDispatch()
		{
			var t = new Thread(() =>
			{
				foreach (var a in s_queue.GetConsumingEnumerable())
				{
					try { a(); } catch (Exception e) { System.Diagnostics.Debug.WriteLine("dispatch: " + e); }
				}
			}) { IsBackground = true, Name = "Galrarel dispatch" };
			t.Start();
			return t;
		}

		public static int Add(object o) { lock (s_table) { s_table[++s_next] = o; return s_next; } }
		public static T Get<T>(int h) where T : class { lock (s_table) return s_table.TryGetValue(h, out var o) ? o as T : null; }
		public static void Remove(int h) { lock (s_table) s_table.Remove(h); }
		public static IEnumerable<T> All<T>() { lock (s_table) return s_table.Values.OfType<T>().ToList(); }

		/// <summary>Queues work for the dispatch thread, after delayMs when given.</summary>
		public static void Post(Action a, int delayMs = 0)
		{
			if (delayMs <= 0) s_queue.Add(a);
			else Task.Delay(delayMs).ContinueWith(_ => s_queue.Add(a));
		}

		public static bool OnDispatchThread => Thread.CurrentThread == s_thread;

		/// <summary>Keeps the callbacks a wrapper hands over for a simulated object; returns the connection's handle.</summary>
		public static int Connect(int acc, object target, params Delegate[] cbs)
		{
			var c = new Conn { Acc = acc, Target = target };
			c.Cbs.AddRange(cbs);
			return Add(c);
		}

		public static void Listen(int conn, params Delegate[] cbs) { var c = Get<Conn>(conn); if (c != null) lock (c.Cbs) c.Cbs.AddRange(cbs); }
		public static void Disconnect(int conn) { if (Get<Conn>(conn) != null) Remove(conn); }
		public static object Target(int conn) => Get<Conn>(conn)?.Target;
		public static int AccOf(int conn) => Get<Conn>(conn)?.Acc ?? 0;

		/// <summary>Drops every connection of a core instance.</summary>
		public static void DisconnectAll(int acc)
		{
			lock (s_table) foreach (var k in s_table.Where(p => p.Value is Conn c && c.Acc == acc).Select(p => p.Key).ToList()) s_table.Remove(k);
		}

		/// <summary>Calls, on the dispatch thread, each callback of type T that a connection to target holds.</summary>
		public static void Raise<T>(object target, Action<T> call) where T : Delegate
		{
			Post(() => { foreach (var c in All<Conn>().Where(c => c.Target == target)) Call(c, call); });
		}

		/// <summary>Calls, on the dispatch thread, the callbacks of type T of one connection.</summary>
		public static void RaiseOn<T>(int conn, Action<T> call) where T : Delegate
		{
			Post(() => { var c = Get<Conn>(conn); if (c != null) Call(c, call); });
		}

		static void Call<T>(Conn c, Action<T> call) where T : Delegate
		{
			List<T> cbs;
			lock (c.Cbs) cbs = c.Cbs.OfType<T>().ToList();
			foreach (var cb in cbs) call(cb);
		}

		/// <summary>Hands a string to a callback as the std::string it takes.</summary>
		public static void WithString(string s, BcAction a)
		{
			s = s ?? "";
			fixed (char* p = s)
			{
				std.bc b = new std.bc { m_data = p, m_size = s.Length };
				a(&b);
			}
		}
	}
}
