/*
 * STAND-IN for the devices and cameras of the simulated recorders (see SimulatedSite.cs).
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TorreVio;

namespace Galrarel
{
	internal partial class SimDataStore
	{
		public readonly List<SimDevice> Devices = new List<SimDevice>();
		public readonly List<SimTextSource> TextSources = new List<SimTextSource>();
		public SimDevice Device(string id) { lock (Devices) return Devices.FirstOrDefault(d => d.Id == id); }
	}

	internal partial class SimDevice
	{
		public string Id = Guid.NewGuid().ToString(), Name;
		public SimDataStore Store;
		public readonly List<SimCamera> Cameras = new List<SimCamera>();
		public SimCamera Camera(string id) { lock (Cameras) return Cameras.FirstOrDefault(c => c.Id == id); }
	}

	internal partial class SimCamera
	{
		public string Id = Guid.NewGuid().ToString(), Name;
		public SimDevice Device;
		public bool Ptz, Audio;
		public Size Resolution;
		public DateTime RecordedFrom, RecordedTo;

		/// <summary>Draws the camera's picture at time t: a scene that moves with time, the camera's name and the time.</summary>
		public Bitmap Render(DateTime t, Size size)
		{
			var bmp = new Bitmap(Math.Max(1, size.Width), Math.Max(1, size.Height));
			using (var g = Graphics.FromImage(bmp))
			{
				g.Clear(Color.FromArgb(255, Color.FromArgb(Id.GetHashCode() & 0x7f7f7f | 0x202020)));
				float x = (float)(t.TimeOfDay.TotalSeconds % 60 / 60 * bmp.Width);
				g.FillEllipse(Brushes.Orange, x, bmp.Height / 3f, bmp.Width / 8f, bmp.Height / 3f);
				using (var font = new Font(FontFamily.GenericSansSerif, Math.Max(6, bmp.Height / 16f)))
					g.DrawString(Name + " " + t.ToString("yyyy-MM-dd HH:mm:ss.fff"), font, Brushes.White, 2, 2);
			}
			return bmp;
		}
	}

	internal class SimTextSource
	{
		public string Id = Guid.NewGuid().ToString(), Name;
		public SimDataStore Store;
		public TextSourceState State = TextSourceState.Enabled;
	}

	public static unsafe partial class SimulatedSite
	{
		/// <summary>Adds a device to a recorder, reported to its data stores; returns its id.</summary>
		public static string AddDevice(string nvrUuid, string name)
		{
			var r = Recorder(nvrUuid);
			var d = new SimDevice { Name = name, Store = r };
			lock (r.Devices) r.Devices.Add(d);
			Core.Raise<DeviceListAddDelegate>(r, cb => Core.WithString(d.Id, s => cb(s)));
			return d.Id;
		}

		/// <summary>Adds a camera to a device, with its resolution and recorded time range; returns its entity id.</summary>
		public static string AddCamera(string nvrUuid, string deviceId, string name, bool ptz, bool audio, int width, int height, DateTime recordedFrom, DateTime recordedTo)
		{
			var d = Recorder(nvrUuid).Device(deviceId);
			var c = new SimCamera { Name = name, Device = d, Ptz = ptz, Audio = audio, Resolution = new Size(width, height), RecordedFrom = recordedFrom, RecordedTo = recordedTo };
			lock (d.Cameras) d.Cameras.Add(c);
			Core.Raise<EntityListAddDelegate>(d, cb => Core.WithString(c.Id, s => cb(s)));
			return c.Id;
		}
	}

	internal static unsafe partial class NativeMethods
	{
		static SimDataStore Store(int conn) => (SimDataStore)Core.Target(conn);

		/// <summary>Adds a data store's list callbacks, then reports its devices and text sources through them.</summary>
		public static void ListenDataStore(int conn, DeviceListAddDelegate deviceListAdd, TextSourceListAddDelegate textSourceListAdd, TextSourceListRemoveDelegate textSourceListRemove)
		{
			Core.Listen(conn, deviceListAdd, textSourceListAdd, textSourceListRemove);
			var ds = Store(conn);
			lock (ds.Devices) foreach (var d in ds.Devices) Core.RaiseOn<DeviceListAddDelegate>(conn, cb => Core.WithString(d.Id, s => cb(s)));
			lock (ds.TextSources) foreach (var t in ds.TextSources) Core.RaiseOn<TextSourceListAddDelegate>(conn, cb => Core.WithString(t.Id, s => cb(s)));
		}

		/// <summary>Connects a device's callbacks, then reports its entities; returns the connection (0 when unknown).</summary>
		public static int ConnectDevice(int dataStoreConn, string deviceId, DeviceInfoChangeDelegate infoChange, EntityListAddDelegate entityListAdd)
		{
			var d = Store(dataStoreConn)?.Device(deviceId);
			if (d == null) return 0;
			int conn = Core.Connect(Core.AccOf(dataStoreConn), d, infoChange, entityListAdd);
			lock (d.Cameras) foreach (var c in d.Cameras) Core.RaiseOn<EntityListAddDelegate>(conn, cb => Core.WithString(c.Id, s => cb(s)));
			return conn;
		}

		public static int GetEntityType(int deviceConn, string entityId) => ((SimDevice)Core.Target(deviceConn)).Camera(entityId) != null ? (int)EntityType.Camera : 0;

		public static eo OpenEntity(int deviceConn, string entityId) => new eo { h = Core.Add(((SimDevice)Core.Target(deviceConn)).Camera(entityId)) };

		public static int ConnectEntity(int deviceConn, eo* entity, params Delegate[] cbs) => Core.Connect(Core.AccOf(deviceConn), Core.Get<object>(entity->h), cbs);
	}
}
