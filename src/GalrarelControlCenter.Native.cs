/*
 * Owns the native core instance and the maps of recorders and file archives it reports. The core
 * calls back through a proxy that holds the control center weakly. Each handler adds an entry
 * under the map lock unless one already exists or the core is released, then raises the list-add
 * event through the Invoker. Disposal empties both maps and disposes the entries, then releases
 * the core. m_bReleased makes sure only one call, from dispose or finalize, does that release.
 */
namespace TorreVio
{
    using Galrarel;
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Only the core struct is declared here, at offset 8, inside the block the constructor
    /// allocates with AllocHGlobal.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    internal struct GalrarelControlCenterNativeImpl
    {
        [FieldOffset(8)] public AccT m_acc;
    }

    internal class GalrarelControlCenterCbProxy : IDisposable
    {
        /// <summary>
        /// Held weakly, so the callbacks registered with the core do not keep the control center
        /// alive; once it is collected, the handlers do nothing.
        /// </summary>
        private readonly WeakReference m_parent;
        public GalrarelControlCenterCbProxy(GalrarelControlCenter pParent) { m_parent = new WeakReference(pParent); }
        ~GalrarelControlCenterCbProxy() { Dispose(false); }

        public unsafe void HandleNvrListAdd(std.bc* nvrUuid)
        {
            GalrarelControlCenter acc = m_parent.Target as GalrarelControlCenter;
            if (acc != null) acc.HandleNvrListAddEvent(nvrUuid);
        }

        public unsafe void HandleFileArchiveListAdd(std.bc* dataStoreUuid, std.bc* nvrUuid)
        {
            GalrarelControlCenter acc = m_parent.Target as GalrarelControlCenter;
            if (acc != null) acc.HandleFileArchiveListAddEvent(dataStoreUuid, nvrUuid);
        }

        /// <summary>
        /// Releases nothing; calling Dispose only suppresses finalization.
        /// </summary>
        protected virtual void Dispose(bool disposing) { }
        public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
    }

    internal partial class GalrarelControlCenter
    {
        public unsafe GalrarelControlCenter()
        {
            m_mapMutex = new Owl.NativeMutexHolder();
            m_nvrMap = new Dictionary<string, Nvr>();
            m_fileArchiveMap = new Dictionary<string, FileArchive>();
            m_pCbProxy = new GalrarelControlCenterCbProxy(this);
            m_pNativeImpl = (GalrarelControlCenterNativeImpl*)Marshal.AllocHGlobal(sizeof(GalrarelControlCenterNativeImpl));
            // Counted before the core is created; OnFinalize counts the release after ReleaseCore.
            GalrarelSdk.Holder.AccInstanceAdded();
            // Under the map lock: the core reports recorders from its thread at once, and HandleNvrListAddEvent needs m_acc set.
            lock (m_mapMutex)
                m_pNativeImpl->m_acc = NativeMethods.CreateCore(new NvrListAddDelegate(m_pCbProxy.HandleNvrListAdd),
                    new FileArchiveListAddDelegate(m_pCbProxy.HandleFileArchiveListAdd));
        }

        ~GalrarelControlCenter() { Dispose(false); }

        /// <summary>
        /// Points into the unmanaged block, so it must not be used once OnFinalize has freed that
        /// block.
        /// </summary>
        internal unsafe AccT* Acc => &m_pNativeImpl->m_acc;

        /// <summary>A recorder was discovered: creates its Nvr, then raises NvrListAdd on the invoker's thread.</summary>
        public unsafe void HandleNvrListAddEvent(std.bc* nvrUuid)
        {
            // The uuid is converted before the lock is taken, so the lock covers only the map
            // check and insert.
            string uuid = StringOps.StdStringToSystemString(nvrUuid);
            lock (m_mapMutex)
            {
                // A repeated report of the same uuid, or any report after release, returns here
                // without raising the event.
                if (m_bReleased || m_nvrMap.ContainsKey(uuid)) return;
                m_nvrMap[uuid] = new Nvr(this, uuid);
            }
            // BeginInvoke queues the event, so its handlers run after this method returns and
            // outside the map lock.
            Invoker.BeginInvoke(new UuidHandler(RaiseNvrListAddEventGuiT_), uuid);
        }

        public virtual INvr GetNvr(string nvrUuid)
        {
            // A null uuid returns null instead of reaching TryGetValue, which throws on a null
            // key.
            lock (m_mapMutex) return nvrUuid != null && m_nvrMap.TryGetValue(nvrUuid, out var nvr) ? nvr : null;
        }

        /// <summary>An archive file was opened: creates its FileArchive, then raises FileArchiveListAdd on the invoker's thread.</summary>
        public unsafe void HandleFileArchiveListAddEvent(std.bc* dataStoreUuid, std.bc* nvrUuid)
        {
            string uuid = StringOps.StdStringToSystemString(dataStoreUuid);
            lock (m_mapMutex)
            {
                if (m_bReleased || m_fileArchiveMap.ContainsKey(uuid)) return;
                m_fileArchiveMap[uuid] = new FileArchive(this, uuid);
            }
            // Both uuids the core reported are passed on to the event.
            Invoker.BeginInvoke(new Uuid2Handler(RaiseFileArchiveListAddEventGuiT_), uuid, StringOps.StdStringToSystemString(nvrUuid));
        }

        public virtual IFileArchive GetFileArchive(string dataStoreUuid)
        {
            lock (m_mapMutex) return dataStoreUuid != null && m_fileArchiveMap.TryGetValue(dataStoreUuid, out var archive) ? archive : null;
        }
        public virtual unsafe AvgError OpenFileArchive(string path) => (AvgError)NativeMethods.OpenFileArchive(Acc, path);
        public virtual IEventStreamer CreateEventStreamer() => new EventStreamer(this);
        public virtual IRequestor CreateRequestor() => new Requestor(this);
        public virtual IExport CreateExport(ExportParams @params) => new Export(this, @params);
        public virtual IStreamGroup CreateStreamGroup() => new StreamGroup(this);
        /// <summary>
        /// The group and camera are cast to their concrete classes, so any other implementation of
        /// those interfaces throws InvalidCastException.
        /// </summary>
        public virtual IStreamWindow CreateStreamWindow(IStreamGroup group, IEntity camera) => new StreamWindow(this, (StreamGroup)group, (EntityCamera)camera);
        public virtual IStreamCallback CreateStreamCallback(IStreamGroup group, IEntity camera) => new StreamCallback(this, (StreamGroup)group, (EntityCamera)camera);
        public virtual IBackup CreateBackup(INvr nvr) => new Backup((Nvr)nvr);
        /// <summary>
        /// Continuable queries get QueryContinuable; every other query type gets Query.
        /// </summary>
        public virtual IQuery CreateQuery(QueryParams @params) => @params.Type == QueryType.Continuable ? new QueryContinuable(this, @params) : new Query(this, @params);

        /// <summary>Explicit dispose: disposes the recorders and file archives, then releases the core instance.</summary>
        private void OnDispose()
        {
            // Entries are gathered and the maps cleared under the lock, then disposed outside it,
            // so no store's Dispose runs while the lock is held.
            List<IDisposable> stores = new List<IDisposable>();
            lock (m_mapMutex)
            {
                // Once the core is released, a second dispose does nothing.
                if (m_bReleased) return;
                stores.AddRange(m_nvrMap.Values);
                stores.AddRange(m_fileArchiveMap.Values);
                m_nvrMap.Clear();
                m_fileArchiveMap.Clear();
            }
            // Every recorder and archive is disposed before the core itself is released.
            foreach (IDisposable store in stores) store.Dispose();
            OnFinalize();
            m_pCbProxy.Dispose();
        }

        /// <summary>Releases the native core instance once.</summary>
        private unsafe void OnFinalize()
        {
            // The flag is tested and set under the lock, so only the first caller goes on to
            // release the core.
            lock (m_mapMutex)
            {
                if (m_bReleased) return;
                m_bReleased = true;
            }
            NativeMethods.ReleaseCore(&m_pNativeImpl->m_acc);
            Marshal.FreeHGlobal((IntPtr)m_pNativeImpl);
            m_pNativeImpl = null;
            // Matches the AccInstanceAdded call in the constructor.
            GalrarelSdk.Holder.AccInstanceReleased();
        }
    }
}
