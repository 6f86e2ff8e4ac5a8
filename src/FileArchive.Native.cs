/*
 * Wraps an opened archive file as a data store. The constructor connects the shared callbacks and
 * an info-change listener through a proxy; the members query or close the archive through its
 * connection.
 */
using Galrarel;

namespace TorreVio
{
    internal unsafe delegate void FileArchiveListAddDelegate(std.bc* dataStoreUuid, std.bc* nvrUuid);
    internal delegate void FileArchiveInfoChangeDelegate();

    partial class FileArchive
    {
        public FileArchive(GalrarelControlCenter acc, string uuid) : base(acc, uuid)
        {
            FileArchiveCbProxy proxy = new FileArchiveCbProxy(this);
            ConnectCallbacks(proxy);
            NativeMethods.Listen(Conn, new FileArchiveInfoChangeDelegate(proxy.HandleFileArchiveInfoChange));
        }

        /// <summary>
        /// The native result code is cast to AvgError unchanged.
        /// </summary>
        public virtual AvgError Close() => (AvgError)NativeMethods.CloseFileArchive(Conn);
        public virtual bool IsOpen => NativeMethods.GetFileArchiveOpen(Conn);
        public virtual string FileArchivePath => NativeMethods.GetFileArchivePath(Conn);
    }
}
