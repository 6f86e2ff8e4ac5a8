/*
 * Wraps a backup created on a recorder. The constructor creates it through the recorder's
 * connection and connects a change callback via BackupCbProxy. The static helpers pass the backup
 * ref to start or abort the backup, or to read its state. Dispose_Unmanaged_ releases the
 * connection, handle, memory and proxy.
 */
using System;
using System.Runtime.InteropServices;
using Galrarel;

namespace TorreVio
{
	internal struct BackupNativeImpl
	{
		public BackupRef backupRef;
		public int m_conn;
	}

	internal partial class Backup
	{
		public unsafe Backup(Nvr nvr)
		{
			m_pCbProxy = new BackupCbProxy(this);
			m_pNativeImpl = (BackupNativeImpl*)Marshal.AllocHGlobal(sizeof(BackupNativeImpl));
			m_pNativeImpl->backupRef = NativeMethods.CreateBackup(nvr.Conn);
			// The backup ref is created before connecting, because Connect takes its handle.
			m_pNativeImpl->m_conn = NativeMethods.Connect(nvr.Acc.Acc, m_pNativeImpl->backupRef.h, new BackupChangeDelegate(m_pCbProxy.HandleBackupChange));
		}

		~Backup() { Dispose(false); }

		/// <summary>Releases the native backup object once; the recorder's backup itself goes on.</summary>
		private unsafe void Dispose_Unmanaged_()
		{
			if (m_pNativeImpl == null) return;
			NativeMethods.Disconnect(m_pNativeImpl->m_conn);
			NativeMethods.CloseHandle(m_pNativeImpl->backupRef.h);
			Marshal.FreeHGlobal((IntPtr)m_pNativeImpl);
			m_pNativeImpl = null;
			m_pCbProxy.Dispose();
		}

		private static unsafe int BackupNative_Start(BackupRef* r) => NativeMethods.StartBackup(r);
		private static unsafe int BackupNative_Abort(BackupRef* r) => NativeMethods.AbortBackup(r);
		private static unsafe int BackupNative_GetBackupState(BackupRef* r) => NativeMethods.GetBackupState(r);
	}
}
