/*
 * Defines CameraTest, which adds a device and a 320x240 camera recorded over a span starting at
 * T0, and tests stream groups and streams on such cameras. A group starts live and switches to
 * recorded playback once a position is set. Position, stepping, speed, bounds and repeat are
 * driven through the group, and its streams follow. Window streams paint into a WinForms control's
 * BackgroundImage and need the message loop pumped. Callback streams hand out frames on demand
 * through GetFrame or the Begin/End pair.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Galrarel;
using Xunit;

namespace TorreVio.Tests
{
	/// <summary>A site with cameras recorded from T0 (one frame each 100 ms).</summary>
	public abstract class CameraTest : SiteTest
	{
		protected static readonly DateTime T0 = new DateTime(2024, 5, 1, 8, 0, 0, DateTimeKind.Utc);
		/// <summary>
		/// Holds the id of the camera added most recently; each AddCamera call overwrites it.
		/// </summary>
		protected string CameraId;

		/// <summary>
		/// Adds a device, waits for the recorder to report it, then adds a camera on it recorded
		/// from `from` (T0 by default) for `seconds`. Returns the camera's entity once the device
		/// exposes it.
		/// </summary>
		protected IEntity AddCamera(string name, bool audio = false, double seconds = 10, DateTime? from = null)
		{
			string dev = SimulatedSite.AddDevice(NvrUuid, name);
			IDevice d = WaitFor(() => Nvr.GetDevice(dev));
			DateTime f = from ?? T0;
			CameraId = SimulatedSite.AddCamera(NvrUuid, dev, name, false, audio, 320, 240, f, f.AddSeconds(seconds));
			return WaitFor(() => d.GetEntity(CameraId));
		}
	}

	public class StreamTests : CameraTest
	{
		[Fact]
		public void GroupStartsLiveThenPlaysTheRecording()
		{
			using (IStreamGroup g = Acc.CreateStreamGroup())
			using (Acc.CreateStreamCallback(g, AddCamera("Hall")))
			{
				// A new group stays live until a position is set.
				Assert.Equal(PlaybackMode.Live, g.Mode);
				int info = 0, time = 0;
				g.InfoChanged += () => info++;
				g.TimeChanged += () => time++;
				// Setting a position switches to recorded playback, leaves the group paused and
				// raises one InfoChanged.
				Assert.Equal(AvgError.Success, g.SetCurrentPosition(T0.AddSeconds(1)));
				Assert.Equal(PlaybackMode.Recorded, g.Mode);
				Assert.True(WaitFor(() => info == 1));
				Assert.True(g.IsPaused);
				Assert.Equal(T0.AddSeconds(1), g.CurrentPosition);
				g.GetCurrentTimeBounds(out DateTime min, out DateTime max);
				Assert.Equal((T0, T0.AddSeconds(10)), (min, max));
				// Each step moves one 100 ms frame: 1.0 s becomes 1.1 s, then two steps back give
				// 0.9 s.
				g.Step(true);
				Assert.Equal(T0.AddSeconds(1.1), g.CurrentPosition);
				g.Step(false);
				g.Step(false);
				Assert.Equal(T0.AddSeconds(0.9), g.CurrentPosition);
				g.Speed = 4;
				g.Play();
				Assert.False(g.IsPaused);
				// Returns once time is non-zero, or 0 after the timeout. This is the baseline for
				// the next check.
				int before = WaitFor(() => time);
				Assert.True(WaitFor(() => g.CurrentPosition >= T0.AddSeconds(2)));
				Assert.True(WaitFor(() => time > before));
				g.Pause();
				Assert.True(g.IsPaused);
				DateTime at = g.CurrentPosition;
				// While paused, the position stays the same over 250 ms.
				Thread.Sleep(250);
				Assert.Equal(at, g.CurrentPosition);
			}
		}

		[Fact]
		public void PositionStaysWithinTheRecordedRangeAndBounds()
		{
			using (IStreamGroup g = Acc.CreateStreamGroup())
			using (Acc.CreateStreamCallback(g, AddCamera("Hall")))
			using (IStreamCallback yard = Acc.CreateStreamCallback(g, AddCamera("Yard", from: T0.AddSeconds(20))))
			{
				// -5 s lies before every recording, so the call fails and the group stays live.
				Assert.Equal(AvgError.NotFound, g.SetCurrentPosition(T0.AddSeconds(-5)));
				Assert.Equal(PlaybackMode.Live, g.Mode);
				// Bounds clamp the position; playing to the end pauses there, or wraps with Repeat.
				Assert.Equal(AvgError.Success, g.SetCurrentPositionWithBounds(T0.AddSeconds(2), T0.AddSeconds(2.3), T0.AddSeconds(1)));
				Assert.Equal(T0.AddSeconds(2), g.CurrentPosition);
				g.Play();
				Assert.True(WaitFor(() => g.IsPaused));
				Assert.Equal(T0.AddSeconds(2.3), g.CurrentPosition);
				g.Repeat = true;
				g.Play();
				// With Repeat, playback wraps back below 2.3 s and keeps playing.
				Assert.True(WaitFor(() => g.CurrentPosition < T0.AddSeconds(2.3)));
				Assert.False(g.IsPaused);
				g.Pause();
				// Unfocused: all cameras' range; focused: its camera's only.
				Assert.Equal(AvgError.Success, g.SetCurrentPosition(T0.AddSeconds(15)));
				g.GetCurrentTimeBounds(out DateTime min, out DateTime max);
				// Hall covers 0 to 10 s and Yard 20 to 30 s, so the unfocused bounds span 0 to 30
				// s, and 15 s, in the gap, is accepted.
				Assert.Equal((T0, T0.AddSeconds(30)), (min, max));
				g.FocusedStream = yard;
				// Focused on Yard, 5 s is outside its 20 to 30 s range.
				Assert.Equal(AvgError.NotFound, g.SetCurrentPosition(T0.AddSeconds(5)));
				Assert.Equal(AvgError.Success, g.SetCurrentPosition(T0.AddSeconds(25)));
				g.GetCurrentTimeBounds(out min, out max);
				Assert.Equal((T0.AddSeconds(20), T0.AddSeconds(30)), (min, max));
			}
		}

		[Fact]
		public void WindowShowsTheVideoWithOverlaysWhileEnabled()
		{
			// The recording runs from an hour ago for two hours, so the current time lies inside
			// it.
			IEntity cam = AddCamera("Door", seconds: 7200, from: DateTime.UtcNow.AddHours(-1));
			using (IStreamGroup g = Acc.CreateStreamGroup())
			using (IStreamWindow w = Acc.CreateStreamWindow(g, cam))
			using (var control = new Control { Size = new Size(160, 120) })
			{
				// A null entity throws NullReferenceException from both factory methods.
				Assert.Throws<NullReferenceException>(() => Acc.CreateStreamWindow(g, null));
				Assert.Throws<NullReferenceException>(() => Acc.CreateStreamCallback(g, null));
				GC.Collect();
				GC.WaitForPendingFinalizers(); // the half-built streams' finalizers release nothing
				// Reading Handle creates the control's native window before the stream is attached
				// to it.
				var handle = control.Handle;
				w.StreamControl = control;
				w.Overlays = Overlay.RecordingSymbol | Overlay.ImageTime;
				w.Enable = true;
				// The window paints through the message loop, so the test pumps until an image
				// appears.
				Assert.True(Pump(() => control.BackgroundImage != null));
				var bmp = (Bitmap)control.BackgroundImage;
				Assert.Equal(control.ClientSize, bmp.Size);
				// With the RecordingSymbol overlay, the pixel 8 from the right edge and 8 from the
				// top is red.
				Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(bmp.Width - 8, 8).ToArgb());
				w.Enable = false;
				// Disabling the stream clears the control's background image.
				Assert.True(Pump(() => control.BackgroundImage == null));
			}
		}

		/// <summary>
		/// Pumps messages every 10 ms for up to 5 s, then checks the condition one last time for
		/// the result.
		/// </summary>
		static bool Pump(Func<bool> done)
		{
			var end = DateTime.UtcNow.AddSeconds(5);
			while (!done() && DateTime.UtcNow < end) { Application.DoEvents(); Thread.Sleep(10); }
			return done();
		}

		[Fact]
		public void CallbackGivesTheFrameAtTheGroupsPosition()
		{
			using (IStreamGroup g = Acc.CreateStreamGroup())
			using (IStreamCallback s = Acc.CreateStreamCallback(g, AddCamera("Desk", audio: true)))
			{
				s.StreamFrameType = MediaCoding.Jpeg;
				s.OutputSize = new Size(160, 120);
				s.EncodeQuality = 0.5f;
				bool audio = false;
				s.AudioAvailable += () => audio = true;
				s.Enable = true;
				Assert.True(WaitFor(() => audio));
				Assert.True(s.AudioOutPresent);
				// 3.25 s lies between two frames; the frame stamped 3.2 s is delivered.
				g.SetCurrentPosition(T0.AddSeconds(3.25));
				using (var f = (IFrameImage)s.GetFrame(TimeSpan.FromSeconds(5)))
				{
					Assert.Equal(MediaCoding.Jpeg, f.Type);
					Assert.Equal(T0.AddSeconds(3.2), f.Timestamp);
					using (var img = Image.FromStream(f.GetAsStream())) Assert.Equal(new Size(160, 120), img.Size);
				}
				Assert.Equal(new Rectangle(0, 0, 320, 240), s.SourceImageDimensions);
				// The pixel rectangle (160, 0, 160, 120) on the 320x240 source normalizes to (0.5,
				// 0, 0.5, 0.5).
				s.DisplayedSourceRect = new Rectangle(160, 0, 160, 120);
				Assert.Equal(new RectangleF(0.5f, 0, 0.5f, 0.5f), s.DisplayedSourceRectF);
				Assert.True(s.AudioPresent);
				s.EnableAudio = true;
				Assert.True(s.EnableAudio);
				// After audio is enabled, AudioOutPresent reads false, though it was true before.
				Assert.False(s.AudioOutPresent);
				// A start before the recording is moved to T0 and an end at 4.05 s to the 4.0 s
				// frame. Both return true, while a start past the end returns false.
				Assert.True(s.AdjustPlaybackStartTime(T0.AddSeconds(-3), out DateTime start));
				Assert.Equal(T0, start);
				Assert.True(s.AdjustPlaybackEndTime(T0.AddSeconds(4.05), out DateTime end));
				Assert.Equal(T0.AddSeconds(4), end);
				Assert.False(s.AdjustPlaybackStartTime(T0.AddSeconds(11), out start));
			}
		}

		[Fact]
		public void GetFrameTimesOutCancelsAndSkipsWithoutQueueing()
		{
			using (IStreamGroup g = Acc.CreateStreamGroup())
			using (IStreamCallback s = Acc.CreateStreamCallback(g, AddCamera("Lab")))
			{
				// The Lab camera has no audio, so setting EnableAudio leaves it false.
				s.EnableAudio = true;
				Assert.False(s.EnableAudio);
				// Not enabled: no frame comes.
				var sw = Stopwatch.StartNew();
				// With the stream disabled, GetFrame waits out its timeout and returns null. The
				// 150 ms check allows for timer slack.
				Assert.Null(s.GetFrame(TimeSpan.FromMilliseconds(200)));
				Assert.True(sw.ElapsedMilliseconds >= 150);
				IAsyncResult pending = s.BeginGetFrame(TimeSpan.FromSeconds(5), null, null);
				// A pending request can be cancelled once: End then yields null, and a second
				// cancel returns false.
				Assert.True(s.CancelGetFrame(pending));
				Assert.Null(s.EndGetFrame(pending));
				Assert.False(s.CancelGetFrame(pending));
				s.QueueingEnabled = false;
				IAsyncResult skipped = s.BeginGetFrame(TimeSpan.FromSeconds(5), null, null);
				// With queueing off, the request completes at once and End yields null.
				Assert.True(skipped.CompletedSynchronously);
				Assert.Null(s.EndGetFrame(skipped));
				s.QueueingEnabled = true;
				s.Enable = true;
				var done = new ManualResetEventSlim();
				// The callback signals done, and the state object comes back as AsyncState. A
				// request that has already completed can no longer be cancelled.
				IAsyncResult ok = s.BeginGetFrame(TimeSpan.FromSeconds(5), r => done.Set(), "state");
				Assert.True(done.Wait(5000));
				Assert.Equal("state", ok.AsyncState);
				Assert.False(s.CancelGetFrame(ok));
				using (IFrame f = s.EndGetFrame(ok)) Assert.Equal(MediaCoding.Raw, f.Type);
			}
		}
	}
}
