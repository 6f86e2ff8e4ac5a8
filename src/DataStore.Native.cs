/*
 * Keeps the devices and text sources the core reports for one data store, keyed by id. The
 * constructor opens the store and a connection, and a derived class then passes its
 * DataStoreCbProxy to ConnectCallbacks. Reports arriving through the proxy update the maps under
 * m_mapMutex, then queue the public event on the invoker's thread outside the lock. gco disposes
 * every child, releases the native part through gcp and disposes the proxy last.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Galrarel;

namespace TorreVio
{
    internal struct DataStoreNativeImpl
    {
        public int m_dataStoreClass;
        public int m_conn;
    }

    internal partial class DataStore
    {
        protected unsafe DataStore(GalrarelControlCenter acc, string uuid)
        {
            Uuid = uuid;
            m_mapMutex = new Owl.NativeMutexHolder();
            m_pwAcc = new WeakReference(acc);
            m_deviceMap = new Dictionary<string, Device>();
            m_textSourceMap = new Dictionary<string, TextSource>();
            m_deletedTextSources = new List<TextSource>();
            // The block holds the store handle and connection id. It is freed in gcp, and a null
            // pointer afterwards marks the store as released.
            m_pNativeImpl = (DataStoreNativeImpl*)Marshal.AllocHGlobal(sizeof(DataStoreNativeImpl));
            m_pNativeImpl->m_dataStoreClass = NativeMethods.OpenDataStore(acc.Acc, uuid);
            m_pNativeImpl->m_conn = NativeMethods.Connect(acc.Acc, m_pNativeImpl->m_dataStoreClass);
        }

        internal string Uuid { get; }
        /// <summary>
        /// Reads 0 once gcp has run, so calls made after release pass 0 rather than reading the
        /// freed block.
        /// </summary>
        internal unsafe int Conn => m_pNativeImpl == null ? 0 : m_pNativeImpl->m_conn;
        internal GalrarelControlCenter Acc => m_pwAcc.Target as GalrarelControlCenter;

        /// <summary>Hands the proxy's callbacks to the core.</summary>
        protected unsafe void ConnectCallbacks(DataStoreCbProxy proxy)
        {
            m_pCbProxy = proxy;
            NativeMethods.ListenDataStore(Conn, new DeviceListAddDelegate(proxy.HandleDeviceListAdd),
                new TextSourceListAddDelegate(proxy.HandleTextSourceListAdd), new TextSourceListRemoveDelegate(proxy.HandleTextSourceListRemove));
        }

        public virtual IDevice GetDevice(string deviceId)
        {
            // A null id returns null rather than reaching TryGetValue, which would throw on a null
            // key.
            lock (m_mapMutex) return deviceId != null && m_deviceMap.TryGetValue(deviceId, out var device) ? device : null;
        }
        public virtual ITextSource GetTextSource(string textSourceId)
        {
            lock (m_mapMutex) return textSourceId != null && m_textSourceMap.TryGetValue(textSourceId, out var textSource) ? textSource : null;
        }
        /// <summary>A device was reported: creates it, then raises DeviceListAdd on the invoker's thread.</summary>
        internal unsafe void HandleDeviceListAddEvent(std.bc* deviceId)
        {
            string id = StringOps.StdStringToSystemString(deviceId);
            lock (m_mapMutex)
            {
                // A report after release, or a second report of a known id, is dropped and raises
                // no event.
                if (m_pNativeImpl == null || m_deviceMap.ContainsKey(id)) return;
                m_deviceMap[id] = new Device(this, id);
            }
            // BeginInvoke is called after the lock is left, so queueing the event never happens
            // while m_mapMutex is held.
            Invoker.BeginInvoke(new UuidHandler(RaiseDeviceListAddEventGuiT_), id);
        }
        /// <summary>A text source was reported: creates it, then raises TextSourceAdd on the invoker's thread.</summary>
        internal unsafe void HandleTextSourceListAddEvent(std.bc* textSourceId)
        {
            string id = StringOps.StdStringToSystemString(textSourceId);
            lock (m_mapMutex)
            {
                if (m_pNativeImpl == null || m_textSourceMap.ContainsKey(id)) return;
                m_textSourceMap[id] = new TextSource(this, id);
            }
            Invoker.BeginInvoke(new UuidHandler(RaiseTextSourceListAddEventGuiT_), id);
        }
        /// <summary>A text source was removed: keeps it among the deleted ones, then raises TextSourceRemove.</summary>
        internal unsafe void HandleTextSourceListRemoveEvent(std.bc* textSourceId)
        {
            string id = StringOps.StdStringToSystemString(textSourceId);
            lock (m_mapMutex)
            {
                // An id not in the map is ignored, so a repeated removal raises only one event.
                if (!m_textSourceMap.TryGetValue(id, out TextSource textSource)) return;
                m_textSourceMap.Remove(id);
                // The removed text source is kept rather than disposed, so gco disposes it with
                // the rest at release.
                m_deletedTextSources.Add(textSource);
            }
            Invoker.BeginInvoke(new UuidHandler(RaiseTextSourceListRemoveEventGuiT_), id);
        }

        /// <summary>Managed release: the devices and text sources, then the native part.</summary>
        private void gco()
        {
            List<Device> devices;
            List<TextSource> textSources;
            lock (m_mapMutex)
            {
                // The children are copied out and the maps cleared under the lock, then disposed
                // after it is left, so no Dispose call runs while m_mapMutex is held.
                devices = new List<Device>(m_deviceMap.Values);
                m_deviceMap.Clear();
                textSources = new List<TextSource>(m_textSourceMap.Values);
                textSources.AddRange(m_deletedTextSources);
                m_textSourceMap.Clear();
                m_deletedTextSources.Clear();
            }
            foreach (Device device in devices) device.Dispose();
            foreach (TextSource textSource in textSources) textSource.Dispose();
            // The native store is released only after its devices and text sources, and the proxy
            // after both. The proxy is null if ConnectCallbacks was never called, hence the
            // null-conditional call.
            gcp();
            m_pCbProxy?.Dispose();
        }

        /// <summary>Native release, once: drops the callbacks and the core's data store.</summary>
        private unsafe void gcp()
        {
            if (m_pNativeImpl == null) return;
            NativeMethods.Disconnect(m_pNativeImpl->m_conn);
            NativeMethods.CloseHandle(m_pNativeImpl->m_dataStoreClass);
            Marshal.FreeHGlobal((IntPtr)m_pNativeImpl);
            m_pNativeImpl = null;
        }
    }
}
