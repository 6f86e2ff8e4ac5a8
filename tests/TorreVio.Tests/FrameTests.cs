/*
 * Checks raw image frames from the SDK: a frame from a stream callback showing a cropped part of
 * its source, a live frame converted to other pixel formats with custom row strides, and a shared
 * memory-pressure total that a frame raises while it is alive and lowers when disposed. LiveFrame
 * adds a camera, requests one live frame and returns it. The caller owns that frame and must
 * dispose it.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using Xunit;

namespace TorreVio.Tests
{
	public class FrameTests : CameraTest
	{
		/// <summary>
		/// The requestor is disposed on return, but the frame it delivered is handed to the caller.
		/// If no frame arrives within WaitFor's bound, the result is null.
		/// </summary>
		IFrameImageRaw LiveFrame(Size resolution)
		{
			AddCamera("Cam");
			using (IRequestor req = Acc.CreateRequestor())
			{
				IFrame got = null;
				// The handler is attached before Query, so an answer that comes back quickly is
				// not missed.
				req.ResultFrameReceived += (id, e, f) => got = f;
				req.Query(1, new RequestParams { DataStoreUuid = NvrUuid, DeviceId = CameraId, Live = true, Resolution = resolution });
				return (IFrameImageRaw)WaitFor(() => got);
			}
		}

		[Fact]
		public void RawFrameGivesItsImageAndSource()
		{
			using (IStreamGroup g = Acc.CreateStreamGroup())
			using (IStreamCallback s = Acc.CreateStreamCallback(g, AddCamera("Cam")))
			{
				// The rectangle is normalized to the source, here its lower-right quarter. On a
				// 320x240 source that is the pixel rectangle (160, 120, 160, 120) asserted below.
				s.DisplayedSourceRectF = new RectangleF(0.5f, 0.5f, 0.5f, 0.5f);
				s.OutputSize = new Size(80, 60);
				s.Enable = true;
				using (var f = (IFrameImageRaw)s.GetFrame(TimeSpan.FromSeconds(5)))
				{
					Assert.Equal(MediaCoding.Raw, f.Type);
					Assert.Equal(new Size(80, 60), f.Size);
					Assert.Equal(new Size(320, 240), f.SourceSize);
					Assert.Equal(new Rectangle(160, 120, 160, 120), f.SourceRoi);
					Assert.Equal(new RectangleF(0.5f, 0.5f, 0.5f, 0.5f), f.SourceRoiF);
					Assert.True(f.ExposureTime > TimeSpan.Zero);
					Assert.InRange(f.Timestamp, DateTime.UtcNow.AddSeconds(-5), DateTime.UtcNow);
					byte[] data = f.GetAsArray();
					// Four bytes per pixel: 80 * 60 * 4 = 19200 bytes.
					Assert.Equal(80 * 60 * 4, data.Length);
					Assert.Equal(data.Length, f.GetAsStream().Length);
					using (Bitmap bmp = f.GetBitmap())
					{
						Color c = bmp.GetPixel(3, 2);
						// Byte offset of pixel (3, 2) in rows of 80 four-byte pixels is (2 * 80 +
						// 3) * 4 = 652. The bytes are stored blue, green, red, so red is at offset
						// + 2.
						int i = (2 * 80 + 3) * 4;
						Assert.Equal((data[i + 2], data[i + 1], data[i]), (c.R, c.G, c.B));
						Assert.NotEqual(Color.Black.ToArgb(), bmp.GetPixel(79, 59).ToArgb()); // the camera's background
					}
				}
			}
		}

		[Fact]
		public void RawFrameConvertsToEachPixelFormatAtAStride()
		{
			using (IFrameImageRaw f = LiveFrame(new Size(64, 48)))
			{
				Assert.Equal(PixelFormat.RGB32, f.DefaultPixelFormat);
				byte[] src = f.GetAsArray();
				// Offset of pixel (10, 5) in the tightly packed 64-pixel-wide RGB32 buffer: (5 *
				// 64 + 10) * 4 = 1320.
				int x = 10, y = 5, i = (y * 64 + x) * 4;
				// Each stride is wider than the tight row (256, 192 and 64 bytes), so every buffer
				// is stride * 48 rows long, with padding at the end of each row.
				byte[] rgb32 = f.GetAsArray(PixelFormat.RGB32, 300), rgb24 = f.GetAsArray(PixelFormat.RGB24, 200), gray = f.GetAsArray(PixelFormat.Gray8, 70);
				Assert.Equal(new[] { 300 * 48, 200 * 48, 70 * 48 }, new[] { rgb32.Length, rgb24.Length, gray.Length });
				// In a padded buffer a pixel sits at y * stride + x * bytes-per-pixel. Its first
				// three bytes must equal the source's blue, green and red.
				Assert.Equal(src.Skip(i).Take(3), rgb32.Skip(y * 300 + x * 4).Take(3));
				Assert.Equal(src.Skip(i).Take(3), rgb24.Skip(y * 200 + x * 3).Take(3));
				// The weights 29 + 150 + 77 add up to 256, so shifting right by 8 keeps gray
				// within 0..255; a white pixel gives 255.
				Assert.Equal((src[i] * 29 + src[i + 1] * 150 + src[i + 2] * 77) >> 8, gray[y * 70 + x]);
				Assert.Equal(200 * 48, f.GetAsStream(PixelFormat.RGB24, 200).Length);
				Assert.Throws<ArgumentException>(() => f.GetAsArray(PixelFormat.Unknown, 300));
				// A stride of 191 is one byte short of a 64-pixel RGB24 row (192 bytes), so it is
				// rejected.
				Assert.Throws<ArgumentOutOfRangeException>(() => f.GetAsArray(PixelFormat.RGB24, 64 * 3 - 1));
			}
		}

		[Fact]
		public void DisposedFrameLeavesTheSharedMemoryPressure()
		{
			// Pending finalizers run before the baseline is read, so objects left over from
			// earlier tests cannot change the total during this test.
			GC.Collect();
			GC.WaitForPendingFinalizers();
			long before = PressureTotal();
			IFrame f = LiveFrame(new Size(64, 48));
			// A live 64x48 RGB32 frame adds exactly its byte size, 12288, to the total.
			Assert.Equal(before + 64 * 48 * 4, PressureTotal());
			f.Dispose();
			Assert.Equal(before, PressureTotal());
		}

		/// <summary>
		/// Reads Frame's private static m_memoryPressure and its private m_totalMemory through
		/// reflection. If either field is renamed, GetField returns null and this helper throws.
		/// </summary>
		static long PressureTotal()
		{
			object mp = typeof(Frame).GetField("m_memoryPressure", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			return (long)mp.GetType().GetField("m_totalMemory", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(mp);
		}
	}
}
