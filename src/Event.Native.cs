using System;
namespace TorreVio
{
    internal class SdkEvent { }
    internal class NativeRef<T> : IDisposable { public T GetRef() => default(T); public void Dispose() { } }
    internal abstract partial class Event
    {
        public virtual string NvrUuid { get { throw new NotImplementedException(); } }
        public virtual DateTime TimeStamp { get { throw new NotImplementedException(); } }
        public virtual string Name { get { throw new NotImplementedException(); } }
        public virtual string Message { get { throw new NotImplementedException(); } }
        static int SdkEvent_Special_GetCategory(SdkEvent e) { throw new NotImplementedException(); }
        static int SdkEvent_Special_GetLinkMode(SdkEvent e) { throw new NotImplementedException(); }
        static int SdkEvent_Special_GetLinkedEventType(SdkEvent e) { throw new NotImplementedException(); }
    }
    internal struct EventStreamerNativeImpl { public int m_conn; }
    internal class EventStreamerCbProxy { }
    internal partial class EventStreamer
    {
        public virtual void Start() { throw new NotImplementedException(); }
        public virtual void Stop() { throw new NotImplementedException(); }
        private void Dispose_Unmanaged_() { }
    }
    public class QueryParams { }
}
