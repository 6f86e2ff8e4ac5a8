/*
 * Wraps native events in managed classes chosen by their type. Event.Create takes a native event
 * ref, moves it into a NativeRef<SdkEvent>, reads its type code and builds the matching Event
 * subclass. That subclass reads every property from the core through the ref on each access.
 * NativeRef holds its value in unmanaged memory until Dispose or the finalizer frees it. An event
 * of a type with no subclass has its ref released at once.
 */
using System;
using System.Runtime.CompilerServices;
using Galrarel;

namespace TorreVio
{
    /// <summary>The native event: the core's ref to it.</summary>
    internal struct SdkEvent { public aw m_event; }

    /// <summary>Holds one native ref in unmanaged memory and releases it once.</summary>
    internal unsafe class NativeRef<T> : IDisposable where T : unmanaged
    {
        private T* m_pRef;
        public NativeRef(T value) { m_pRef = Owl.IAutoNativePtrDeleter.Copy(value); }
        ~NativeRef() { Dispose(false); }
        /// <summary>
        /// GetRef dereferences the stored pointer, so it must not be called after Dispose has set
        /// it to null.
        /// </summary>
        public T GetRef() => *m_pRef;
        protected virtual void Dispose(bool disposing) { Owl.IAutoNativePtrDeleter.Delete(m_pRef, null); m_pRef = null; }
        /// <summary>
        /// SuppressFinalize after the explicit release keeps the finalizer from running Dispose a
        /// second time.
        /// </summary>
        public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
    }

    internal abstract partial class Event
    {
        /// <summary>
        /// The event keeps the NativeRef it is given, and the native ref lives as long as that
        /// wrapper.
        /// </summary>
        protected Event(NativeRef<SdkEvent> e) { m_pNativeEvent = e; }

        /// <summary>
        /// Every property below reads through this ref, so they are valid only while m_pNativeEvent
        /// is undisposed.
        /// </summary>
        protected aw Ref => m_pNativeEvent.GetRef().m_event;
        protected EventType NativeType => (EventType)NativeMethods.GetEventType(Ref);
        public virtual string NvrUuid => NativeMethods.GetEventNvrUuid(Ref);
        public virtual DateTime TimeStamp => NativeMethods.GetEventTime(Ref);
        public virtual string Name => NativeMethods.GetEventName(Ref);
        public virtual string Message => NativeMethods.GetEventMessage(Ref);
        /// <summary>
        /// The category sits above the low 8 bits of the type code. For example, DeviceLprMatch is
        /// (3 &lt;&lt; 8) + 2 = 770, and 770 &gt;&gt; 8 gives 3, which is EventCategory.Device.
        /// </summary>
        static int SdkEvent_Special_GetCategory(SdkEvent e) => NativeMethods.GetEventType(e.m_event) >> 8;
        static int SdkEvent_Special_GetLinkMode(SdkEvent e) => NativeMethods.GetEventLinkMode(e.m_event);
        static int SdkEvent_Special_GetLinkedEventType(SdkEvent e) => NativeMethods.GetEventLinkedType(e.m_event);

        /// <summary>Reads one of the event's own fields by its property name.</summary>
        internal T Field<T>([CallerMemberName] string name = null) => NativeMethods.GetEventField(Ref, name) is object v ? (T)v : default(T);

        /// <summary>Takes over a native event ref and wraps it in the class of its type (null for no event).</summary>
        internal static Event Create(aw e)
        {
            // A handle of 0 means no event, and no NativeRef is made for it.
            if (e.h == 0) return null;
            var r = new NativeRef<SdkEvent>(new SdkEvent { m_event = e });
            // The type is read from e directly. r already owns the ref, and each subclass receives
            // r and with it that ownership.
            switch ((EventType)NativeMethods.GetEventType(e))
            {
                case EventType.AlarmAcknowledged: return new EventAlarmAcknowledged(r);
                case EventType.AlarmAssigned: return new EventAlarmAssigned(r);
                case EventType.AlarmPurged: return new EventAlarmPurged(r);
                case EventType.AlarmTriggered: return new EventAlarmTriggered(r);
                case EventType.ApplicationLicenseExpiry: return new EventApplicationLicenseExpiry(r);
                case EventType.DeviceCommunicationLost: return new EventDeviceCommunicationLost(r);
                case EventType.DeviceFailoverStarted: return new EventDeviceFailoverStarted(r);
                case EventType.DeviceLprMatch: return new EventDeviceLprMatch(r);
                case EventType.DeviceLprPlateFound: return new EventDeviceLprPlateFound(r);
                case EventType.DeviceLprPlateLost: return new EventDeviceLprPlateLost(r);
                case EventType.DeviceNoData: return new EventDeviceNoData(r);
                case EventType.DevicePacketsLost: return new EventDevicePacketsLost(r);
                case EventType.DevicePresetTourStarted: return new EventDevicePresetTourStarted(r);
                case EventType.DeviceRecordInterrupted: return new EventDeviceRecordInterrupted(r);
                case EventType.DeviceRecordingStarted: return new EventDeviceRecordingStarted(r);
                case EventType.DeviceRecordingStopped: return new EventDeviceRecordingStopped(r);
                case EventType.DeviceTextSourceEvent: return new EventDeviceTextSourceEvent(r);
                case EventType.DeviceTextTransactionEnd: return new EventDeviceTextTransactionEnd(r);
                case EventType.DeviceTextTransactionStart: return new EventDeviceTextTransactionStart(r);
                case EventType.StorageBackupEnded: return new EventStorageBackupEnded(r);
                case EventType.StorageBackupStarted: return new EventStorageBackupStarted(r);
                case EventType.StorageCreateBookmarkFailed: return new EventStorageCreateBookmarkFailed(r);
                case EventType.StorageLowDiskSpace: return new EventStorageLowDiskSpace(r);
                case EventType.StorageRecoveryEnded: return new EventStorageRecoveryEnded(r);
                case EventType.StorageUpgradeDataEnded: return new EventStorageUpgradeDataEnded(r);
                case EventType.StorageVolumeFailed: return new EventStorageVolumeFailed(r);
                case EventType.StorageVolumeRestored: return new EventStorageVolumeRestored(r);
                case EventType.StorageWriteQueueFull: return new EventStorageWriteQueueFull(r);
                case EventType.StorageWritesBlocked: return new EventStorageWritesBlocked(r);
                case EventType.StorageWritesFailed: return new EventStorageWritesFailed(r);
                case EventType.SystemEmailError: return new EventSystemEmailError(r);
                case EventType.SystemHardwareError: return new EventSystemHardwareError(r);
                case EventType.SystemNetInterfaceAdded: return new EventSystemNetInterfaceAdded(r);
                case EventType.SystemNetworkInterfaceRemoved: return new EventSystemNetworkInterfaceRemoved(r);
                case EventType.SystemPluginLoadError: return new EventSystemPluginLoadError(r);
                case EventType.SystemServerConnectionLost: return new EventSystemServerConnectionLost(r);
                case EventType.SystemServerDisconnected: return new EventSystemServerDisconnected(r);
                case EventType.SystemServerIncompatible: return new EventSystemServerIncompatible(r);
            }
            // A type with no case here, Unknown included, is released right away and yields null.
            r.Dispose();
            return null;
        }
    }
}
