/*
 * The SDK's entry object: recorders and file archives are reported through it, and it creates
 * the objects that reach them.
 */
using System;

namespace TorreVio
{
	public interface IGalrarelControlCenter : IDisposable
	{
		/// <summary>A recorder was discovered; carries its uuid.</summary>
		event UuidHandler NvrListAdd;
		/// <summary>A file archive was opened; carries its data-store uuid and recorder uuid.</summary>
		event Uuid2Handler FileArchiveListAdd;
		/// <summary>Decompression quality of decoded video.</summary>
		ImageQuality DecompressionBias { get; set; }

		/// <summary>The recorder of that uuid, or null.</summary>
		INvr GetNvr(string nvrUuid);
		/// <summary>The open file archive of that data-store uuid, or null.</summary>
		IFileArchive GetFileArchive(string dataStoreUuid);
		/// <summary>Opens an exported archive; FileArchiveListAdd follows.</summary>
		AvgError OpenFileArchive(string path);
		/// <summary>Creates a streamer of every recorder's events.</summary>
		IEventStreamer CreateEventStreamer();
		/// <summary>Creates a requestor of single frames.</summary>
		IRequestor CreateRequestor();
		/// <summary>Creates an export job.</summary>
		IExport CreateExport(ExportParams @params);
		/// <summary>Creates a stream group, which starts live.</summary>
		IStreamGroup CreateStreamGroup();
		/// <summary>Creates a stream of a camera shown in a window.</summary>
		IStreamWindow CreateStreamWindow(IStreamGroup group, IEntity camera);
		/// <summary>Creates a stream of a camera delivered as frames.</summary>
		IStreamCallback CreateStreamCallback(IStreamGroup group, IEntity camera);
		/// <summary>Creates a backup job of a recorder.</summary>
		IBackup CreateBackup(INvr nvr);
		/// <summary>Creates a query of a data store's recorded events.</summary>
		IQuery CreateQuery(QueryParams @params);
	}

	/// <summary>Parameters for GalrarelSdk.CreateInstance.</summary>
	public class SdkInitParams
	{
		/// <summary>False: the caller's thread receives the callbacks while it pumps messages. True: the SDK runs its own thread.</summary>
		public bool ServiceMode { get; set; }
	}

	/// <summary>Result of an SDK call: Success, or a failure (negative).</summary>
	public enum AvgError
	{
		Success = 0,
		Failure = -1,
		InvalidParameter = -2,
		NotFound = -3,
		NotAuthenticated = -4,
		NotSupported = -5,
		InvalidState = -6,
		Busy = -7,
		Timeout = -8,
		InstancesOpen = -9,
	}
}
