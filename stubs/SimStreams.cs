/*
 * STAND-IN for the native core's streams: stream groups that play the cameras' recordings, streams
 * that draw the cameras' frames into a window or hand them out on request, and single-frame requests.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TorreVio;
using PixelFormat = System.Drawing.Imaging.PixelFormat;

namespace Galrarel
{
	internal partial class SimCamera
	{
		/// <summary>A recording holds one frame per interval, at RecordedFrom + k * FrameInterval up to RecordedTo.</summary>
		public static readonly TimeSpan FrameInterval = TimeSpan.FromMilliseconds(100);

		/// <summary>The recorded frame matching t by m; false when there is none.</summary>
		public bool FrameTime(DateTime t, QueryMatch m, out DateTime ft)
		{
			long n = FrameInterval.Ticks, last = (RecordedTo - RecordedFrom).Ticks / n, d = (t - RecordedFrom).Ticks;
			long fl = d >= 0 ? d / n : -((-d + n - 1) / n), i;
			bool exact = d == fl * n;
			switch (m)
			{
				case QueryMatch.Equal: i = exact ? fl : -1; break;
				case QueryMatch.Less: i = Math.Min(exact ? fl - 1 : fl, last); break;
				case QueryMatch.LessOrEqual: i = Math.Min(fl, last); break;
				case QueryMatch.Greater: i = Math.Max(fl + 1, 0); break;
				case QueryMatch.GreaterOrEqual: i = Math.Max(exact ? fl : fl + 1, 0); break;
				default: i = Math.Max(0, Math.Min(last, (d - fl * n) * 2 <= n ? fl : fl + 1)); break;
			}
			ft = RecordedFrom.AddTicks(i * n);
			return RecordedTo >= RecordedFrom && i >= 0 && i <= last;
		}

		/// <summary>Draws the picture at t, cropped to view (normalized), scaled to size and decoded sampling every step-th pixel, with the overlays asked for.</summary>
		public Bitmap Draw(DateTime t, RectangleF view, Size size, Overlay overlays, out Rectangle roi, int step)
		{
			roi = Rectangle.Round(new RectangleF(view.X * Resolution.Width, view.Y * Resolution.Height, view.Width * Resolution.Width, view.Height * Resolution.Height));
			if (size.IsEmpty) size = roi.Size;
			var bmp = new Bitmap(Math.Max(1, size.Width), Math.Max(1, size.Height), PixelFormat.Format32bppRgb);
			using (var full = Render(t, Resolution))
			using (var g = Graphics.FromImage(bmp)) g.DrawImage(full, new Rectangle(Point.Empty, bmp.Size), roi, GraphicsUnit.Pixel);
			if (step > 1) Sample(bmp, step);
			using (var g = Graphics.FromImage(bmp))
			{
				var text = new List<string>();
				if ((overlays & Overlay.DeviceName) != 0) text.Add(Device.Name);
				if ((overlays & Overlay.CameraLocation) != 0) text.Add(Name);
				if ((overlays & Overlay.ImageTime) != 0) text.Add(t.ToString("u"));
				using (var font = new Font(FontFamily.GenericSansSerif, Math.Max(6, bmp.Height / 20f)))
					g.DrawString(string.Join("\n", text), font, Brushes.Yellow, 2, bmp.Height - (font.Height + 1) * text.Count);
				if ((overlays & Overlay.RecordingSymbol) != 0 && t >= RecordedFrom && t <= RecordedTo)
					g.FillRectangle(Brushes.Red, bmp.Width - 12, 4, 8, 8);
			}
			return bmp;
		}

		/// <summary>Gives each pixel the value of the sampled pixel at the start of its step-by-step block.</summary>
		static void Sample(Bitmap bmp, int step)
		{
			var bits = bmp.LockBits(new Rectangle(Point.Empty, bmp.Size), ImageLockMode.ReadWrite, PixelFormat.Format32bppRgb);
			int w = bits.Stride / 4;
			var px = new int[w * bmp.Height];
			System.Runtime.InteropServices.Marshal.Copy(bits.Scan0, px, 0, px.Length);
			for (int y = 0; y < bmp.Height; y++) for (int x = 0; x < bmp.Width; x++) px[y * w + x] = px[(y - y % step) * w + x - x % step];
			System.Runtime.InteropServices.Marshal.Copy(px, 0, bits.Scan0, px.Length);
			bmp.UnlockBits(bits);
		}

		/// <summary>A frame at t: raw (32 bits a pixel, B G R and a pad byte) or Jpeg of the given quality.</summary>
		public SimFrame Frame(DateTime t, RectangleF view, Size size, Overlay overlays, MediaCoding coding, float quality, int step)
		{
			using (var bmp = Draw(t, view, size, overlays, out Rectangle roi, step))
			{
				var f = new SimFrame { Time = t, Coding = coding == MediaCoding.Jpeg ? coding : MediaCoding.Raw, Size = bmp.Size, SourceRoi = roi, SourceSize = Resolution, Exposure = FrameInterval };
				if (f.Coding == MediaCoding.Jpeg)
				{
					var ms = new MemoryStream();
					var ps = new EncoderParameters(1);
					ps.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)Math.Round(quality * 100));
					bmp.Save(ms, ImageCodecInfo.GetImageEncoders().First(e => e.FormatID == ImageFormat.Jpeg.Guid), ps);
					f.Data = ms.ToArray();
				}
				else
				{
					var bits = bmp.LockBits(new Rectangle(Point.Empty, bmp.Size), ImageLockMode.ReadOnly, PixelFormat.Format32bppRgb);
					f.Data = new byte[bmp.Width * 4 * bmp.Height];
					for (int y = 0; y < bmp.Height; y++) System.Runtime.InteropServices.Marshal.Copy(bits.Scan0 + y * bits.Stride, f.Data, y * bmp.Width * 4, bmp.Width * 4);
					bmp.UnlockBits(bits);
				}
				return f;
			}
		}
	}

	internal class SimFrame
	{
		public DateTime Time;
		public MediaCoding Coding;
		public byte[] Data;
		public Size Size, SourceSize;
		public Rectangle SourceRoi;
		public TimeSpan Exposure;
	}

	/// <summary>A stream group: live, or playing the recordings of its streams' cameras.</summary>
	internal class SimStreamGroup
	{
		public PlaybackMode Mode;
		public DateTime Pos, Min, Max;
		public bool Paused = true, Repeat;
		public double Speed = 1;
		public int Conn;
		public SimStream Focused;
		public readonly List<SimStream> Streams = new List<SimStream>();
		int m_gen;

		IEnumerable<SimCamera> Cameras { get { lock (this) return Focused != null ? new[] { Focused.Camera } : Streams.Select(s => s.Camera).ToArray(); } }
		SimCamera Lead => Focused?.Camera ?? Cameras.FirstOrDefault();
		public DateTime Position { get { lock (this) return Mode == PlaybackMode.Live ? DateTime.UtcNow : Pos; } }

		/// <summary>The recorded range of the focused camera, else of all the cameras.</summary>
		bool Range(out DateTime from, out DateTime to)
		{
			var cams = Cameras.ToList();
			from = cams.Count == 0 ? DateTime.UtcNow : cams.Min(c => c.RecordedFrom);
			to = cams.Count == 0 ? DateTime.UtcNow : cams.Max(c => c.RecordedTo);
			return cams.Count > 0;
		}

		public AvgError Seek(DateTime min, DateTime max, DateTime t)
		{
			if (min > max) return AvgError.InvalidParameter;
			if (!Range(out DateTime from, out DateTime to) || max < from || min > to) return AvgError.NotFound;
			lock (this)
			{
				bool wasLive = Mode == PlaybackMode.Live;
				Mode = PlaybackMode.Recorded;
				Min = min > from ? min : from;
				Max = max < to ? max : to;
				Pos = t < Min ? Min : t > Max ? Max : t;
				Paused = true;
				m_gen++;
				if (wasLive) Core.Raise<StreamGroupInfoChangeDelegate>(this, cb => cb());
				Core.Raise<StreamGroupTimeChangeDelegate>(this, cb => cb());
			}
			return AvgError.Success;
		}

		public AvgError Seek(DateTime t) => Range(out DateTime from, out DateTime to) && t >= from && t <= to ? Seek(from, to, t) : AvgError.NotFound;

		public void Bounds(out DateTime min, out DateTime max)
		{
			Range(out min, out max);
			lock (this)
				if (Mode == PlaybackMode.Recorded) { min = Min; max = Max; }
				else max = DateTime.UtcNow;
		}

		public void Play()
		{
			lock (this)
			{
				if (Mode == PlaybackMode.Live || !Paused) return;
				Paused = false;
				int gen = ++m_gen;
				Core.Post(() => Tick(gen), (int)SimCamera.FrameInterval.TotalMilliseconds);
			}
		}

		public void Pause() { lock (this) if (Mode == PlaybackMode.Recorded) { Paused = true; m_gen++; } }

		public void Step(bool fwd)
		{
			lock (this)
			{
				if (Mode == PlaybackMode.Live) return;
				Pause();
				var cam = Lead;
				DateTime t = Pos + (fwd ? SimCamera.FrameInterval : -SimCamera.FrameInterval);
				if (cam != null && !cam.FrameTime(Pos, fwd ? QueryMatch.Greater : QueryMatch.Less, out t)) return;
				Pos = t < Min ? Min : t > Max ? Max : t;
				Core.Raise<StreamGroupTimeChangeDelegate>(this, cb => cb());
			}
		}

		/// <summary>Advances a playing recording by one tick at Speed; at an end it repeats or pauses. Stops with the group's connection.</summary>
		void Tick(int gen)
		{
			lock (this)
			{
				if (gen != m_gen || Core.Target(Conn) != this) return;
				Pos = Pos.AddTicks((long)(SimCamera.FrameInterval.Ticks * Speed));
				if (Pos > Max || Pos < Min)
				{
					bool atEnd = Pos > Max;
					if (Repeat) Pos = atEnd ? Min : Max;
					else { Pos = atEnd ? Max : Min; Paused = true; }
				}
				Core.Raise<StreamGroupTimeChangeDelegate>(this, cb => cb());
				if (!Paused) Core.Post(() => Tick(gen), (int)SimCamera.FrameInterval.TotalMilliseconds);
			}
		}

		public void Focus(SimStream s) { lock (this) Focused = s; Core.Raise<StreamGroupInfoChangeDelegate>(this, cb => cb()); }
	}

	/// <summary>A stream of one camera in a group: draws into its window, or answers frame requests, once a frame interval while enabled.</summary>
	internal unsafe class SimStream
	{
		public SimStreamGroup Group;
		public SimCamera Camera;
		public int Conn;
		public bool Enabled, Audio, AudioOut;
		public Overlay Overlays;
		public RectangleF View = new RectangleF(0, 0, 1, 1);
		public Control Window;
		public readonly List<Req> Pending = new List<Req>();
		int m_gen;

		public class Req { public uint Id; public MediaCoding Coding; public Size Size; public float Quality; public QueryResponseFrameDelegate Cb; }

		public bool AudioOutPresent => Camera.Audio && Group.Mode == PlaybackMode.Live;

		public void Enable(bool on)
		{
			lock (this)
			{
				if (on == Enabled) return;
				Enabled = on;
				int gen = ++m_gen;
				if (on) Core.Post(() => Tick(gen));
				else Show(null);
			}
			if (on && Camera.Audio) Core.Raise<StreamAudioAvailableDelegate>(this, cb => cb());
			if (on && AudioOutPresent) Core.Raise<StreamAudioOutAvailableDelegate>(this, cb => cb());
		}

		/// <summary>One frame interval: the frame at the group's position goes to the window and the pending requests.</summary>
		void Tick(int gen)
		{
			List<Req> reqs;
			Control window;
			lock (this)
			{
				if (gen != m_gen || Core.Target(Conn) != this) return;
				Core.Post(() => Tick(gen), (int)SimCamera.FrameInterval.TotalMilliseconds);
				reqs = Pending.ToList();
				window = Window;
			}
			DateTime t = Group.Position;
			if (Group.Mode == PlaybackMode.Recorded && !Camera.FrameTime(t, QueryMatch.LessOrEqual, out t)) return;
			if (window != null && window.IsHandleCreated && !window.IsDisposed) Show(Camera.Draw(t, View, window.ClientSize, Overlays, out _, NativeMethods.Sampling(Conn)));
			foreach (var r in reqs.Where(r => Cancel(r.Id)))
			{
				var f = new cn { h = Core.Add(Camera.Frame(t, View, r.Size, Overlays, r.Coding, r.Quality, NativeMethods.Sampling(Conn))) };
				r.Cb(r.Id, (AvgError_t)AvgError.Success, &f);
			}
		}

		/// <summary>Sets the window's picture on the window's own thread.</summary>
		void Show(Bitmap bmp)
		{
			var w = Window;
			if (w == null || !w.IsHandleCreated || w.IsDisposed) { bmp?.Dispose(); return; }
			w.BeginInvoke((MethodInvoker)delegate { var old = w.BackgroundImage; w.BackgroundImage = bmp; old?.Dispose(); });
		}

		public void Request(Req r, int timeoutMs)
		{
			lock (this) Pending.Add(r);
			if (timeoutMs >= 0) Core.Post(() => { if (Cancel(r.Id)) r.Cb(r.Id, (AvgError_t)AvgError.Timeout, null); }, timeoutMs);
		}

		public bool Cancel(uint id) { lock (this) return Pending.RemoveAll(p => p.Id == id) > 0; }
	}

	internal static unsafe partial class NativeMethods
	{
		#region Streams
		/// <summary>The sampling step of a connection's core instance as its decompression bias says: Low 3, Medium 2, High and Max 1.</summary>
		internal static int Sampling(int conn) => Math.Max(1, (int)(Core.Get<SimCore>(Core.AccOf(conn))?.Bias ?? 0));
		public static az OpenStreamFactory(AccT* acc) => new az { h = Core.Add(Core.Get<SimCore>(acc->h)) };

		static SimStreamGroup Group(StreamGroupRef* g) => Core.Get<SimStreamGroup>(g->h);
		public static StreamGroupRef CreateStreamGroup(az* factory) => new StreamGroupRef { h = Core.Add(new SimStreamGroup()) };
		public static int ConnectStreamGroup(AccT* acc, StreamGroupRef* g, params Delegate[] cbs) => Group(g).Conn = Core.Connect(acc->h, Group(g), cbs);
		public static int SeekStreamGroup(StreamGroupRef* g, DateTime t) => (int)Group(g).Seek(t);
		public static int SeekStreamGroup(StreamGroupRef* g, DateTime min, DateTime max, DateTime t) => (int)Group(g).Seek(min, max, t);
		public static void GetStreamGroupBounds(StreamGroupRef* g, out DateTime min, out DateTime max) => Group(g).Bounds(out min, out max);
		public static DateTime GetStreamGroupPosition(StreamGroupRef* g) => Group(g).Position;
		public static void PlayStreamGroup(StreamGroupRef* g) => Group(g).Play();
		public static void PauseStreamGroup(StreamGroupRef* g) => Group(g).Pause();
		public static bool GetStreamGroupPaused(StreamGroupRef* g) => Group(g).Mode == PlaybackMode.Recorded && Group(g).Paused;
		public static void StepStreamGroup(StreamGroupRef* g, bool fwd) => Group(g).Step(fwd);
		public static double GetStreamGroupSpeed(StreamGroupRef* g) => Group(g).Speed;
		public static void SetStreamGroupSpeed(StreamGroupRef* g, double speed) => Group(g).Speed = speed;
		public static bool GetStreamGroupRepeat(StreamGroupRef* g) => Group(g).Repeat;
		public static void SetStreamGroupRepeat(StreamGroupRef* g, bool repeat) => Group(g).Repeat = repeat;
		public static void SetStreamGroupFocus(StreamGroupRef* g, int streamConn) => Group(g).Focus(streamConn == 0 ? null : Stream(streamConn));

		static SimStream Stream(int conn) => (SimStream)Core.Target(conn);
		/// <summary>Opens a stream of the camera behind an entity connection in a group.</summary>
		public static ft CreateStream(az* factory, StreamGroupRef* g, int cameraConn)
		{
			var s = new SimStream { Group = Group(g), Camera = (SimCamera)Core.Target(cameraConn) };
			lock (s.Group) s.Group.Streams.Add(s);
			return new ft { h = Core.Add(s) };
		}
		public static int ConnectStream(AccT* acc, ft* stream, params Delegate[] cbs) { var s = Core.Get<SimStream>(stream->h); return s.Conn = Core.Connect(acc->h, s, cbs); }
		public static void ReleaseStream(ft* stream)
		{
			var s = Core.Get<SimStream>(stream->h);
			s.Enable(false);
			lock (s.Group) { s.Group.Streams.Remove(s); if (s.Group.Focused == s) s.Group.Focused = null; }
			Core.Remove(stream->h);
		}
		public static bool GetStreamEnabled(int conn) => Stream(conn).Enabled;
		public static void SetStreamEnabled(int conn, bool on) => Stream(conn).Enable(on);
		public static Size GetStreamSourceSize(int conn) => Stream(conn).Camera.Resolution;
		public static RectangleF GetStreamView(int conn) => Stream(conn).View;
		public static void SetStreamView(int conn, RectangleF view) => Stream(conn).View = view;
		public static Overlay GetStreamOverlays(int conn) => Stream(conn).Overlays;
		public static void SetStreamOverlays(int conn, Overlay overlays) => Stream(conn).Overlays = overlays;
		public static bool GetStreamAudioPresent(int conn) => Stream(conn).Camera.Audio;
		public static bool GetStreamAudio(int conn) => Stream(conn).Audio;
		public static void SetStreamAudio(int conn, bool on) => Stream(conn).Audio = on && Stream(conn).Camera.Audio;
		public static bool GetStreamAudioOutPresent(int conn) => Stream(conn).AudioOutPresent;
		public static bool GetStreamAudioOut(int conn) => Stream(conn).AudioOut;
		public static void SetStreamAudioOut(int conn, bool on) => Stream(conn).AudioOut = on && Stream(conn).AudioOutPresent;
		public static void SetStreamWindow(int conn, Control window) => Stream(conn).Window = window;
		/// <summary>The first recorded frame at or after t (start) or the last at or before t (end).</summary>
		public static bool AdjustStreamTime(int conn, DateTime t, bool start, out DateTime adjusted) => Stream(conn).Camera.FrameTime(t, start ? QueryMatch.GreaterOrEqual : QueryMatch.LessOrEqual, out adjusted);
		/// <summary>Asks for the stream's next frame; cb gets it, or Timeout after timeoutMs (none when negative).</summary>
		public static void RequestStreamFrame(int conn, uint id, MediaCoding coding, Size size, float quality, int timeoutMs, QueryResponseFrameDelegate cb) =>
			Stream(conn).Request(new SimStream.Req { Id = id, Coding = coding, Size = size, Quality = quality, Cb = cb }, timeoutMs);
		public static bool CancelStreamFrame(int conn, uint id) => Stream(conn)?.Cancel(id) ?? false;
		#endregion

		#region Frames
		static SimFrame Frame(cn* f) => Core.Get<SimFrame>(f->h);
		public static int GetFrameCoding(cn* f) => (int)Frame(f).Coding;
		public static ulong GetFrameBufferSize(cn* f) => (ulong)Frame(f).Data.Length;
		public static byte[] GetFrameData(cn* f) => (byte[])Frame(f).Data.Clone();
		public static DateTime GetFrameTime(cn* f) => Frame(f).Time;
		public static Size GetFrameSize(cn* f) => Frame(f).Size;
		public static Size GetFrameSourceSize(cn* f) => Frame(f).SourceSize;
		public static Rectangle GetFrameSourceRoi(cn* f) => Frame(f).SourceRoi;
		public static TimeSpan GetFrameExposure(cn* f) => Frame(f).Exposure;
		#endregion

		#region Frame requests
		public static int ConnectRequestor(AccT* acc, QueryResponseFrameDelegate cb) => Core.Connect(acc->h, null, cb);

		/// <summary>Finds the camera (or the device's first camera) in the data store and answers with its frame, live or at the rounded time.</summary>
		public static void RequestFrame(int conn, uint id, RequestParams p)
		{
			SimDataStore ds = FindStore(string.IsNullOrEmpty(p.DataStoreUuid) ? p.NvrUuid : p.DataStoreUuid);
			SimCamera cam = null;
			if (ds != null) lock (ds.Devices) cam = ds.Devices.SelectMany(d => d.Cameras).FirstOrDefault(c => c.Id == p.DeviceId || c.Device.Id == p.DeviceId);
			DateTime t = DateTime.UtcNow, max = p.TimestampMax == default ? DateTime.MaxValue : p.TimestampMax;
			bool found = cam != null && (p.Live || cam.FrameTime(p.Timestamp, p.TimestampRoundMode, out t) && t >= p.TimestampMin && t <= max);
			Size size = p.Resolution;
			if (found && p.AspectCorrected && !size.IsEmpty)
			{
				double k = Math.Min((double)size.Width / cam.Resolution.Width, (double)size.Height / cam.Resolution.Height);
				size = new Size((int)Math.Round(cam.Resolution.Width * k), (int)Math.Round(cam.Resolution.Height * k));
			}
			Core.RaiseOn<QueryResponseFrameDelegate>(conn, cb =>
			{
				var r = new cn { h = found ? Core.Add(cam.Frame(t, new RectangleF(0, 0, 1, 1), size, Overlay.None, MediaCoding.Raw, 0, Sampling(conn))) : 0 };
				cb(id, (AvgError_t)(found ? AvgError.Success : AvgError.NotFound), found ? &r : null);
			});
		}
		#endregion
	}
}
