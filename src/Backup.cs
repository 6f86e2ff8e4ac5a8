/*
 * Wraps a native backup object. Start, Abort and State pass the address of the native backupRef to
 * native calls and cast the returned codes to managed enums. HandleBackupChangedEvent queues the
 * ProgressChanged raise through Invoker instead of raising it on the calling thread. Both disposal
 * paths end in Dispose_Unmanaged_.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace TorreVio
{
	internal partial class Backup : IBackup
	{
		private BackupCbProxy m_pCbProxy;
		private unsafe BackupNativeImpl* m_pNativeImpl;

		private void Dispose_Managed_()
		{
			Dispose_Unmanaged_();
		}

#region Event raising

		public virtual event BackupProgressChange ProgressChanged;

		protected virtual void raise_ProgressChanged()
		{
			// Copying the delegate first means a subscriber removed after the null check cannot
			// leave a null to be called.
			BackupProgressChange handler = ProgressChanged;
			if (handler != null)
			{
				handler();
			}
		}
#endregion

		public unsafe virtual AvgError Start()
		{
			return (AvgError) BackupNative_Start(&m_pNativeImpl->backupRef);
		}

		public unsafe virtual AvgError Abort()
		{
			return (AvgError) BackupNative_Abort(&m_pNativeImpl->backupRef);
		}

		public unsafe virtual BackupState State
		{
			get
			{
				return (BackupState) BackupNative_GetBackupState(&m_pNativeImpl->backupRef);
			}
		}

		public void HandleBackupChangedEvent()
		{
			// BeginInvoke returns without waiting, so subscribers run later on Invoker's thread.
			Invoker.BeginInvoke((VoidHandler) RaiseBackupChangedEventGuiT_);
		}

		void RaiseBackupChangedEventGuiT_()
		{
			raise_ProgressChanged();
		}

		[ HandleProcessCorruptedStateExceptions ]
		protected virtual void Dispose( [ MarshalAs( UnmanagedType.U1 ) ] bool disposing )
		{
			if ( disposing )
			{
                Dispose_Managed_();
			}
			else
			{
				Dispose_Unmanaged_();
			}
		}

		public void Dispose()
		{
			Dispose( true );
			// Explicit disposal has already released everything, so the finalizer is skipped to
			// avoid a second cleanup.
			GC.SuppressFinalize( this );
		}
	}
}
