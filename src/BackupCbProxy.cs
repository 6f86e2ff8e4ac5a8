/*
 * Forwards backup-change notifications to a Backup held through a weak reference, so this proxy
 * never keeps the Backup alive.
 */
namespace TorreVio
{
	using System;
	using Owl;
	using std;
	using Galrarel;

	internal class BackupCbProxy : System.IDisposable
	{
		public BackupCbProxy(Backup pParent)
		{
			m_parent = new System.WeakReference(pParent);
		}

		~BackupCbProxy()
		{
			Dispose(false);
		}
		public void HandleBackupChange()
		{
			Backup backup = m_parent.Target as Backup;
			// Once the Backup has been collected, Target yields null and the notification is
			// silently dropped.
			if (backup != null)
			{
				backup.HandleBackupChangedEvent();
			}
		}

		private System.WeakReference m_parent;
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing)
		{
		}
		public void Dispose()
		{
			this.Dispose(true);
			System.GC.SuppressFinalize(this);
		}
	}
}
