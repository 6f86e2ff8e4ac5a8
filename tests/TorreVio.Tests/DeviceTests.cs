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
			Assert.True(WaitFor(() => devices.Contains(deviceId)));
			IDevice device = Nvr.GetDevice(deviceId);
			var entities = new List<string>();
			device.EntityListAdd += entities.Add;
			string camId = SimulatedSite.AddCamera(NvrUuid, deviceId, "Door cam", false, false, 640, 480, DateTime.UtcNow.AddHours(-1), DateTime.UtcNow);
			Assert.True(WaitFor(() => entities.Contains(camId)));
			IEntity cam = device.GetEntity(camId);
			Assert.Equal(EntityType.Camera, cam.Type);
			Assert.Same(device, cam.ParentDevice);
			Assert.Null(Nvr.GetDevice("no-such-device"));
			Assert.Null(device.GetEntity("no-such-camera"));
		}
	}
}
