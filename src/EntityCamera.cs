using System;
using Galrarel;

namespace TorreVio
{
    internal partial class EntityCamera
    {
        public EntityCamera(Device device, string entityId) : base(device, entityId) { }

        /// <summary>Connects the camera's callbacks to the native entity.</summary>
        protected override unsafe void SetupPrivateImpl_(eo* pEntity)
        {
            EntityCameraCbProxy proxy = new EntityCameraCbProxy(this);
            m_pCbProxy = proxy;
            m_pNativeImpl->m_conn = NativeMethods.ConnectEntity(m_pDevice.Conn, pEntity, new EntityInfoChangeDelegate(proxy.HandleEntityInfoChange),
                new ManualRecordStateChangeDelegate(proxy.HandleManualRecordStateChange), new ManualRecordErrorDelegate(proxy.HandleManualRecordError));
        }

        public virtual AvgError SetManualRecording(bool bRecord) { throw new NotImplementedException(); }
    }
}
