/*
 * STAND-IN for a recorder's backup of its recordings (see SimulatedSite.cs).
 */
using System.Collections.Generic;
using System.Linq;
using TorreVio;

namespace Galrarel
{
	/// <summary>A backup job of a recorder for the user logged in from a core instance: one step per camera.</summary>
	internal class SimBackup
	{
		const int StepMs = 20;
		public SimRecorder R;
		public int Acc;
		public BackupState State;
		List<SimCamera> m_cams;
		SimEvent m_started;
		int m_done, m_run;

		public int Start()
		{
			lock (this)
			{
				if (State == BackupState.Running) return (int)AvgError.InvalidState;
				lock (R.Sessions) if (!R.Sessions.ContainsKey(Acc)) return (int)AvgError.NotAuthenticated;
				lock (R.Devices) m_cams = R.Devices.SelectMany(d => d.Cameras).ToList();
				m_done = 0;
				State = BackupState.Running;
				m_started = new SimEvent { Type = EventType.StorageBackupStarted, Name = R.Name, Message = "Backup started", LinkMode = EventLinkMode.Start };
				m_started.Fields["ScheduledBackup"] = false;
				R.Record(m_started);
				Changed();
				int run = ++m_run;
				Core.Post(() => Step(run), StepMs);
				return 0;
			}
		}

		public int Abort() { lock (this) { if (State != BackupState.Running) return (int)AvgError.InvalidState; m_run++; End(BackupState.Aborted, BackupStateFlags.Aborted); return 0; } }

		void Step(int run)
		{
			lock (this)
			{
				if (run != m_run) return;
				if (!R.Online) End(BackupState.Failed, BackupStateFlags.Failed);
				else if (++m_done >= m_cams.Count) End(BackupState.Completed, BackupStateFlags.Completed);
				else { Changed(); Core.Post(() => Step(run), StepMs); }
			}
		}

		void End(BackupState state, BackupStateFlags flags)
		{
			var e = new SimEvent { Type = EventType.StorageBackupEnded, Name = R.Name, Message = "Backup " + state.ToString().ToLowerInvariant(), LinkMode = EventLinkMode.End, Linked = m_started };
			e.Fields["Flags"] = flags;
			R.Record(e);
			State = state;
			Changed();
		}

		void Changed() => Core.Raise<BackupChangeDelegate>(this, cb => cb());
	}

	internal static unsafe partial class NativeMethods
	{
		public static BackupRef CreateBackup(int nvrConn) => new BackupRef { h = Core.Add(new SimBackup { R = Rec(nvrConn), Acc = Core.AccOf(nvrConn) }) };
		public static int StartBackup(BackupRef* b) => Core.Get<SimBackup>(b->h).Start();
		public static int AbortBackup(BackupRef* b) => Core.Get<SimBackup>(b->h).Abort();
		public static int GetBackupState(BackupRef* b) => (int)Core.Get<SimBackup>(b->h).State;
	}
}
