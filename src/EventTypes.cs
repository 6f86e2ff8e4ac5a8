/*
 * Event kinds, categories and the types the event interfaces use.
 */
using System;
using System.Collections.Generic;

namespace TorreVio
{
	public delegate void EventStreamerEventHandler(IEvent newEvent);

	public enum EventCategory
	{
		Unknown = 0,
		Alarm,
		Application,
		Device,
		Storage,
		System,
	}

	/// <summary>How an event relates to another: a start paired with its end.</summary>
	public enum EventLinkMode
	{
		None = 0,
		Start,
		End,
	}

	/// <summary>Event kinds; each value holds its EventCategory in the bits above the low 8.</summary>
	public enum EventType
	{
		Unknown = 0,
		AlarmAcknowledged = (int)EventCategory.Alarm << 8, AlarmAssigned, AlarmPurged, AlarmTriggered,
		ApplicationLicenseExpiry = (int)EventCategory.Application << 8,
		DeviceCommunicationLost = (int)EventCategory.Device << 8, DeviceFailoverStarted, DeviceLprMatch, DeviceLprPlateFound, DeviceLprPlateLost,
		DeviceNoData, DevicePacketsLost, DevicePresetTourStarted, DeviceRecordInterrupted, DeviceRecordingStarted,
		DeviceRecordingStopped, DeviceTextSourceEvent, DeviceTextTransactionEnd, DeviceTextTransactionStart,
		StorageBackupEnded = (int)EventCategory.Storage << 8, StorageBackupStarted, StorageCreateBookmarkFailed, StorageLowDiskSpace, StorageRecoveryEnded,
		StorageUpgradeDataEnded, StorageVolumeFailed, StorageVolumeRestored, StorageWriteQueueFull, StorageWritesBlocked,
		StorageWritesFailed,
		SystemEmailError = (int)EventCategory.System << 8, SystemHardwareError, SystemNetInterfaceAdded, SystemNetworkInterfaceRemoved, SystemPluginLoadError,
		SystemServerConnectionLost, SystemServerDisconnected, SystemServerIncompatible,
	}

	public enum AlarmAcknowledgeType
	{
		Acknowledged = 0,
		FalseAlarm,
	}

	public enum AlarmTriggerType
	{
		Manual = 0,
		Rule,
	}

	[Flags]
	public enum BackupStateFlags
	{
		None = 0,
		Completed = 0x1,
		Aborted = 0x2,
		Failed = 0x4,
	}

	public interface IEventCategoryApplication : IEvent { }
	public interface IEventCategoryStorage : IEvent { }
	public interface IEventCategorySystem : IEvent { }

	/// <summary>The email message an email error event carries.</summary>
	public interface IEmailMessage
	{
		string Subject { get; }
		string Body { get; }
		List<string> Recipients { get; }
	}

	/// <summary>An address of a network interface and its subnet mask.</summary>
	public class NetworkInterfaceAddress
	{
		public System.Net.IPAddress Address { get; set; }
		public System.Net.IPAddress SubnetMask { get; set; }
	}
}
