/*
 * Base wrapper for an entity of a device. The constructor opens the entity through the device's
 * connection into unmanaged memory, then calls the virtual SetupPrivateImpl_, where a derived
 * class connects its callbacks, fills m_conn and sets m_pCbProxy. ReleaseNativeImpl undoes this
 * once.
 */
using System;
using System.Runtime.InteropServices;
using Galrarel;

namespace TorreVio
{
    internal struct EntityNativeImpl
    {
        public eo m_entity;
        public int m_conn;
    }

    internal unsafe abstract partial class Entity
    {
        protected Entity(Device device, string entityId)
        {
            m_pDevice = device;
            EntityId = entityId;
            m_pNativeImpl = (EntityNativeImpl*)Marshal.AllocHGlobal(sizeof(EntityNativeImpl));
            m_pNativeImpl->m_entity = NativeMethods.OpenEntity(device.Conn, entityId);
            // SetupPrivateImpl_ runs from the base constructor, before the derived constructor's
            // body, and receives a pointer into the unmanaged block.
            SetupPrivateImpl_(&m_pNativeImpl->m_entity);
        }

        internal string EntityId { get; }
        internal Device Device => m_pDevice;
        internal int Conn => m_pNativeImpl == null ? 0 : m_pNativeImpl->m_conn;

        /// <summary>Releases the native entity once: its callbacks, then the core's reference.</summary>
        private void ReleaseNativeImpl()
        {
            if (m_pNativeImpl == null) return;
            NativeMethods.Disconnect(m_pNativeImpl->m_conn);
            NativeMethods.CloseHandle(m_pNativeImpl->m_entity.h);
            Marshal.FreeHGlobal((IntPtr)m_pNativeImpl);
            m_pNativeImpl = null;
            m_pCbProxy?.Dispose();
        }
    }
}
