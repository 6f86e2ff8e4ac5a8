using System;
namespace TorreVio
{
    internal struct DeviceNativeImpl { public int m_conn; }
    internal struct EntityNativeImpl { public int m_conn; }
    internal partial class Device
    {
        public virtual IEntity GetEntity(string entityId) { throw new NotImplementedException(); }
        internal unsafe void HandleEntityListAddEvent(std.bc* entityId) { throw new NotImplementedException(); }
        private void InvokeDispose() { }
        private void ReleaseNativeImpl() { }
    }
    internal partial class Entity
    {
        private void ReleaseNativeImpl() { }
    }
    internal partial class EntityCamera
    {
        protected override unsafe void SetupPrivateImpl_(Galrarel.eo* pEntity) { throw new NotImplementedException(); }
        public virtual AvgError SetManualRecording(bool bRecord) { throw new NotImplementedException(); }
    }
    internal class TextSource : ITextSource
    {
        public event VoidHandler InfoChanged;
        public bool Valid => throw new NotImplementedException();
        public string ReportingNvrUuid => throw new NotImplementedException();
        public string ReportingDataStoreUuid => throw new NotImplementedException();
        public string TextSourceId => throw new NotImplementedException();
        public string Name => throw new NotImplementedException();
        public TextSourceState State => throw new NotImplementedException();
    }
}
