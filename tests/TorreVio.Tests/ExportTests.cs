/*
 * Exports recordings from the simulated recorder to JPEG and native files and opens native files
 * as file archives. The constructor sets up three cameras on two devices with staggered recording
 * windows against m_t0. Native exports cover t0+10 to t0+50 minutes, so only some cameras have
 * footage in range. Watch collects every ProgressChanged state, and Last waits until a given state
 * is the latest seen. Some bad parameters are refused by Start itself, while others only end the
 * running export in Error. Every temp file is deleted on Dispose, after the base cleanup.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using Galrarel;
using Xunit;

namespace TorreVio.Tests
{
	public class ExportTests : SiteTest
	{
		readonly DateTime m_t0 = DateTime.UtcNow.AddHours(-2);
		readonly string m_door, m_yard, m_camA, m_camB, m_camC;
		readonly List<string> m_files = new List<string>();

		public ExportTests()
		{
			m_door = SimulatedSite.AddDevice(NvrUuid, "Door");
			m_yard = SimulatedSite.AddDevice(NvrUuid, "Yard");
			// Recording windows: A t0 to t0+1h, B t0+30m to t0+2h, C t0+1.5h to t0+2h.
			m_camA = SimulatedSite.AddCamera(NvrUuid, m_door, "Door A", true, false, 320, 240, m_t0, m_t0.AddHours(1));
			m_camB = SimulatedSite.AddCamera(NvrUuid, m_door, "Door B", false, true, 640, 480, m_t0.AddMinutes(30), m_t0.AddHours(2));
			m_camC = SimulatedSite.AddCamera(NvrUuid, m_yard, "Yard", false, false, 320, 240, m_t0.AddHours(1.5), m_t0.AddHours(2));
		}

		public override void Dispose() { base.Dispose(); foreach (string f in m_files) File.Delete(f); }

		/// <summary>
		/// GetTempFileName creates an empty file; it is listed so Dispose deletes it.
		/// </summary>
		string TempFile() { string f = Path.GetTempFileName(); m_files.Add(f); return f; }

		ExportParamsNative Native(params string[] cams)
		{
			// Range t0+10m to t0+50m: A covers all of it, B only from t0+30m, C none of it.
			var p = new ExportParamsNative { FilePath = TempFile(), DataStoreUuid = NvrUuid, StartTime = m_t0.AddMinutes(10), EndTime = m_t0.AddMinutes(50) };
			p.CameraIds.AddRange(cams);
			return p;
		}

		/// <summary>Waits for the export to end (Stopped, Completed or Error).</summary>
		static ExportState Ended(IExport x) => WaitFor(() => x.State > ExportState.Paused ? x.State : ExportState.Idle);

		/// <summary>
		/// The handler runs on the core's side, so the list is locked here and in every reader.
		/// </summary>
		static List<(ExportState, ExportProgress)> Watch(IExport x)
		{
			var seen = new List<(ExportState, ExportProgress)>();
			x.ProgressChanged += (s, p) => { lock (seen) seen.Add((s, p)); };
			return seen;
		}

		static (ExportState, ExportProgress) Last(List<(ExportState, ExportProgress)> seen, ExportState end)
		{
			Assert.True(WaitFor(() => { lock (seen) return seen.Count > 0 && seen.Last().Item1 == end; }));
			lock (seen) return seen.Last();
		}

		[Fact]
		public void ExportWritesJpegImageAndArchive()
		{
			// t0+1h lies inside B's window, and the frame is written at 160x120, not the camera's
			// 640x480.
			var jpeg = new ExportParamsJpeg { FilePath = TempFile(), DataStoreUuid = NvrUuid, CameraId = m_camB, Timestamp = m_t0.AddHours(1), Resolution = new Size(160, 120) };
			Assert.True(jpeg.IsValid);
			Assert.Equal(ExportType.Jpeg, jpeg.Type);
			Assert.Equal(".jpg", jpeg.DefaultExtension);
			using (IExport x = Acc.CreateExport(jpeg))
			{
				Assert.Equal(AvgError.Success, x.Start());
				Assert.Equal(ExportState.Completed, Ended(x));
			}
			using (Image img = Image.FromFile(jpeg.FilePath))
			{
				Assert.Equal(ImageFormat.Jpeg.Guid, img.RawFormat.Guid);
				Assert.Equal(new Size(160, 120), img.Size);
			}

			ExportParamsNative native = Native(m_camA, m_camB, m_camC);
			Assert.True(native.IsValid);
			Assert.Equal(ExportType.Native, native.Type);
			using (IExport x = Acc.CreateExport(native))
			{
				var seen = Watch(x);
				Assert.Equal(AvgError.Success, x.Start());
				ExportProgress end = Last(seen, ExportState.Completed).Item2;
				Assert.Equal(100, end.percent);
				Assert.Equal(2, end.count); // the yard camera recorded nothing in the range
				// written matches the file's actual size on disk, and the final Progress agrees.
				Assert.Equal((ulong)new FileInfo(native.FilePath).Length, end.written);
				Assert.Equal(end.written, x.Progress.written);
				// At least one Running report fell strictly between 0 and 100 percent.
				lock (seen) Assert.Contains(seen, e => e.Item1 == ExportState.Running && e.Item2.percent > 0 && e.Item2.percent < 100);
			}
		}

		[Fact]
		public void OpenedArchiveHoldsTheExportedCameras()
		{
			// Only A and C are exported, and C has nothing in range, so the archive holds the door
			// device with A alone.
			ExportParamsNative native = Native(m_camA, m_camC);
			using (IExport x = Acc.CreateExport(native)) { x.Start(); Assert.Equal(ExportState.Completed, Ended(x)); }
			var added = new List<(string, string)>();
			Acc.FileArchiveListAdd += (ds, nvr) => { lock (added) added.Add((ds, nvr)); };
			// Opening reports the archive through FileArchiveListAdd with its own uuid and the
			// recorder it came from.
			Assert.Equal(AvgError.Success, Acc.OpenFileArchive(native.FilePath));
			var (uuid, nvrUuid) = WaitFor(() => { lock (added) return added.FirstOrDefault(); });
			Assert.Equal(NvrUuid, nvrUuid);
			IFileArchive archive = Acc.GetFileArchive(uuid);
			Assert.True(archive.IsOpen);
			Assert.Equal(native.FilePath, archive.FileArchivePath);
			Assert.Equal(DataStoreClass.FileArchive, archive.Class);
			IDevice door = WaitFor(() => archive.GetDevice(m_door));
			Assert.Equal(EntityType.Camera, WaitFor(() => door.GetEntity(m_camA)).Type);
			Assert.Null(door.GetEntity(m_camB));
			Assert.Null(archive.GetDevice(m_yard));
			ExportParamsNative fromArchive = Native(m_camA);
			fromArchive.DataStoreUuid = uuid;
			using (IRequestor req = Acc.CreateRequestor())
			using (IExport running = Acc.CreateExport(fromArchive))
			{
				(AvgError e, IFrame f)? got = null;
				req.ResultFrameReceived += (id, e, f) => got = (e, f);
				var p = new RequestParams { DataStoreUuid = uuid, DeviceId = m_camA, Timestamp = m_t0.AddMinutes(20), TimestampRoundMode = QueryMatch.Closest, Resolution = new Size(160, 120) };
				req.Query(1, p);
				// A Closest query at t0+20m, inside A's exported range, returns a frame stamped
				// exactly then.
				Assert.Equal(m_t0.AddMinutes(20), WaitFor(() => got).Value.f.Timestamp);
				int changed = 0;
				archive.InfoChanged += () => Interlocked.Increment(ref changed);
				var hold = new ManualResetEventSlim();
				Core.Post(() => hold.Wait(5000)); // keeps the core busy so the export still runs when the archive closes
				Assert.Equal(AvgError.Success, running.Start());
				// Close succeeds while the export is still held up by the blocked core.
				Assert.Equal(AvgError.Success, archive.Close());
				hold.Set();
				Assert.True(WaitFor(() => changed > 0));
				Assert.False(archive.IsOpen);
				Assert.Equal(AvgError.InvalidState, archive.Close());
				Assert.Equal(ExportState.Stopped, Ended(running)); // closing ends the archive's jobs
				got = null;
				req.Query(2, p);
				// Queries against a closed archive fail with NotFound.
				Assert.Equal(AvgError.NotFound, WaitFor(() => got).Value.e);
			}
			// A closed archive is unknown to new exports: Start fails straight away.
			using (IExport x = Acc.CreateExport(fromArchive)) Assert.Equal(AvgError.NotFound, x.Start());
		}

		[Fact]
		public void PauseResumeAndStop()
		{
			using (IExport x = Acc.CreateExport(Native(m_camA, m_camB, m_camC)))
			{
				// Pause before Start gives InvalidState.
				Assert.Equal(AvgError.InvalidState, x.Pause());
				Assert.Equal(AvgError.Success, x.Start());
				Assert.Equal(AvgError.Success, x.Pause());
				Assert.Equal(ExportState.Paused, x.State);
				double percent = x.Progress.percent;
				Thread.Sleep(100);
				// Progress does not move while paused.
				Assert.Equal(percent, x.Progress.percent);
				Assert.Equal(AvgError.Success, x.Resume());
				Assert.Equal(ExportState.Completed, Ended(x));
				Assert.Equal(100, x.Progress.percent);
			}
			using (IExport x = Acc.CreateExport(Native(m_camA, m_camB, m_camC)))
			{
				var seen = Watch(x);
				x.Start();
				Assert.Equal(AvgError.Success, x.Stop());
				Last(seen, ExportState.Stopped);
				Thread.Sleep(100);
				Assert.Equal(ExportState.Stopped, x.State);
				Assert.True(x.Progress.percent < 100);
				// A stopped export can neither be resumed nor started again.
				Assert.Equal(AvgError.InvalidState, x.Resume());
				Assert.Equal(AvgError.InvalidState, x.Start());
			}
		}

		[Fact]
		public void InvalidParamsAndFailingWriteEndInError()
		{
			// Both are invalid: one names no camera, the other has a zero-length range because
			// EndTime equals StartTime.
			ExportParamsNative noCameras = Native(), noRange = Native(m_camA);
			noRange.EndTime = noRange.StartTime;
			var noPath = new ExportParamsJpeg { DataStoreUuid = NvrUuid, CameraId = m_camA, Timestamp = m_t0 };
			foreach (ExportParams p in new ExportParams[] { noCameras, noRange, noPath })
			{
				Assert.False(p.IsValid);
				using (IExport x = Acc.CreateExport(p))
				{
					var seen = Watch(x);
					// Invalid parameters are refused by Start and also reported as an Error state,
					// with Error set to InvalidParameter.
					Assert.Equal(AvgError.InvalidParameter, x.Start());
					Last(seen, ExportState.Error);
					Assert.Equal(AvgError.InvalidParameter, x.Error);
				}
			}
			// An unknown camera is caught by Start itself.
			using (IExport x = Acc.CreateExport(Native("no-such-camera"))) Assert.Equal(AvgError.NotFound, x.Start());

			// m_t0 minus an hour is before A's recording begins, so no frame exists.
			var notRecorded = new ExportParamsJpeg { FilePath = TempFile(), DataStoreUuid = NvrUuid, CameraId = m_camA, Timestamp = m_t0.AddHours(-1) };
			ExportParamsNative noDir = Native(m_camA);
			// A file in a freshly named directory that does not exist.
			noDir.FilePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "x" + noDir.DefaultExtension);
			foreach (var (p, error) in new[] { ((ExportParams)notRecorded, AvgError.NotFound), (noDir, AvgError.Failure) })
			{
				using (IExport x = Acc.CreateExport(p))
				{
					// Both pass Start; the failure shows only when the running export ends in
					// Error.
					Assert.Equal(AvgError.Success, x.Start());
					Assert.Equal(ExportState.Error, Ended(x));
					Assert.Equal(error, x.Error);
				}
			}
		}

		[Fact]
		public void PathThatIsNotAnArchiveFails()
		{
			// A path that does not exist gives NotFound; an existing file that is empty or plain
			// text gives Failure.
			Assert.Equal(AvgError.NotFound, Acc.OpenFileArchive(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".tva")));
			string empty = TempFile(), text = TempFile();
			File.WriteAllText(text, "not an archive\n");
			Assert.Equal(AvgError.Failure, Acc.OpenFileArchive(empty));
			Assert.Equal(AvgError.Failure, Acc.OpenFileArchive(text));
		}
	}
}
