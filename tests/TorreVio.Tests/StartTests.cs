/*
 * Tests SDK start-up and shutdown, and recorder information. In service mode, NvrListAdd handlers
 * run on a separate thread named "TorreVio SDK", which has ended once the control center is
 * disposed and Shutdown succeeds. In GUI mode they run on the creating thread, and only while that
 * thread pumps messages. Shutdown returns a negative code while a control center is open. NvrTests
 * checks the recorder's properties and change events, and how DecompressionBias samples decoded
 * frames.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Galrarel;
using Xunit;

namespace TorreVio.Tests
{
	/// <summary>
	/// StartTests does not derive from SiteTest, so each test resets the site and creates its own
	/// SDK and control center.
	/// </summary>
	public class StartTests
	{
		[Fact]
		public void ServiceModeDeliversCallbacksOnTheSdkThreadAndShutsDown()
		{
			SimulatedSite.Reset();
			string uuid = SimulatedSite.AddRecorder("Gate", "localhost", 38880, "7.0");
			var sdk = new GalrarelSdk();
			var acc = sdk.CreateInstance(new SdkInitParams { ServiceMode = true });
			var got = new List<string>();
			Thread cbThread = null;
			var seen = new ManualResetEventSlim();
			// The handler records the thread it ran on and signals seen after the first addition.
			acc.NvrListAdd += u => { got.Add(u); cbThread = Thread.CurrentThread; seen.Set(); };
			// A second recorder appears after the control center exists.
			string later = SimulatedSite.AddRecorder("Yard", "localhost", 38881, "7.0");
			Assert.True(seen.Wait(5000));
			Assert.True(SiteTest.WaitFor(() => got.Contains(later)));
			// The callback ran on a thread other than the test's, the SDK's named thread.
			Assert.NotEqual(Thread.CurrentThread, cbThread);
			Assert.Equal("TorreVio SDK", cbThread.Name);
			Assert.NotNull(SiteTest.WaitFor(() => acc.GetNvr(uuid)));
			acc.Dispose();
			Assert.Equal(AvgError.Success, sdk.Shutdown());
			// After Shutdown, the SDK thread has ended.
			Assert.False(cbThread.IsAlive);
		}

		[Fact]
		public void GuiModeDeliversCallbacksWhileTheCallerPumps()
		{
			SimulatedSite.Reset();
			string uuid = SimulatedSite.AddRecorder("Gate", "localhost", 38880, "7.0");
			var sdk = new GalrarelSdk();
			var acc = sdk.CreateInstance(new SdkInitParams { ServiceMode = false });
			Thread cbThread = null;
			acc.NvrListAdd += u => cbThread = Thread.CurrentThread;
			var end = DateTime.UtcNow.AddSeconds(5);
			// Here callbacks only come through the message loop, so the test pumps with DoEvents
			// until one arrives or 5 s pass.
			while (cbThread == null && DateTime.UtcNow < end) { Application.DoEvents(); Thread.Sleep(10); }
			Assert.Equal(Thread.CurrentThread, cbThread);
			acc.Dispose();
			Assert.Equal(AvgError.Success, sdk.Shutdown());
		}

		[Fact]
		public void ShutdownFailsWhileAControlCenterIsOpen()
		{
			var sdk = new GalrarelSdk();
			var acc = sdk.CreateInstance(new SdkInitParams { ServiceMode = true });
			// Shutdown is refused while acc is open. KeepAlive keeps acc referenced up to this
			// point.
			Assert.True(sdk.Shutdown() < 0);
			GC.KeepAlive(acc);
			acc.Dispose();
			Assert.Equal(AvgError.Success, sdk.Shutdown());
		}
	}

	/// <summary>
	/// NvrTests derives from CameraTest, so it has the "Lobby" recorder set up by SiteTest.
	/// </summary>
	public class NvrTests : CameraTest
	{
		[Fact]
		public void RecorderInfoReadsTheSiteAndFollowsItsChanges()
		{
			Assert.Equal("Lobby", Nvr.Name);
			Assert.Equal("localhost", Nvr.Hostname);
			Assert.Equal("127.0.0.1", Nvr.Address.ToString());
			Assert.Equal(38880, Nvr.Port);
			Assert.Equal(new Version(7, 2, 1), Nvr.NvrSoftwareVersion);
			Assert.True(Nvr.Online);
			Assert.False(Nvr.Ready);
#pragma warning disable 618
			Assert.False(Nvr.IsShuttingDown);
#pragma warning restore 618
			int infoChanges = 0;
			bool? ready = null;
			Nvr.InfoChanged += () => infoChanges++;
			Nvr.NvrReady += b => ready = b;
			SimulatedSite.SetReady(NvrUuid, true);
			// SetReady raises NvrReady(true) and exactly one InfoChanged.
			Assert.True(WaitFor(() => ready == true && infoChanges == 1));
			Assert.True(Nvr.Ready);
			SimulatedSite.SetOnline(NvrUuid, false);
			// Going offline raises a second InfoChanged.
			Assert.True(WaitFor(() => infoChanges == 2));
			Assert.False(Nvr.Online);
			Assert.Null(Acc.GetNvr("no-such-recorder"));
		}

		[Fact]
		public void DecompressionBiasReadsBackAndSamplesTheFrames()
		{
			AddCamera("Cam");
			var frames = new Dictionary<ImageQuality, byte[]>();
			// For every ImageQuality value, sets the bias, checks that it reads back, and fetches
			// the frame at T0 + 2 s as raw bytes.
			foreach (ImageQuality q in Enum.GetValues(typeof(ImageQuality)))
			{
				Acc.DecompressionBias = q;
				Assert.Equal(q, Acc.DecompressionBias);
				using (IRequestor req = Acc.CreateRequestor())
				{
					IFrame got = null;
					req.ResultFrameReceived += (id, e, f) => got = f;
					req.Query(1, new RequestParams { DataStoreUuid = NvrUuid, DeviceId = CameraId, Timestamp = T0.AddSeconds(2) });
					using (var f = (IFrameImageRaw)WaitFor(() => got)) frames[q] = f.GetAsArray();
				}
			}
			// Each pixel holds the sampled pixel at the start of its step-by-step block.
			bool Sampled(byte[] px, int step) => Enumerable.Range(0, 320 * 240).All(i => BitConverter.ToInt32(px, i * 4) == BitConverter.ToInt32(px, ((i / 320 - i / 320 % step) * 320 + i % 320 - i % 320 % step) * 4));
			// Low fills 3x3 blocks and Medium 2x2 blocks. High is finer than 2x2, and Max gives
			// the same bytes as High.
			Assert.True(Sampled(frames[ImageQuality.Low], 3));
			Assert.True(Sampled(frames[ImageQuality.Medium], 2));
			Assert.False(Sampled(frames[ImageQuality.Medium], 3));
			Assert.False(Sampled(frames[ImageQuality.High], 2));
			Assert.Equal(frames[ImageQuality.High], frames[ImageQuality.Max]);
		}
	}
}
