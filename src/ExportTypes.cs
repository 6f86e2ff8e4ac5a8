/*
 * Export and backup kinds, states and progress.
 */
namespace TorreVio
{
	public enum ExportType
	{
		Native = 0,
		Jpeg = 1,
	}

	public enum ExportState
	{
		Idle = 0,
		Running,
		Paused,
		Stopped,
		Completed,
		Error,
	}

	/// <summary>Progress of an export, as Export.Convert reads it.</summary>
	public struct ExportProgress
	{
		public double percent;
		public int count;
		public ulong written;
	}

	public delegate void ExportProgressHandler(ExportState state, ExportProgress progress);
	internal unsafe delegate void ExportUpdateDelegate(Galrarel.IExport.ExportState_t* state, Galrarel.IExport.ExportProgress_t* progress);

	public enum BackupState
	{
		Idle = 0,
		Running,
		Completed,
		Aborted,
		Failed,
	}

	public delegate void BackupProgressChange();
	internal delegate void BackupChangeDelegate();

	public interface IBackup : System.IDisposable
	{
		event BackupProgressChange ProgressChanged;
		/// <summary>Starts the recorder's backup.</summary>
		AvgError Start();
		/// <summary>Stops a running backup.</summary>
		AvgError Abort();
		BackupState State { get; }
	}
}
