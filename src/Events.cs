/*
 * The concrete events: one class per event interface, chosen by the event's type (Event.Create).
 * Every field reads the native event through Event.Field.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Runtime.CompilerServices;

namespace TorreVio
{
    /// <summary>
    /// Base of the alarm events: alarm id and name are declared once here, so each concrete alarm
    /// class adds only its own fields.
    /// </summary>
    internal abstract class EventCategoryAlarm : Event, IEventCategoryAlarm
    {
        /// <summary>
        /// Protected, so only the concrete alarm classes build it; the native event reference goes
        /// to the Event base unchanged.
        /// </summary>
        protected EventCategoryAlarm(NativeRef<SdkEvent> e) : base(e) { }
        /// <summary>
        /// Type passes through the base's NativeType instead of a constant per class, so the
        /// reported type is whatever the native event carries; each category class repeats this
        /// override.
        /// </summary>
        public override EventType Type => NativeType;
        /// <summary>
        /// Each access calls Field again, so nothing is cached on this object. Field gets no name
        /// here, unlike EventPart below, which passes names of the form "Part.Property".
        /// </summary>
        public string AlarmId => Field<string>();
        public string AlarmName => Field<string>();
    }
    /// <summary>
    /// The application, storage and system categories add no shared fields; they give their
    /// concrete classes the category interface and the Type override.
    /// </summary>
    internal abstract class EventCategoryApplication : Event, IEventCategoryApplication
    {
        protected EventCategoryApplication(NativeRef<SdkEvent> e) : base(e) { }
        public override EventType Type => NativeType;
    }
    /// <summary>
    /// Device events share device id and name; the storage write events declare their own DeviceId
    /// because they are not in this category.
    /// </summary>
    internal abstract class EventCategoryDevice : Event, IEventCategoryDevice
    {
        protected EventCategoryDevice(NativeRef<SdkEvent> e) : base(e) { }
        public override EventType Type => NativeType;
        public string DeviceId => Field<string>();
        public string DeviceName => Field<string>();
    }
    internal abstract class EventCategoryStorage : Event, IEventCategoryStorage
    {
        protected EventCategoryStorage(NativeRef<SdkEvent> e) : base(e) { }
        public override EventType Type => NativeType;
    }
    internal abstract class EventCategorySystem : Event, IEventCategorySystem
    {
        protected EventCategorySystem(NativeRef<SdkEvent> e) : base(e) { }
        public override EventType Type => NativeType;
    }

    /// <summary>
    /// Adds the kind, note and time of the acknowledgement to the alarm id and name from the
    /// category.
    /// </summary>
    internal class EventAlarmAcknowledged : EventCategoryAlarm, IEventAlarmAcknowledged
    {
        public EventAlarmAcknowledged(NativeRef<SdkEvent> e) : base(e) { }
        public AlarmAcknowledgeType AcknowledgementType => Field<AlarmAcknowledgeType>();
        public string Note => Field<string>();
        public DateTime AcknowledgementTimeStamp => Field<DateTime>();
    }
    /// <summary>
    /// Gives the user the alarm was assigned to, as id and name, next to the alarm's own id and
    /// name.
    /// </summary>
    internal class EventAlarmAssigned : EventCategoryAlarm, IEventAlarmAssigned
    {
        public EventAlarmAssigned(NativeRef<SdkEvent> e) : base(e) { }
        public string UserId => Field<string>();
        public string UserName => Field<string>();
    }
    internal class EventAlarmPurged : EventCategoryAlarm, IEventAlarmPurged
    {
        public EventAlarmPurged(NativeRef<SdkEvent> e) : base(e) { }
        public string Note => Field<string>();
    }
    /// <summary>
    /// The trigger kind and its time; the alarm id and name come from the category.
    /// </summary>
    internal class EventAlarmTriggered : EventCategoryAlarm, IEventAlarmTriggered
    {
        public EventAlarmTriggered(NativeRef<SdkEvent> e) : base(e) { }
        public AlarmTriggerType TriggerType => Field<AlarmTriggerType>();
        public DateTime TriggerTimeStamp => Field<DateTime>();
    }
    /// <summary>
    /// Each remaining count is read as a ushort, so it ranges from 0 to 65535; DaysTillExpiry is a
    /// signed int and is returned as read.
    /// </summary>
    internal class EventApplicationLicenseExpiry : EventCategoryApplication, IEventApplicationLicenseExpiry
    {
        public EventApplicationLicenseExpiry(NativeRef<SdkEvent> e) : base(e) { }
        public bool IsValid => Field<bool>();
        public int DaysTillExpiry => Field<int>();
        public ushort RemainingDeviceConnections => Field<ushort>();
        public ushort RemainingLANClients => Field<ushort>();
        public ushort RemainingLprChannels => Field<ushort>();
        public ushort RemainingSdkClients => Field<ushort>();
        public ushort RemainingIntegrationClients => Field<ushort>();
        public ushort RemainingAudioChannels => Field<ushort>();
        public ushort RemainingTextTransactSources => Field<ushort>();
    }
    internal class EventDeviceCommunicationLost : EventCategoryDevice, IEventDeviceCommunicationLost
    {
        public EventDeviceCommunicationLost(NativeRef<SdkEvent> e) : base(e) { }
        public RebootReason Reason => Field<RebootReason>();
    }
    /// <summary>
    /// FailoverLevel is a byte, so it ranges from 0 to 255.
    /// </summary>
    internal class EventDeviceFailoverStarted : EventCategoryDevice, IEventDeviceFailoverStarted
    {
        public EventDeviceFailoverStarted(NativeRef<SdkEvent> e) : base(e) { }
        public byte FailoverLevel => Field<byte>();
    }
    /// <summary>
    /// A match carries both the plate as detected and the candidate it was matched to, with a
    /// single Confidence for the pair.
    /// </summary>
    internal class EventDeviceLprMatch : EventCategoryDevice, IEventDeviceLprMatch
    {
        public EventDeviceLprMatch(NativeRef<SdkEvent> e) : base(e) { }
        public string DetectedLicensePlate => Field<string>();
        public string CandidateLicensePlate => Field<string>();
        public float Confidence => Field<float>();
    }
    /// <summary>
    /// Plate found and plate lost carry the same two fields, the plate string and a confidence.
    /// </summary>
    internal class EventDeviceLprPlateFound : EventCategoryDevice, IEventDeviceLprPlateFound
    {
        public EventDeviceLprPlateFound(NativeRef<SdkEvent> e) : base(e) { }
        public string LicensePlateString => Field<string>();
        public float Confidence => Field<float>();
    }
    internal class EventDeviceLprPlateLost : EventCategoryDevice, IEventDeviceLprPlateLost
    {
        public EventDeviceLprPlateLost(NativeRef<SdkEvent> e) : base(e) { }
        public string LicensePlateString => Field<string>();
        public float Confidence => Field<float>();
    }
    internal class EventDeviceNoData : EventCategoryDevice, IEventDeviceNoData
    {
        public EventDeviceNoData(NativeRef<SdkEvent> e) : base(e) { }
        public TimeSpan NoDataDuration => Field<TimeSpan>();
    }
    /// <summary>
    /// Declares a NoDataDuration of its own next to the lost percentage; it does not inherit from
    /// EventDeviceNoData.
    /// </summary>
    internal class EventDevicePacketsLost : EventCategoryDevice, IEventDevicePacketsLost
    {
        public EventDevicePacketsLost(NativeRef<SdkEvent> e) : base(e) { }
        public TimeSpan NoDataDuration => Field<TimeSpan>();
        public float LostPercentage => Field<float>();
    }
    internal class EventDevicePresetTourStarted : EventCategoryDevice, IEventDevicePresetTourStarted
    {
        public EventDevicePresetTourStarted(NativeRef<SdkEvent> e) : base(e) { }
        public ushort PresetTourLogicalId => Field<ushort>();
    }
    internal class EventDeviceRecordInterrupted : EventCategoryDevice, IEventDeviceRecordInterrupted
    {
        public EventDeviceRecordInterrupted(NativeRef<SdkEvent> e) : base(e) { }
        public ValueType LastRecordingTime => Field<ValueType>();
    }
    internal class EventDeviceRecordingStarted : EventCategoryDevice, IEventDeviceRecordingStarted
    {
        public EventDeviceRecordingStarted(NativeRef<SdkEvent> e) : base(e) { }
        public DateTime EventTimeStamp => Field<DateTime>();
    }
    internal class EventDeviceRecordingStopped : EventCategoryDevice, IEventDeviceRecordingStopped
    {
        public EventDeviceRecordingStopped(NativeRef<SdkEvent> e) : base(e) { }
        public DateTime EventTimeStamp => Field<DateTime>();
    }
    /// <summary>
    /// One line of a text transaction: source id, transaction id and line number; the start and end
    /// events below carry only the source id.
    /// </summary>
    internal class EventDeviceTextSourceEvent : EventCategoryDevice, IEventDeviceTextSourceEvent
    {
        public EventDeviceTextSourceEvent(NativeRef<SdkEvent> e) : base(e) { }
        public string TextSourceId => Field<string>();
        public ulong TransactionId => Field<ulong>();
        public int LineNumber => Field<int>();
    }
    internal class EventDeviceTextTransactionEnd : EventCategoryDevice, IEventDeviceTextTransactionEnd
    {
        public EventDeviceTextTransactionEnd(NativeRef<SdkEvent> e) : base(e) { }
        public string TextSourceId => Field<string>();
    }
    internal class EventDeviceTextTransactionStart : EventCategoryDevice, IEventDeviceTextTransactionStart
    {
        public EventDeviceTextTransactionStart(NativeRef<SdkEvent> e) : base(e) { }
        public string TextSourceId => Field<string>();
    }
    /// <summary>
    /// Ends a backup with a set of state flags rather than a single state value.
    /// </summary>
    internal class EventStorageBackupEnded : EventCategoryStorage, IEventStorageBackupEnded
    {
        public EventStorageBackupEnded(NativeRef<SdkEvent> e) : base(e) { }
        public BackupStateFlags Flags => Field<BackupStateFlags>();
    }
    internal class EventStorageBackupStarted : EventCategoryStorage, IEventStorageBackupStarted
    {
        public EventStorageBackupStarted(NativeRef<SdkEvent> e) : base(e) { }
        public bool ScheduledBackup => Field<bool>();
    }
    internal class EventStorageCreateBookmarkFailed : EventCategoryStorage, IEventStorageCreateBookmarkFailed
    {
        public EventStorageCreateBookmarkFailed(NativeRef<SdkEvent> e) : base(e) { }
        public string BookmarkName => Field<string>();
    }
    /// <summary>
    /// Reports the volume root and how full it is as a percentage of its target size.
    /// </summary>
    internal class EventStorageLowDiskSpace : EventCategoryStorage, IEventStorageLowDiskSpace
    {
        public EventStorageLowDiskSpace(NativeRef<SdkEvent> e) : base(e) { }
        public string VolumeRoot => Field<string>();
        public float PercentOfTargetSize => Field<float>();
    }
    internal class EventStorageRecoveryEnded : EventCategoryStorage, IEventStorageRecoveryEnded
    {
        public EventStorageRecoveryEnded(NativeRef<SdkEvent> e) : base(e) { }
        public StorageRecoveryState State => Field<StorageRecoveryState>();
    }
    internal class EventStorageUpgradeDataEnded : EventCategoryStorage, IEventStorageUpgradeDataEnded
    {
        public EventStorageUpgradeDataEnded(NativeRef<SdkEvent> e) : base(e) { }
        public StorageUpgradeState State => Field<StorageUpgradeState>();
    }
    internal class EventStorageVolumeFailed : EventCategoryStorage, IEventStorageVolumeFailed
    {
        public EventStorageVolumeFailed(NativeRef<SdkEvent> e) : base(e) { }
        public string VolumePath => Field<string>();
        public StorageVolumeFailedReason Reason => Field<StorageVolumeFailedReason>();
    }
    internal class EventStorageVolumeRestored : EventCategoryStorage, IEventStorageVolumeRestored
    {
        public EventStorageVolumeRestored(NativeRef<SdkEvent> e) : base(e) { }
        public string VolumePath => Field<string>();
    }
    /// <summary>
    /// The storage category has no device fields, so the write-queue and write events declare
    /// DeviceId themselves.
    /// </summary>
    internal class EventStorageWriteQueueFull : EventCategoryStorage, IEventStorageWriteQueueFull
    {
        public EventStorageWriteQueueFull(NativeRef<SdkEvent> e) : base(e) { }
        public string DeviceId => Field<string>();
        public DateTime BeginTime => Field<DateTime>();
        public bool IsBlocked => Field<bool>();
    }
    internal class EventStorageWritesBlocked : EventCategoryStorage, IEventStorageWritesBlocked
    {
        public EventStorageWritesBlocked(NativeRef<SdkEvent> e) : base(e) { }
        public string DeviceId => Field<string>();
        public DateTime BeginTime => Field<DateTime>();
    }
    /// <summary>
    /// NumFailed is a uint, so it cannot be negative.
    /// </summary>
    internal class EventStorageWritesFailed : EventCategoryStorage, IEventStorageWritesFailed
    {
        public EventStorageWritesFailed(NativeRef<SdkEvent> e) : base(e) { }
        public string DeviceId => Field<string>();
        public string VolumePath => Field<string>();
        public uint NumFailed => Field<uint>();
    }
    /// <summary>
    /// Email and Smtp build a new part on every access; both read this same event, with field names
    /// prefixed "Email." and "Smtp.".
    /// </summary>
    internal class EventSystemEmailError : EventCategorySystem, IEventSystemEmailError
    {
        public EventSystemEmailError(NativeRef<SdkEvent> e) : base(e) { }
        public IEmailMessage Email => new EmailMessage(this);
        public ISmtpSettings Smtp => new SmtpSettings(this);
    }
    internal class EventSystemHardwareError : EventCategorySystem, IEventSystemHardwareError
    {
        public EventSystemHardwareError(NativeRef<SdkEvent> e) : base(e) { }
        public string Description => Field<string>();
        public string TrapObjectId => Field<string>();
        public string ObjectId => Field<string>();
    }
    /// <summary>
    /// Added and removed both expose the interface through a NetworkInterface part with prefix
    /// "Interface", so its fields are read as "Interface.Name" and so on.
    /// </summary>
    internal class EventSystemNetInterfaceAdded : EventCategorySystem, IEventSystemNetInterfaceAdded
    {
        public EventSystemNetInterfaceAdded(NativeRef<SdkEvent> e) : base(e) { }
        public INetworkInterface Interface => new NetworkInterface(this);
    }
    internal class EventSystemNetworkInterfaceRemoved : EventCategorySystem, IEventSystemNetworkInterfaceRemoved
    {
        public EventSystemNetworkInterfaceRemoved(NativeRef<SdkEvent> e) : base(e) { }
        public INetworkInterface Interface => new NetworkInterface(this);
    }
    internal class EventSystemPluginLoadError : EventCategorySystem, IEventSystemPluginLoadError
    {
        public EventSystemPluginLoadError(NativeRef<SdkEvent> e) : base(e) { }
        public string PluginName => Field<string>();
    }
    internal class EventSystemServerConnectionLost : EventCategorySystem, IEventSystemServerConnectionLost
    {
        public EventSystemServerConnectionLost(NativeRef<SdkEvent> e) : base(e) { }
        public string ServerName => Field<string>();
    }
    internal class EventSystemServerDisconnected : EventCategorySystem, IEventSystemServerDisconnected
    {
        public EventSystemServerDisconnected(NativeRef<SdkEvent> e) : base(e) { }
        public string ServerName => Field<string>();
    }
    internal class EventSystemServerIncompatible : EventCategorySystem, IEventSystemServerIncompatible
    {
        public EventSystemServerIncompatible(NativeRef<SdkEvent> e) : base(e) { }
        public string ServerName => Field<string>();
    }

    /// <summary>A part of an event (its SMTP settings, email or network interface): fields named "Part.Property".</summary>
    internal abstract class EventPart
    {
        /// <summary>
        /// The event every read goes through; a part holds no field values of its own.
        /// </summary>
        private readonly Event m_event;
        /// <summary>
        /// Built once as the part name plus a dot, so each read only appends the property name.
        /// </summary>
        private readonly string m_prefix;
        /// <summary>
        /// For part "Smtp", the prefix becomes "Smtp.".
        /// </summary>
        protected EventPart(Event e, string part) { m_event = e; m_prefix = part + "."; }
        /// <summary>
        /// CallerMemberName fills name with the calling property's name, so
        /// SmtpSettings.ServerAddress reads "Smtp.ServerAddress". Renaming a property changes the
        /// field it reads, and passing a name explicitly overrides it.
        /// </summary>
        protected T F<T>([CallerMemberName] string name = null) => m_event.Field<T>(m_prefix + name);
    }

    /// <summary>
    /// SMTP settings of the email-error event; every property reads a field under the "Smtp."
    /// prefix, with the type given to F.
    /// </summary>
    internal class SmtpSettings : EventPart, ISmtpSettings
    {
        public SmtpSettings(Event e) : base(e, "Smtp") { }
        public string ServerAddress => F<string>();
        public string Username => F<string>();
        public string Password => F<string>();
        public string SenderAddress => F<string>();
        public string SenderName => F<string>();
        public uint TimeoutPeriod => F<uint>();
        public uint ServerPort => F<uint>();
        public bool NeedsAuthentication => F<bool>();
        public bool UsesSSL => F<bool>();
    }

    /// <summary>
    /// Subject, body and recipients of the email the event reports, each read under the "Email."
    /// prefix.
    /// </summary>
    internal class EmailMessage : EventPart, IEmailMessage
    {
        public EmailMessage(Event e) : base(e, "Email") { }
        public string Subject => F<string>();
        public string Body => F<string>();
        public List<string> Recipients => F<List<string>>();
    }

    internal class NetworkInterface : EventPart, INetworkInterface
    {
        /// <summary>
        /// The part name "Interface" gives field names such as "Interface.InterfaceType" and
        /// "Interface.Name".
        /// </summary>
        public NetworkInterface(Event e) : base(e, "Interface") { }
        /// <summary>
        /// The enum nested in INetworkInterface is read through the same F call as the plain
        /// numbers.
        /// </summary>
        public INetworkInterface.NetworkInterfaceType InterfaceType => F<INetworkInterface.NetworkInterfaceType>();
        public ulong InterfaceSpeedBitsPerSec => F<ulong>();
        /// <summary>
        /// MTUBits is a ushort, so it ranges from 0 to 65535.
        /// </summary>
        public ushort MTUBits => F<ushort>();
        public ulong RxCapacityBytesPerSec => F<ulong>();
        public ulong TxCapacityBytesPerSec => F<ulong>();
        /// <summary>
        /// Addresses and gateways come back as lists of the types F is asked for, one list per
        /// access.
        /// </summary>
        public List<NetworkInterfaceAddress> Addresses => F<List<NetworkInterfaceAddress>>();
        public List<IPAddress> Gateways => F<List<IPAddress>>();
        public string Name => F<string>();
        public string Description => F<string>();
        public string FriendlyName => F<string>();
        public string PhysicalAddress => F<string>();
    }
}
