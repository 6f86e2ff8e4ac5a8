using System;
namespace TorreVio
{
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit)]
    internal struct ExportNativeImpl { [System.Runtime.InteropServices.FieldOffset(4)] public Galrarel.gm m_export; }
    internal struct BackupNativeImpl { public Galrarel.BackupRef backupRef; }
    internal partial class Export
    {
        public virtual ExportProgress Progress { get { throw new NotImplementedException(); } }
        private void ReleaseNativeImpl() { }
    }
    internal partial class Backup
    {
        private void Dispose_Unmanaged_() { }
        private static unsafe int BackupNative_Start(Galrarel.BackupRef* r) { throw new NotImplementedException(); }
        private static unsafe int BackupNative_Abort(Galrarel.BackupRef* r) { throw new NotImplementedException(); }
        private static unsafe int BackupNative_GetBackupState(Galrarel.BackupRef* r) { throw new NotImplementedException(); }
    }
    partial class FileArchive
    {
        public FileArchive(GalrarelControlCenter acc, string uuid) : base(acc, uuid) { }
        public virtual AvgError Close() { throw new NotImplementedException(); }
        public virtual bool IsOpen { get { throw new NotImplementedException(); } }
        public virtual string FileArchivePath { get { throw new NotImplementedException(); } }
    }
}
