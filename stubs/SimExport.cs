/*
 * STAND-IN for the native core's export jobs and file archives (see SimulatedSite.cs).
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using TorreVio;

namespace Galrarel
{
	internal class SimExportParams { public ExportType Type; public string Path, DataStoreUuid; public string[] CameraIds; public DateTime From, To; public Size Size; }

	/// <summary>An opened archive file: a data store of copies of the exported devices and cameras.</summary>
	internal class SimFileArchive : SimDataStore { public string Path, NvrUuid; public bool Open = true; public SimFileArchive() { Class = 2; } }

	/// <summary>An export job: one step per camera (an archive record) or the single image, on the dispatch thread.</summary>
	internal unsafe class SimExport
	{
		const int StepMs = 20;
		public SimExportParams P;
		public ExportState State;
		public AvgError Error;
		public IExport.ExportProgress_t Progress;
		SimDataStore m_store;
		public SimDataStore Store => m_store;
		List<SimCamera> m_cams;
		readonly HashSet<string> m_devices = new HashSet<string>();
		FileStream m_file;
		int m_done, m_run;

		public int Start()
		{
			lock (this)
			{
				if (State != ExportState.Idle) return (int)AvgError.InvalidState;
				AvgError e = Resolve();
				if (e != AvgError.Success) { End(ExportState.Error, e); return (int)e; }
				State = ExportState.Running;
				Raise();
				Schedule();
				return 0;
			}
		}

		AvgError Resolve()
		{
			if (string.IsNullOrEmpty(P.Path) || P.CameraIds.Length == 0 || P.Type == ExportType.Native && P.From >= P.To) return AvgError.InvalidParameter;
			m_store = NativeMethods.FindStore(P.DataStoreUuid);
			m_cams = P.CameraIds.Select(id => m_store?.Devices.SelectMany(d => d.Cameras).FirstOrDefault(c => c.Id == id)).ToList();
			return m_store == null || m_cams.Contains(null) ? AvgError.NotFound : AvgError.Success;
		}

		public int Pause() { lock (this) { if (State != ExportState.Running) return (int)AvgError.InvalidState; m_run++; State = ExportState.Paused; Raise(); return 0; } }
		public int Resume() { lock (this) { if (State != ExportState.Paused) return (int)AvgError.InvalidState; State = ExportState.Running; Raise(); Schedule(); return 0; } }
		public int Stop() { lock (this) { if (State != ExportState.Running && State != ExportState.Paused) return (int)AvgError.InvalidState; m_run++; End(ExportState.Stopped, AvgError.Success); return 0; } }

		void Schedule() { int run = ++m_run; Core.Post(() => Step(run), StepMs); }

		void Step(int run)
		{
			lock (this)
			{
				if (run != m_run || State != ExportState.Running) return;
				try
				{
					if (m_file == null) m_file = new FileStream(P.Path, FileMode.Create, FileAccess.Write);
					SimCamera c = m_cams[m_done];
					if (P.Type == ExportType.Jpeg)
					{
						if (P.From < c.RecordedFrom || P.From > c.RecordedTo) { End(ExportState.Error, AvgError.NotFound); return; }
						using (Bitmap bmp = c.Render(P.From, P.Size.IsEmpty ? c.Resolution : P.Size)) bmp.Save(m_file, ImageFormat.Jpeg);
						Progress.count++;
					}
					else
					{
						if (m_done == 0) Write(SimArchive.Magic, "store\t" + ((m_store as SimFileArchive)?.NvrUuid ?? m_store.Uuid));
						DateTime from = c.RecordedFrom > P.From ? c.RecordedFrom : P.From, to = c.RecordedTo < P.To ? c.RecordedTo : P.To;
						if (from < to)
						{
							if (m_devices.Add(c.Device.Id)) Write(string.Join("\t", "device", c.Device.Id, c.Device.Name));
							Write(string.Join("\t", "camera", c.Device.Id, c.Id, c.Ptz, c.Audio, c.Resolution.Width, c.Resolution.Height, from.Ticks, to.Ticks, c.Name));
							Progress.count++;
						}
					}
					m_file.Flush();
					Progress.written = m_file.Length;
					Progress.percent = 100.0 * ++m_done / m_cams.Count;
				}
				catch (Exception) { End(ExportState.Error, AvgError.Failure); return; }
				if (m_done == m_cams.Count) End(ExportState.Completed, AvgError.Success);
				else { Raise(); Schedule(); }
			}
		}

		void Write(params string[] lines) { byte[] b = Encoding.UTF8.GetBytes(string.Concat(lines.Select(l => l + "\n"))); m_file.Write(b, 0, b.Length); }

		void End(ExportState state, AvgError error)
		{
			State = state;
			Error = error;
			m_file?.Dispose();
			m_file = null;
			Raise();
		}

		/// <summary>Reports the state and progress of now to the export's callbacks.</summary>
		void Raise()
		{
			var st = (IExport.ExportState_t)State;
			var pr = Progress;
			Core.Raise<ExportUpdateDelegate>(this, cb => { var s = st; var p = pr; cb(&s, &p); });
		}
	}

	/// <summary>The archive file: a text manifest of the source recorder, devices and cameras with their time ranges.</summary>
	internal static class SimArchive
	{
		public const string Magic = "TorreVio archive 1";

		/// <summary>Rebuilds the data store of an archive file; null when the file is not an archive.</summary>
		public static SimFileArchive Read(string path)
		{
			string[] lines = File.ReadAllLines(path);
			if (lines.Length < 2 || lines[0] != Magic) return null;
			var a = new SimFileArchive { Path = path };
			try
			{
				foreach (string[] f in lines.Skip(1).Select(l => l.Split('\t')))
				{
					if (f[0] == "store") a.NvrUuid = f[1];
					else if (f[0] == "device") a.Devices.Add(new SimDevice { Id = f[1], Name = f[2], Store = a });
					else if (f[0] == "camera")
					{
						SimDevice d = a.Device(f[1]) ?? throw new FormatException("camera of an unknown device");
						d.Cameras.Add(new SimCamera { Device = d, Id = f[2], Ptz = bool.Parse(f[3]), Audio = bool.Parse(f[4]), Resolution = new Size(int.Parse(f[5]), int.Parse(f[6])),
							RecordedFrom = new DateTime(long.Parse(f[7]), DateTimeKind.Utc), RecordedTo = new DateTime(long.Parse(f[8]), DateTimeKind.Utc), Name = f[9] });
					}
					else return null;
				}
			}
			catch (Exception) { return null; } // a malformed record
			return a.NvrUuid == null ? null : a;
		}
	}

	internal static unsafe partial class NativeMethods
	{
		/// <summary>A recorder or an open file archive; null when unknown or closed.</summary>
		internal static SimDataStore FindStore(string uuid) => SimulatedSite.Recorder(uuid) ?? Core.All<SimDataStore>().FirstOrDefault(d => d.Uuid == uuid && (d as SimFileArchive)?.Open != false);

		public static void SetExportParams(SysExportParamsT* p, int type, string path, string dataStoreUuid, string[] cameraIds, DateTime from, DateTime to, Size size)
		{
			p->h = Core.Add(new SimExportParams { Type = (ExportType)type, Path = path, DataStoreUuid = dataStoreUuid, CameraIds = cameraIds, From = from, To = to, Size = size });
		}

		/// <summary>Creates an export job of the params, which it takes over.</summary>
		public static gm CreateExport(SysExportParamsT* p)
		{
			var x = new SimExport { P = Core.Get<SimExportParams>(p->h) };
			Core.Remove(p->h);
			return new gm { h = Core.Add(x) };
		}

		/// <summary>Stops the job if it still runs and drops it.</summary>
		public static void ReleaseExport(gm* export)
		{
			Core.Get<SimExport>(export->h)?.Stop();
			Core.Remove(export->h);
		}

		/// <summary>Opens an archive file as a data store of the core instance; FileArchiveListAdd follows.</summary>
		public static int OpenFileArchive(AccT* acc, string path)
		{
			if (!File.Exists(path)) return (int)AvgError.NotFound;
			SimFileArchive a = SimArchive.Read(path);
			if (a == null) return (int)AvgError.Failure;
			Core.Add(a);
			Core.RaiseOn<FileArchiveListAddDelegate>(Core.Get<SimCore>(acc->h).Conn, cb => Core.WithString(a.Uuid, d => Core.WithString(a.NvrUuid, n => cb(d, n))));
			return 0;
		}

		static SimFileArchive Arc(int conn) => (SimFileArchive)Core.Target(conn);
		public static bool GetFileArchiveOpen(int conn) => Arc(conn).Open;
		public static string GetFileArchivePath(int conn) => Arc(conn).Path;

		public static int CloseFileArchive(int conn)
		{
			SimFileArchive a = Arc(conn);
			lock (a) { if (!a.Open) return (int)AvgError.InvalidState; a.Open = false; }
			foreach (SimExport x in Core.All<SimExport>().Where(x => x.Store == a)) x.Stop();
			Core.Raise<FileArchiveInfoChangeDelegate>(a, cb => cb());
			return 0;
		}
	}
}
