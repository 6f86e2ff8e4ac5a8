/*
 * Exercises a backup job on the simulated recorder. The first test runs a full backup that records
 * and streams a linked StorageBackupStarted/StorageBackupEnded pair. The second covers Start and
 * Abort refusals and the Aborted and Failed end states. The constructor gives each test a user,
 * one device and four cameras with an hour of recording. Recorded reads the events straight from
 * the simulated recorder's list, under the same lock Record takes, so the tests check what the
 * recorder kept apart from what was streamed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Galrarel;
using Xunit;

namespace TorreVio.Tests
{
	public class BackupTests : SiteTest
	{
		public BackupTests()
		{
			SimulatedSite.AddUser(NvrUuid, "admin", "pw");
			string dev = SimulatedSite.AddDevice(NvrUuid, "Door");
			for (int i = 0; i < 4; i++) SimulatedSite.AddCamera(NvrUuid, dev, "Cam " + i, false, false, 320, 240, DateTime.UtcNow.AddHours(-1), DateTime.UtcNow);
		}

		/// <summary>Waits for the backup to end.</summary>
		static BackupState Ended(IBackup b) => WaitFor(() => b.State == BackupState.Running ? BackupState.Idle : b.State);

		List<SimEvent> Recorded(EventType type)
		{
			SimRecorder r = SimulatedSite.Recorder(NvrUuid);
			lock (r.Events) return r.Events.Where(e => e.Type == type).ToList();
		}

		[Fact]
		public void BackupRunsToItsEndAndIsRecorded()
		{
			Nvr.Login("admin", "pw");
			var streamed = new List<IEvent>();
			using (IEventStreamer streamer = Acc.CreateEventStreamer())
			using (IBackup b = Acc.CreateBackup(Nvr))
			{
				streamer.NewEvent += e => { lock (streamed) streamed.Add(e); };
				streamer.Start();
				int changes = 0;
				b.ProgressChanged += () => Interlocked.Increment(ref changes);
				Assert.Equal(AvgError.Success, b.Start());
				// Start has already switched the state to Running by the time it returns.
				Assert.Equal(BackupState.Running, b.State);
				Assert.Equal(BackupState.Completed, Ended(b));
				Assert.True(WaitFor(() => changes >= 5)); // started, three steps, ended
				SimEvent started = Assert.Single(Recorded(EventType.StorageBackupStarted)), ended = Assert.Single(Recorded(EventType.StorageBackupEnded));
				// Fields are keyed by property name, so "ScheduledBackup" and "Flags" are the
				// values the streamed interfaces expose below.
				Assert.Equal(false, started.Fields["ScheduledBackup"]);
				Assert.Equal(BackupStateFlags.Completed, ended.Fields["Flags"]);
				// The pair links both ways: each event's Linked is the other one.
				Assert.Same(started, ended.Linked);
				Assert.Same(ended, started.Linked);
				Assert.True(WaitFor(() => { lock (streamed) return streamed.OfType<IEventStorageBackupEnded>().Any(); }));
				lock (streamed)
				{
					Assert.False(streamed.OfType<IEventStorageBackupStarted>().Single().ScheduledBackup);
					Assert.Equal(BackupStateFlags.Completed, streamed.OfType<IEventStorageBackupEnded>().Single().Flags);
				}
			}
		}

		[Fact]
		public void AbortAndFailures()
		{
			using (IBackup b = Acc.CreateBackup(Nvr))
			{
				// Before login Start is refused. After login, Abort with nothing running and a
				// second Start while running both give InvalidState.
				Assert.Equal(AvgError.NotAuthenticated, b.Start());
				Nvr.Login("admin", "pw");
				Assert.Equal(AvgError.InvalidState, b.Abort());
				Assert.Equal(AvgError.Success, b.Start());
				Assert.Equal(AvgError.InvalidState, b.Start());
				Assert.Equal(AvgError.Success, b.Abort());
				Thread.Sleep(100);
				Assert.Equal(BackupState.Aborted, b.State);
				// The aborted run still records an ended event, carrying Aborted in Flags.
				Assert.Equal(BackupStateFlags.Aborted, Recorded(EventType.StorageBackupEnded).Last().Fields["Flags"]);

				// SetOnline(false) also clears Ready. Start still returns Success, and the failure
				// shows only as the Failed end state and the Failed flag.
				SimulatedSite.SetOnline(NvrUuid, false);
				Assert.Equal(AvgError.Success, b.Start());
				Assert.Equal(BackupState.Failed, Ended(b));
				Assert.Equal(BackupStateFlags.Failed, Recorded(EventType.StorageBackupEnded).Last().Fields["Flags"]);
			}
		}
	}
}
