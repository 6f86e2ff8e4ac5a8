/*
 * Wraps one device of a data store and the camera entities it reports. The constructor connects
 * through the store's connection, with info-change and entity-add callbacks routed through
 * DeviceCbProxy. Entity reports fill m_entityMap under m_mapMutex and queue EntityListAdd on the
 * invoker's thread. InvokeDispose disposes the entities first, then the native connection, then
 * the proxy.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Galrarel;

namespace TorreVio
{
    internal struct DeviceNativeImpl
    {
        public int m_conn;
    }

    internal unsafe partial class Device
    {
        public Device(DataStore dataStore, string deviceId)
        {
            m_pDataStore = dataStore;
            DeviceId = deviceId;
            m_entityMap = new Dictionary<string, Entity>();
            m_pCbProxy = new DeviceCbProxy(this);
            m_pNativeImpl = (DeviceNativeImpl*)Marshal.AllocHGlobal(sizeof(DeviceNativeImpl));
            m_pNativeImpl->m_conn = NativeMethods.ConnectDevice(dataStore.Conn, deviceId,
                new DeviceInfoChangeDelegate(m_pCbProxy.HandleDeviceInfoChange), new EntityListAddDelegate(m_pCbProxy.HandleDeviceEntityListAdd));
        }

        ~Device() { Dispose(false); }

        internal string DeviceId { get; }
        internal int Conn => m_pNativeImpl == null ? 0 : m_pNativeImpl->m_conn;

        public virtual IEntity GetEntity(string entityId)
        {
            // A null id gives null instead of the exception TryGetValue would throw.
            lock (m_mapMutex) return entityId != null && m_entityMap.TryGetValue(entityId, out var entity) ? entity : null;
        }

        /// <summary>An entity was reported: creates it by its type, then raises EntityListAdd on the invoker's thread.</summary>
        public void HandleEntityListAddEvent(std.bc* addedEntityId)
        {
            string id = StringOps.StdStringToSystemString(addedEntityId);
            lock (m_mapMutex)
            {
                if (m_pNativeImpl == null || m_entityMap.ContainsKey(id)) return;
                // Only cameras are kept. An entity of any other type is not stored and raises no
                // event, so a later report of it is checked again.
                if ((EntityType)NativeMethods.GetEntityType(Conn, id) != EntityType.Camera) return;
                m_entityMap[id] = new EntityCamera(this, id);
            }
            Invoker.BeginInvoke(new UuidHandler(RaiseEntityListAddEventGuiT_), id);
        }

        private void InvokeDispose()
        {
            List<Entity> entities;
            lock (m_mapMutex)
            {
                // The entities are copied and the map cleared under the lock, then disposed
                // outside it, before the device's own connection is dropped.
                entities = new List<Entity>(m_entityMap.Values);
                m_entityMap.Clear();
            }
            foreach (Entity entity in entities) entity.Dispose();
            ReleaseNativeImpl();
            m_pCbProxy.Dispose();
        }

        private void ReleaseNativeImpl()
        {
            if (m_pNativeImpl == null) return;
            NativeMethods.Disconnect(m_pNativeImpl->m_conn);
            Marshal.FreeHGlobal((IntPtr)m_pNativeImpl);
            m_pNativeImpl = null;
        }
    }
}
