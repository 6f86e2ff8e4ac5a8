/*
 * Checks that devices, cameras and text sources added on the simulated site are reported through
 * the INvr and IDevice list events and found by id. Renames raise InfoChanged on the device and
 * the camera. A removed text source stays usable as an object but reports itself invalid and
 * deleted.
 */
using System;
using System.Collections.Generic;
using Galrarel;
using Xunit;

namespace TorreVio.Tests
{
	public class DeviceTests : SiteTest
	{
		[Fact]
		public void DevicesAndCamerasAreReportedAndFound()
		{
			var devices = new List<string>();
			Nvr.DeviceListAdd += devices.Add;
			string deviceId = SimulatedSite.AddDevice(NvrUuid, "Door");
			// Devices are looked up only after DeviceListAdd has reported the id.
			Assert.True(WaitFor(() => devices.Contains(deviceId)));
			IDevice device = Nvr.GetDevice(deviceId);
			var entities = new List<string>();
			device.EntityListAdd += entities.Add;
			string camId = SimulatedSite.AddCamera(NvrUuid, deviceId, "Door cam", false, false, 640, 480, DateTime.UtcNow.AddHours(-1), DateTime.UtcNow);
			Assert.True(WaitFor(() => entities.Contains(camId)));
			IEntity cam = device.GetEntity(camId);
			Assert.Equal(EntityType.Camera, cam.Type);
			// The camera's ParentDevice is the same IDevice object the NVR hands out.
			Assert.Same(device, cam.ParentDevice);
			Assert.Null(Nvr.GetDevice("no-such-device"));
			Assert.Null(device.GetEntity("no-such-camera"));
			Assert.Equal(DataStoreClass.Nvr, Nvr.Class);
			int deviceChanges = 0, camChanges = 0;
			device.InfoChanged += () => deviceChanges++;
			cam.InfoChanged += () => camChanges++;
			SimulatedSite.RenameDevice(NvrUuid, deviceId, "Front door");
			SimulatedSite.RenameCamera(NvrUuid, deviceId, camId, "Front door cam");
			// Each rename raises exactly one InfoChanged on its own object.
			Assert.True(WaitFor(() => deviceChanges == 1 && camChanges == 1));
		}

		[Fact]
		public void TextSourcesAreReportedFoundAndRemoved()
		{
			var added = new List<string>();
			var removed = new List<string>();
			Nvr.TextSourceAdd += added.Add;
			Nvr.TextSourceRemove += removed.Add;
			string id = SimulatedSite.AddTextSource(NvrUuid, "Till 1");
			Assert.True(WaitFor(() => added.Contains(id)));
			ITextSource ts = Nvr.GetTextSource(id);
			Assert.True(ts.Valid);
			Assert.Equal(id, ts.TextSourceId);
			Assert.Equal("Till 1", ts.Name);
			Assert.Equal(NvrUuid, ts.ReportingNvrUuid);
			Assert.Equal(NvrUuid, ts.ReportingDataStoreUuid);
			Assert.Equal(TextSourceState.Enabled, ts.State);
			Assert.Null(Nvr.GetTextSource("no-such-text-source"));
			int changes = 0;
			ts.InfoChanged += () => changes++;
			SimulatedSite.RemoveTextSource(NvrUuid, id);
			// Removal both fires TextSourceRemove and raises one InfoChanged on the existing
			// object.
			Assert.True(WaitFor(() => removed.Contains(id) && changes == 1));
			Assert.Null(Nvr.GetTextSource(id));
			Assert.False(ts.Valid);
			// The object outlives the removal: Valid turns false and State becomes
			// DeletedWithData.
			Assert.Equal(TextSourceState.DeletedWithData, ts.State);
		}
	}
}
