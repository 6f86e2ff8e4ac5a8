/*
 * Tests manual recording and PTZ control on a device with two cameras. The cameras differ only in
 * the first flag passed to AddCamera, and only m_ptzId is given a preset. Commands go through the
 * SDK entity from Cam, and the results are read back from the simulated head via Head. Most
 * refusals come back as an AvgError, but manual-recording refusals arrive only through
 * ManualRecordError. The PTZ lock is per control center: a second instance sees it held and is
 * refused until the first releases it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Galrarel;
using Xunit;

namespace TorreVio.Tests
{
	public class CameraTests : SiteTest
	{
		readonly string m_deviceId, m_ptzId, m_fixedId;
		readonly IDevice m_device;

		public CameraTests()
		{
			SimulatedSite.AddUser(NvrUuid, "guard", "s3cret");
			m_deviceId = SimulatedSite.AddDevice(NvrUuid, "Dome");
			var t = DateTime.UtcNow;
			m_ptzId = SimulatedSite.AddCamera(NvrUuid, m_deviceId, "Dome PTZ", true, false, 640, 480, t.AddHours(-1), t);
			m_fixedId = SimulatedSite.AddCamera(NvrUuid, m_deviceId, "Dome fixed", false, false, 640, 480, t.AddHours(-1), t);
			// Preset 1, "Gate", is stored at pan 30, tilt -10, zoom 20, which PresetGoto
			// reproduces below.
			SimulatedSite.SetPtzPreset(NvrUuid, m_deviceId, m_ptzId, 1, "Gate", 30, -10, 20);
			m_device = WaitFor(() => Nvr.GetDevice(m_deviceId));
			// Cam casts GetEntity's result directly, so the constructor waits until the fixed
			// camera is known.
			WaitFor(() => m_device.GetEntity(m_fixedId));
		}

		IEntityCamera Cam(string id) => (IEntityCamera)m_device.GetEntity(id);
		/// <summary>
		/// Reads the PTZ state from the simulated camera itself, not through the SDK.
		/// </summary>
		SimPtz Head => SimulatedSite.Recorder(NvrUuid).Device(m_deviceId).Camera(m_ptzId).PtzState;

		[Fact]
		public void ManualRecordingStartsAndStopsAndIsRecorded()
		{
			Nvr.Login("guard", "s3cret");
			var states = new List<string>();
			var streamed = new List<IEvent>();
			IEventStreamer streamer = Acc.CreateEventStreamer();
			streamer.NewEvent += e => { lock (streamed) streamed.Add(e); };
			streamer.Start();
			IEntityCamera cam = Cam(m_fixedId);
			// Each entry reads "nvrUuid/deviceId/True" or ".../False".
			cam.ManualRecordStateChange += (nvr, dev, on) => states.Add(nvr + "/" + dev + "/" + on);
			Assert.Equal(AvgError.Success, cam.SetManualRecording(true));
			Assert.Equal(AvgError.Success, cam.SetManualRecording(false));
			Assert.True(WaitFor(() => states.Count == 2));
			Assert.Equal(new[] { NvrUuid + "/" + m_deviceId + "/True", NvrUuid + "/" + m_deviceId + "/False" }, states);
			Assert.True(WaitFor(() => { lock (streamed) return streamed.Count == 2; }));
			Assert.Equal("Dome", ((IEventDeviceRecordingStarted)streamed[0]).DeviceName);
			Assert.Equal(m_deviceId, ((IEventDeviceRecordingStopped)streamed[1]).DeviceId);
			streamer.Dispose();
		}

		[Fact]
		public void ManualRecordingRefusals()
		{
			var errors = new List<AvgError>();
			IEntityCamera cam = Cam(m_fixedId);
			cam.ManualRecordError += (nvr, dev, on, error) => errors.Add(error);
			// Not logged in: the call still returns Success, and the refusal arrives only as
			// ManualRecordError with NotAuthenticated.
			Assert.Equal(AvgError.Success, cam.SetManualRecording(true));
			Assert.True(WaitFor(() => errors.Count == 1));
			Nvr.Login("guard", "s3cret");
			// Stopping a recording that never started gives InvalidState, again only through the
			// event.
			Assert.Equal(AvgError.Success, cam.SetManualRecording(false));
			Assert.True(WaitFor(() => errors.Count == 2));
			Assert.Equal(new List<AvgError> { AvgError.NotAuthenticated, AvgError.InvalidState }, errors);
			SimulatedSite.SetOnline(NvrUuid, false);
			// An offline recorder is refused synchronously with Failure, and no refusal recorded
			// any event.
			Assert.Equal(AvgError.Failure, cam.SetManualRecording(true));
			Assert.Empty(SimulatedSite.Recorder(NvrUuid).Events);
		}

		[Fact]
		public void PtzCommandsMoveTheHead()
		{
			Nvr.Login("guard", "s3cret");
			var ptz = (IEntityPtz)Cam(m_ptzId);
			Assert.True(ptz.PtzControlsAvailable);
			Assert.True(ptz.Capabilities.HasFlag(PtzCapapabilities.HasPresets | PtzCapapabilities.HasAbsolutePanTilt));
			Assert.Equal("Gate", ptz.Presets.Single(p => p.index == 1).name);
			Assert.True(ptz.AcquirePtzControlsLock());
			Assert.True(ptz.HasPtzControlsLock);
			Assert.False(ptz.PtzControlsLocked);
			Assert.Equal(AvgError.Success, ptz.DoPtzPresetAction(PtzPresetAction.PresetGoto, 1));
			Assert.Equal((30f, -10f, 20f), (Head.Pan, Head.Tilt, Head.Zoom));
			ptz.PtzRelative(PtzMovement.PanTilt, 5, 5, 50, 1, 1, 1);
			// Only PanTilt is selected, so the zoom of 50 is ignored: pan 30+5, tilt -10+5, zoom
			// stays 20.
			Assert.Equal((35f, -5f, 20f), (Head.Pan, Head.Tilt, Head.Zoom));
			// Puts the head back at pan, tilt and zoom 0, the starting point for the field-of-view
			// move.
			ptz.PtzAbsolute(PtzMovement.PanTilt | PtzMovement.Zoom, 0, 0, 0, 1, 1, 1);
			ptz.PtzRelativeFov(new RectangleF(0.5f, 0.25f, 0.5f, 0.5f));   // right half, middle: pan right by a quarter of 60 degrees, zoom x2
			// The rectangle's vertical center is 0.25 + 0.5/2 = 0.5, the middle of the frame, so
			// tilt stays 0.
			Assert.Equal((15f, 0f, 10f), (Head.Pan, Head.Tilt, Head.Zoom));
			ptz.MovePanTilt(PanTiltDirection.Up, 1);
			ptz.MoveZoom(true);
			ptz.MoveIris(true);
			ptz.MoveFocus(true);
			// Lets the four continuous motions started above run for a moment.
			System.Threading.Thread.Sleep(50);
			// A discrete focus step is refused while the continuous focus motion runs; after
			// StopFocus the same call succeeds.
			Assert.Equal(AvgError.InvalidState, ptz.MoveFocusDiscrete(FocusDiscreteAction.Far));
			foreach (var stop in new Func<AvgError>[] { ptz.StopPanTilt, ptz.StopZoom, ptz.StopIris, ptz.StopFocus }) Assert.Equal(AvgError.Success, stop());
			Assert.Equal(15f, Head.Pan);
			// Up moved tilt but not pan, zoom grew past 10, iris rose, and MoveFocus(true) drove
			// focus below 0 and turned autofocus off.
			Assert.True(Head.Tilt > 0 && Head.Zoom > 10 && Head.Iris > 0 && Head.Focus < 0 && !Head.AutoFocus);
			float focus = Head.Focus;
			Assert.Equal(AvgError.Success, ptz.MoveFocusDiscrete(FocusDiscreteAction.Far));
			// One Far step adds exactly 1 to focus.
			Assert.Equal(focus + 1, Head.Focus);
			ptz.PtzContinuous(PtzMovement.Zoom, 1, 1, -1);
			// Only Zoom is selected, so the pan and tilt rates are 0 rather than the 1 passed in.
			Assert.Equal((0f, 0f), (Head.PanRate, Head.TiltRate));
			Assert.Equal(-1f, Head.ZoomRate);
			// A preset set here, and a pattern recorded and run.
			ptz.DoPtzPresetAction(PtzPresetAction.PresetSet, 2);
			Assert.Equal(new uint[] { 1, 2 }, ptz.Presets.Select(p => p.index));
			Assert.Equal(AvgError.Success, ptz.DoPtzPresetAction(PtzPresetAction.PresetClear, 2));
			Assert.Equal(AvgError.NotFound, ptz.DoPtzPresetAction(PtzPresetAction.PresetGoto, 2));
			// Pattern 1 records the absolute move to 90, 45. The head is then sent back to 0, 0,
			// and Run replays the pattern asynchronously, which is why the end position is waited
			// for.
			ptz.DoPtzPatternAction(PtzPatternAction.StartRecord, 1);
			ptz.PtzAbsolute(PtzMovement.PanTilt, 90, 45, 0, 1, 1, 1);
			ptz.DoPtzPatternAction(PtzPatternAction.StopRecord, 1);
			ptz.PtzAbsolute(PtzMovement.PanTilt, 0, 0, 0, 1, 1, 1);
			Assert.Equal(AvgError.Success, ptz.DoPtzPatternAction(PtzPatternAction.Run, 1));
			Assert.True(WaitFor(() => Head.Pan == 90 && Head.Tilt == 45));
			Assert.Equal(AvgError.Success, ptz.DisplayOSD());
			Assert.True(Head.Osd);
			Assert.True(ptz.ReleasePtzControlsLock());
			Assert.False(ptz.HasPtzControlsLock);
		}

		[Fact]
		public void PtzRefusals()
		{
			var ptz = (IEntityPtz)Cam(m_ptzId);
			Assert.False(ptz.AcquirePtzControlsLock());   // not logged in
			Nvr.Login("guard", "s3cret");
			Assert.Equal(AvgError.InvalidState, ptz.StopPanTilt());   // without the lock
			Assert.True(ptz.AcquirePtzControlsLock());
			// Preset index 0 is rejected as an invalid parameter, not as unknown.
			Assert.Equal(AvgError.InvalidParameter, ptz.DoPtzPresetAction(PtzPresetAction.PresetGoto, 0));
			// Pattern 3 was never recorded: running it is NotFound, and stopping a recording never
			// started is InvalidState.
			Assert.Equal(AvgError.NotFound, ptz.DoPtzPatternAction(PtzPatternAction.Run, 3));
			Assert.Equal(AvgError.InvalidState, ptz.DoPtzPatternAction(PtzPatternAction.StopRecord, 3));
			var fixedCam = (IEntityPtz)Cam(m_fixedId);
			Assert.False(fixedCam.PtzControlsAvailable);
			Assert.Equal(PtzCapapabilities.None, fixedCam.Capabilities);
			Assert.False(fixedCam.AcquirePtzControlsLock());
			Assert.Equal(AvgError.NotSupported, fixedCam.MoveZoom(true));
			// Another control center sees the lock held and is refused.
			using (var other = new GalrarelSdk().CreateInstance(new SdkInitParams { ServiceMode = true }))
			{
				INvr nvr2 = WaitFor(() => other.GetNvr(NvrUuid));
				nvr2.Login("guard", "s3cret");
				// The inner WaitFor yields the device, the outer one its PTZ camera on the second
				// instance.
				var ptz2 = (IEntityPtz)WaitFor(() => WaitFor(() => nvr2.GetDevice(m_deviceId))?.GetEntity(m_ptzId));
				Assert.True(ptz2.PtzControlsLocked);
				Assert.False(ptz2.AcquirePtzControlsLock());
				// With the lock held elsewhere the command is Busy, unlike InvalidState when
				// nobody holds it.
				Assert.Equal(AvgError.Busy, ptz2.MoveIris(false));
				ptz.ReleasePtzControlsLock();
				Assert.False(ptz2.PtzControlsLocked);
				Assert.True(ptz2.AcquirePtzControlsLock());
				// After the release, ptz2 holds the lock and the first instance now sees it as
				// locked.
				Assert.True(ptz.PtzControlsLocked);
			}
		}
	}
}
