/*
 * STAND-IN for the recorders (NVRs) and cameras that the native core connects to, which cannot be
 * had here. SimulatedSite is the host's part: it builds a simulated site in memory and acts on it.
 * Everything else is computed by the stand-in from the SDK's calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Galrarel
{
	/// <summary>A recorder or file archive as the core holds it.</summary>
	internal partial class SimDataStore
	{
		public string Uuid = Guid.NewGuid().ToString();
		public int Class;
	}

	internal partial class SimRecorder : SimDataStore
	{
		public string Name, HostName;
		public ushort Port;
		public Version Version;
		public bool Online = true, Ready;
		public readonly List<SimEvent> Events = new List<SimEvent>();
		/// <summary>The user logged in from each core instance (by its handle).</summary>
		public readonly Dictionary<int, string> Sessions = new Dictionary<int, string>();

		/// <summary>The recorder records an event: kept for queries and sent to event streams.</summary>
		public void Record(SimEvent e)
		{
			e.NvrUuid = Uuid;
			lock (Events) Events.Add(e);
			OnRecorded(e);
		}

		partial void OnRecorded(SimEvent e);
	}

	/// <summary>An event as a recorder records it; Fields holds its own fields under their interface property names.</summary>
	internal class SimEvent
	{
		public TorreVio.EventType Type;
		public DateTime Time = DateTime.UtcNow;
		public string NvrUuid, Name, Message;
		public TorreVio.EventLinkMode LinkMode;
		public SimEvent Linked;
		public readonly Dictionary<string, object> Fields = new Dictionary<string, object>();
	}

	/// <summary>The host's part: the simulated site of recorders, devices, cameras, alarms and text sources.</summary>
	public static unsafe partial class SimulatedSite
	{
		internal static readonly List<SimRecorder> Recorders = new List<SimRecorder>();

		internal static SimRecorder Recorder(string uuid) { lock (Recorders) return Recorders.FirstOrDefault(r => r.Uuid == uuid); }

		/// <summary>Adds a recorder, reported to every control center; returns its uuid.</summary>
		public static string AddRecorder(string name, string hostName, ushort port, string softwareVersion)
		{
			var r = new SimRecorder { Class = 1, Name = name, HostName = hostName, Port = port, Version = new Version(softwareVersion) };
			lock (Recorders) Recorders.Add(r);
			NativeMethods.ReportNvr(r);
			return r.Uuid;
		}

		/// <summary>Takes a recorder offline or back online; raises its info change.</summary>
		public static void SetOnline(string nvrUuid, bool online)
		{
			var r = Recorder(nvrUuid);
			r.Online = online;
			if (!online) r.Ready = false;
			Core.Raise<TorreVio.NvrInfoChangeDelegate>(r, cb => cb());
		}

		/// <summary>Makes a recorder ready or not; raises NvrReady and its info change.</summary>
		public static void SetReady(string nvrUuid, bool ready)
		{
			var r = Recorder(nvrUuid);
			r.Ready = ready;
			Core.Raise<TorreVio.NvrReadyDelegate>(r, cb => cb(ready));
			Core.Raise<TorreVio.NvrInfoChangeDelegate>(r, cb => cb());
		}

		/// <summary>Empties the site.</summary>
		public static void Reset() { lock (Recorders) Recorders.Clear(); }
	}
}
