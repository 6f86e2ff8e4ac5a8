/*
 * STAND-IN for the native Galrarel core's functions, which are not available here. Wrappers hold
 * a connection handle (see Core.Connect) and pass it to these calls.
 */
using System;
using System.Linq;
using System.Net;
using TorreVio;

namespace Galrarel
{
	/// <summary>A core instance: the native side of one control center.</summary>
	internal class SimCore { public int Handle, Conn; public ImageQuality_t Bias = (ImageQuality_t)ImageQuality.High; }

	internal static unsafe partial class NativeMethods
	{
		#region Core instance and discovery
		public static AccT CreateCore(NvrListAddDelegate nvrListAdd, FileArchiveListAddDelegate fileArchiveListAdd)
		{
			var core = new SimCore();
			core.Handle = Core.Add(core);
			core.Conn = Core.Connect(core.Handle, core, nvrListAdd, fileArchiveListAdd);
			lock (SimulatedSite.Recorders) foreach (var r in SimulatedSite.Recorders) ReportNvr(r, core.Conn);
			return new AccT { h = core.Handle };
		}

		public static void ReleaseCore(AccT* acc)
		{
			Core.DisconnectAll(acc->h);
			Core.Remove(acc->h);
		}

		internal static void ReportNvr(SimRecorder r, int conn = 0)
		{
			Action<NvrListAddDelegate> call = cb => Core.WithString(r.Uuid, s => cb(s));
			if (conn != 0) Core.RaiseOn(conn, call);
			else foreach (var c in Core.All<SimCore>()) Core.RaiseOn(c.Conn, call);
		}

		internal static int LiveCores => Core.All<SimCore>().Count();

		public static SimCore GetImagingSettings(AccT* acc) => Core.Get<SimCore>(acc->h);
		public static ImageQuality_t GetDecompressionBias(SimCore settings) => settings.Bias;
		public static void SetDecompressionBias(SimCore settings, ImageQuality_t bias) => settings.Bias = bias;
		#endregion

		#region Data stores and recorders
		/// <summary>Opens the core's data store object for uuid in a core instance; returns its handle (0 when unknown).</summary>
		public static int OpenDataStore(AccT* acc, string uuid)
		{
			SimDataStore ds = SimulatedSite.Recorder(uuid) ?? (SimDataStore)Core.All<SimDataStore>().FirstOrDefault(d => d.Uuid == uuid);
			return ds == null ? 0 : Core.Add(ds);
		}

		public static int Connect(AccT* acc, int target, params Delegate[] cbs) => Core.Connect(acc->h, Core.Get<object>(target), cbs);
		public static void Listen(int conn, params Delegate[] cbs) => Core.Listen(conn, cbs);
		public static void Disconnect(int conn) => Core.Disconnect(conn);
		public static void CloseHandle(int h) => Core.Remove(h);

		static SimRecorder Rec(int conn) => (SimRecorder)Core.Target(conn);
		public static string GetNvrName(int conn) => Rec(conn).Name;
		public static string GetNvrHostname(int conn) => Rec(conn).HostName;
		public static string GetNvrAddress(int conn) => Dns.GetHostAddresses(Rec(conn).HostName).First(a => a.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork).ToString();
		public static ushort GetNvrPort(int conn) => Rec(conn).Port;
		public static string GetNvrSoftwareVersion(int conn) => Rec(conn).Version.ToString();
		public static bool GetNvrOnline(int conn) => Rec(conn).Online;
		public static bool GetNvrReady(int conn) => Rec(conn).Ready;
		#endregion
	}
}
