/*
 * STAND-IN for the cameras' and devices' changes, manual recording and PTZ heads (see SimDevices.cs).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorreVio;

namespace Galrarel
{
	internal partial class SimCamera
	{
		public bool ManualRecording;
		public readonly SimPtz PtzState = new SimPtz();
	}

	/// <summary>A pan/tilt/zoom position, named when it is a preset.</summary>
	internal class SimPtzPosition { public string Name; public float Pan, Tilt, Zoom; }

	/// <summary>A camera's PTZ head: its position, the movements running since Since, its presets, patterns and lock.</summary>
	internal class SimPtz
	{
		const float Speed = 50;    // units a second at full speed
		public float Pan, Tilt, Zoom, Iris, Focus, PanRate, TiltRate, ZoomRate, IrisRate, FocusRate;
		public bool AutoFocus = true, Osd;
		public int Lock;           // the core instance holding the lock, 0 when free
		public byte RecordingPattern;
		public DateTime Since = DateTime.UtcNow;
		public readonly SortedDictionary<byte, SimPtzPosition> Presets = new SortedDictionary<byte, SimPtzPosition>();
		public readonly Dictionary<byte, List<SimPtzPosition>> Patterns = new Dictionary<byte, List<SimPtzPosition>>();

		/// <summary>Applies the running movements up to now.</summary>
		public void Settle()
		{
			float s = (float)(DateTime.UtcNow - Since).TotalSeconds * Speed;
			Since = DateTime.UtcNow;
			Pan += PanRate * s; Tilt += TiltRate * s; Zoom += ZoomRate * s; Iris += IrisRate * s; Focus += FocusRate * s;
		}

		public SimPtzPosition Position(string name) => new SimPtzPosition { Name = name, Pan = Pan, Tilt = Tilt, Zoom = Zoom };

		public AvgError Move(PtzMovement m, float pan, float tilt, float zoom)
		{
			if (m.HasFlag(PtzMovement.PanTilt)) { Pan = pan; Tilt = tilt; PanRate = TiltRate = 0; }
			if (m.HasFlag(PtzMovement.Zoom)) { Zoom = zoom; ZoomRate = 0; }
			return AvgError.Success;
		}

		public AvgError GoTo(SimPtzPosition p) => Move(PtzMovement.PanTilt | PtzMovement.Zoom, p.Pan, p.Tilt, p.Zoom);
	}

	public static unsafe partial class SimulatedSite
	{
		static SimCamera Camera(string nvrUuid, string deviceId, string cameraId) => Recorder(nvrUuid).Device(deviceId).Camera(cameraId);

		/// <summary>Renames a device; raises its info change.</summary>
		public static void RenameDevice(string nvrUuid, string deviceId, string name)
		{
			var d = Recorder(nvrUuid).Device(deviceId);
			d.Name = name;
			Core.Raise<DeviceInfoChangeDelegate>(d, cb => cb());
		}

		/// <summary>Renames a camera; raises its info change.</summary>
		public static void RenameCamera(string nvrUuid, string deviceId, string cameraId, string name)
		{
			var c = Camera(nvrUuid, deviceId, cameraId);
			c.Name = name;
			Core.Raise<EntityInfoChangeDelegate>(c, cb => cb());
		}

		/// <summary>Sets a preset of a PTZ camera: its index, name and position.</summary>
		public static void SetPtzPreset(string nvrUuid, string deviceId, string cameraId, byte index, string name, float pan, float tilt, float zoom)
		{
			var p = Camera(nvrUuid, deviceId, cameraId).PtzState;
			lock (p) p.Presets[index] = new SimPtzPosition { Name = name, Pan = pan, Tilt = tilt, Zoom = zoom };
		}
	}

	internal static unsafe partial class NativeMethods
	{
		static SimCamera Cam(int conn) => (SimCamera)Core.Target(conn);
		static bool LoggedIn(SimCamera c, int acc) { var r = (SimRecorder)c.Device.Store; lock (r.Sessions) return r.Sessions.ContainsKey(acc); }

		/// <summary>Sends a manual recording request (Failure when the recorder is offline). The recorder answers through the
		/// callbacks: the state change on every connection to the camera, or its refusal on the caller's.</summary>
		public static int SetManualRecording(int conn, bool record)
		{
			var c = Cam(conn);
			var r = (SimRecorder)c.Device.Store;
			if (!r.Online) return (int)AvgError.Failure;
			lock (c)
			{
				AvgError error = !LoggedIn(c, Core.AccOf(conn)) ? AvgError.NotAuthenticated : c.ManualRecording == record ? AvgError.InvalidState : AvgError.Success;
				if (error != AvgError.Success)
				{
					Core.RaiseOn<ManualRecordErrorDelegate>(conn, cb => Core.WithString(r.Uuid, n => Core.WithString(c.Device.Id, d => cb(n, d, record, (AvgError_t)error))));
					return (int)AvgError.Success;
				}
				c.ManualRecording = record;
				var type = record ? EventType.DeviceRecordingStarted : EventType.DeviceRecordingStopped;
				var e = new SimEvent { Type = type, Name = type.ToString(), Message = "Manual recording " + (record ? "started" : "stopped") + " on " + c.Name };
				e.Fields["DeviceId"] = c.Device.Id;
				e.Fields["DeviceName"] = c.Device.Name;
				e.Fields["EventTimeStamp"] = e.Time;
				r.Record(e);
				Core.Raise<ManualRecordStateChangeDelegate>(c, cb => Core.WithString(r.Uuid, n => Core.WithString(c.Device.Id, d => cb(n, d, record))));
			}
			return (int)AvgError.Success;
		}

		// Every capability but aux, for which there is no command.
		const PtzCapapabilities PtzAll = (PtzCapapabilities)0x3FFFF & ~PtzCapapabilities.HasAux;

		public static bool GetPtzAvailable(int conn) => Cam(conn).Ptz;
		public static int GetPtzCapabilities(int conn) => (int)(Cam(conn).Ptz ? PtzAll : PtzCapapabilities.None);
		public static List<KeyValuePair<uint, string>> GetPtzPresets(int conn) { var p = Cam(conn).PtzState; lock (p) return p.Presets.Select(x => new KeyValuePair<uint, string>(x.Key, x.Value.Name)).ToList(); }

		/// <summary>Locks the camera's PTZ for the caller's core instance: it must have PTZ, the user be logged in and no other instance hold it.</summary>
		public static bool AcquirePtzLock(int conn)
		{
			var c = Cam(conn);
			int acc = Core.AccOf(conn);
			lock (c.PtzState)
			{
				if (!c.Ptz || !LoggedIn(c, acc) || c.PtzState.Lock != 0 && c.PtzState.Lock != acc) return false;
				c.PtzState.Lock = acc;
				return true;
			}
		}

		public static void ReleasePtzLock(int conn) { var p = Cam(conn).PtzState; lock (p) if (p.Lock == Core.AccOf(conn)) p.Lock = 0; }
		public static bool GetPtzLockHeld(int conn) => Cam(conn).PtzState.Lock == Core.AccOf(conn);
		public static bool GetPtzLockedByOther(int conn) { int holder = Cam(conn).PtzState.Lock; return holder != 0 && holder != Core.AccOf(conn); }

		/// <summary>Runs a PTZ command: the camera must have PTZ and the caller's core instance hold its lock. A pattern being recorded keeps each position reached.</summary>
		static int Ptz(int conn, Func<SimPtz, AvgError> command)
		{
			var c = Cam(conn);
			var p = c.PtzState;
			lock (p)
			{
				if (!c.Ptz) return (int)AvgError.NotSupported;
				if (p.Lock != Core.AccOf(conn)) return (int)(p.Lock == 0 ? AvgError.InvalidState : AvgError.Busy);
				p.Settle();
				AvgError e = command(p);
				if (e == AvgError.Success && p.RecordingPattern != 0) p.Patterns[p.RecordingPattern].Add(p.Position(null));
				return (int)e;
			}
		}

		// PanTiltDirection 0..7 row by row: up-left, up, up-right, left, right, down-left, down, down-right.
		static readonly int[] s_panOf = { -1, 0, 1, -1, 1, -1, 0, 1 }, s_tiltOf = { 1, 1, 1, 0, 0, -1, -1, -1 };

		public static int PtzMovePanTilt(int conn, int direction, float velocity) => Ptz(conn, p =>
		{
			if (direction < 0 || direction > 7) return AvgError.InvalidParameter;
			p.PanRate = s_panOf[direction] * velocity;
			p.TiltRate = s_tiltOf[direction] * velocity;
			return AvgError.Success;
		});

		public static int PtzStopPanTilt(int conn) => Ptz(conn, p => { p.PanRate = p.TiltRate = 0; return AvgError.Success; });

		/// <summary>Runs the movements named at the given rates; the others stop.</summary>
		public static int PtzContinuous(int conn, int movement, float pan, float tilt, float zoom) => Ptz(conn, p =>
		{
			bool panTilt = ((PtzMovement)movement).HasFlag(PtzMovement.PanTilt);
			p.PanRate = panTilt ? pan : 0;
			p.TiltRate = panTilt ? tilt : 0;
			p.ZoomRate = ((PtzMovement)movement).HasFlag(PtzMovement.Zoom) ? zoom : 0;
			return AvgError.Success;
		});

		// The simulated head reaches a position at once: the speeds only pace a real one.
		public static int PtzRelative(int conn, int movement, float pan, float tilt, float zoom, float panSpeed, float tiltSpeed, float zoomSpeed) =>
			Ptz(conn, p => p.Move((PtzMovement)movement, p.Pan + pan, p.Tilt + tilt, p.Zoom + zoom));
		public static int PtzAbsolute(int conn, int movement, float pan, float tilt, float zoom, float panSpeed, float tiltSpeed, float zoomSpeed) =>
			Ptz(conn, p => p.Move((PtzMovement)movement, pan, tilt, zoom));

		/// <summary>Centres the view on a region of it (x, y, width, height as fractions of the view) and zooms until the region fills it.</summary>
		public static int PtzRelativeFov(int conn, float x, float y, float width, float height) => Ptz(conn, p =>
		{
			if (width <= 0 || height <= 0) return AvgError.InvalidParameter;
			float magnification = 1 + p.Zoom / 10, fov = 60 / magnification;   // degrees seen across at this zoom
			return p.Move(PtzMovement.PanTilt | PtzMovement.Zoom, p.Pan + (x + width / 2 - 0.5f) * fov, p.Tilt + (0.5f - y - height / 2) * fov,
				10 * (magnification / Math.Max(width, height) - 1));
		});

		public static int PtzMoveIris(int conn, float rate) => Ptz(conn, p => { p.IrisRate = rate; return AvgError.Success; });
		public static int PtzMoveZoom(int conn, float rate) => Ptz(conn, p => { p.ZoomRate = rate; return AvgError.Success; });
		public static int PtzMoveFocus(int conn, float rate) => Ptz(conn, p => { p.FocusRate = rate; if (rate != 0) p.AutoFocus = false; return AvgError.Success; });

		/// <summary>One focus step near or far, or auto focus; refused while the head pans, tilts or zooms.</summary>
		public static int PtzFocusDiscrete(int conn, int action) => Ptz(conn, p =>
		{
			if (p.PanRate != 0 || p.TiltRate != 0 || p.ZoomRate != 0) return AvgError.InvalidState;
			var a = (FocusDiscreteAction)action;
			p.AutoFocus = a == FocusDiscreteAction.AutoFocus;
			p.Focus += a == FocusDiscreteAction.Near ? -1 : a == FocusDiscreteAction.Far ? 1 : 0;
			return AvgError.Success;
		});

		public static int PtzPreset(int conn, int action, byte index) => Ptz(conn, p =>
		{
			if (index == 0) return AvgError.InvalidParameter;
			bool known = p.Presets.TryGetValue(index, out var preset);
			switch ((PtzPresetAction)action)
			{
				case PtzPresetAction.PresetSet: p.Presets[index] = p.Position(known ? preset.Name : "Preset " + index); return AvgError.Success;
				case PtzPresetAction.PresetClear: return p.Presets.Remove(index) ? AvgError.Success : AvgError.NotFound;
				case PtzPresetAction.PresetGoto: return known ? p.GoTo(preset) : AvgError.NotFound;
			}
			return AvgError.InvalidParameter;
		});

		/// <summary>A pattern is the positions the head reaches while it is recorded; running it visits them in turn.</summary>
		public static int PtzPattern(int conn, int action, byte index) => Ptz(conn, p =>
		{
			if (index == 0) return AvgError.InvalidParameter;
			switch ((PtzPatternAction)action)
			{
				case PtzPatternAction.StartRecord: p.Patterns[index] = new List<SimPtzPosition>(); p.RecordingPattern = index; return AvgError.Success;
				case PtzPatternAction.StopRecord: if (p.RecordingPattern != index) return AvgError.InvalidState; p.RecordingPattern = 0; return AvgError.Success;
				case PtzPatternAction.Run:
					if (!p.Patterns.TryGetValue(index, out var steps)) return AvgError.NotFound;
					for (int i = 0; i < steps.Count; i++) { var step = steps[i]; Core.Post(() => { lock (p) { p.Settle(); p.GoTo(step); } }, 50 * (i + 1)); }
					return AvgError.Success;
			}
			return AvgError.InvalidParameter;
		});

		public static int PtzDisplayOsd(int conn) => Ptz(conn, p => { p.Osd = true; return AvgError.Success; });
	}
}
