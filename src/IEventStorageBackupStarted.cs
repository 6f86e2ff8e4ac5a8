/*
 * Storage-category event with a scheduled-backup flag marshalled as one byte.
 */
using System.Runtime.InteropServices;

namespace TorreVio
{
	public interface IEventStorageBackupStarted : IEventCategoryStorage 
	{
		bool ScheduledBackup { [return: MarshalAs(UnmanagedType.U1)] get; }
		
	}
}
