/*
 * Tests single-frame requests made through a requestor, against a camera that has a frame every
 * 100 ms from T0. At builds a request for the camera at T0 plus some seconds with a match mode.
 * Ask runs one request and waits for its (error, frame) answer. The tests cover a recorded and a
 * live request outstanding together, each round mode inside and beyond the recording's edges, a
 * minimum timestamp, addressing by recorder UUID, and an unknown device.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using Galrarel;
using Xunit;

namespace TorreVio.Tests
{
	public class RequestorTests : CameraTest
	{
		RequestParams At(double seconds, QueryMatch match) =>
			new RequestParams { DataStoreUuid = NvrUuid, DeviceId = CameraId, Timestamp = T0.AddSeconds(seconds), TimestampRoundMode = match };

		[Fact]
		public void RequestorAnswersWithTheRecordedAndTheLiveFrame()
		{
			AddCamera("Gate");
			using (IRequestor req = Acc.CreateRequestor())
			{
				// Answers are keyed by request id and locked, because they arrive on the callback
				// thread.
				var got = new Dictionary<uint, (AvgError e, IFrame f)>();
				req.ResultFrameReceived += (id, e, f) => { lock (got) got[id] = (e, f); };
				var hold = new ManualResetEventSlim();
				Core.Post(() => hold.Wait(5000)); // keeps the core busy so both requests stay outstanding
				RequestParams recorded = At(2.04, QueryMatch.Closest);
				recorded.Resolution = new Size(200, 200);
				recorded.AspectCorrected = true;
				// Closest to 2.04 s is the 2.0 s frame. With aspect correction, a 200x200 request
				// keeps the source's 4:3 ratio and yields 200x150.
				req.Query(7, recorded);
				req.Query(8, new RequestParams { DataStoreUuid = NvrUuid, DeviceId = CameraId, Live = true });
				Assert.True(req.IsBusy);
				// Both requests count as outstanding while the posted wait holds the core.
				Assert.Equal(2u, req.OutstandingImageCount);
				hold.Set();
				Assert.True(WaitFor(() => { lock (got) return got.Count == 2; }));
				Assert.False(req.IsBusy);
				Assert.Equal(AvgError.Success, got[7].e);
				using (var f = (IFrameImage)got[7].f)
				{
					Assert.Equal(T0.AddSeconds(2), f.Timestamp);
					Assert.Equal(new Size(200, 150), f.Size);
				}
				using (var f = (IFrameImage)got[8].f)
				{
					Assert.InRange(f.Timestamp, DateTime.UtcNow.AddSeconds(-5), DateTime.UtcNow);
					Assert.Equal(new Size(320, 240), f.Size);
				}
			}
		}

		(AvgError e, IFrame f) Ask(RequestParams p)
		{
			using (IRequestor req = Acc.CreateRequestor())
			{
				(AvgError, IFrame)? r = null;
				req.ResultFrameReceived += (id, e, f) => r = (e, f);
				req.Query(1, p);
				// r is nullable so that "no answer yet" (null) differs from an answer of NotFound
				// with a null frame. If nothing arrives, .Value throws.
				return WaitFor(() => r).Value;
			}
		}

		[Fact]
		public void RoundModesPickTheRecordedFrameWithinTheRange()
		{
			AddCamera("Gate"); // frames each 100 ms from T0 to T0 + 10 s
			// A null frame means NotFound is expected. Less at 0 and Greater at 10 fall outside
			// the recording; GreaterOrEqual at -5 gives the first frame (0 s) and LessOrEqual at
			// 15 gives the last (10 s).
			var cases = new (QueryMatch m, double at, double? frame)[]
			{
				(QueryMatch.Equal, 2.0, 2.0), (QueryMatch.Equal, 2.05, null),
				(QueryMatch.Less, 2.0, 1.9), (QueryMatch.LessOrEqual, 2.0, 2.0), (QueryMatch.LessOrEqual, 2.05, 2.0),
				(QueryMatch.Greater, 2.0, 2.1), (QueryMatch.GreaterOrEqual, 2.0, 2.0), (QueryMatch.GreaterOrEqual, 2.01, 2.1),
				(QueryMatch.Closest, 2.06, 2.1), (QueryMatch.Closest, 2.04, 2.0),
				(QueryMatch.Less, 0, null), (QueryMatch.Greater, 10, null), (QueryMatch.GreaterOrEqual, -5, 0), (QueryMatch.LessOrEqual, 15, 10),
			};
			foreach (var c in cases)
			{
				var (e, f) = Ask(At(c.at, c.m));
				// A NotFound answer carries a null frame, which using accepts.
				using (f)
				{
					Assert.Equal(c.frame.HasValue ? AvgError.Success : AvgError.NotFound, e);
					Assert.Equal(c.frame.HasValue ? T0.AddSeconds(c.frame.Value) : (DateTime?)null, f?.Timestamp);
				}
			}
			RequestParams outside = At(2.04, QueryMatch.Closest);
			// The closest frame to 2.04 s is 2.0 s, but TimestampMin excludes it, and the answer
			// is NotFound rather than the 2.1 s frame.
			outside.TimestampMin = T0.AddSeconds(2.05);
			Assert.Equal((AvgError.NotFound, (IFrame)null), Ask(outside));
			RequestParams byNvr = At(2, QueryMatch.Equal);
			(byNvr.DataStoreUuid, byNvr.NvrUuid) = (null, NvrUuid);
			// With DataStoreUuid cleared, NvrUuid alone addresses the recorder.
			using (IFrame f = Ask(byNvr).f) Assert.Equal(T0.AddSeconds(2), f.Timestamp);
			RequestParams unknown = At(2, QueryMatch.Equal);
			unknown.DeviceId = "no-such-camera";
			// A device id the recorder does not know gives NotFound and no frame.
			Assert.Equal((AvgError.NotFound, (IFrame)null), Ask(unknown));
		}
	}
}
