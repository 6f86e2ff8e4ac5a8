/*
 * A data store (a recorder or a file archive) and the devices and entities it reports.
 */
using System;

namespace TorreVio
{
	public enum DataStoreClass
	{
		Unknown = 0,
		Nvr = 1,
		FileArchive = 2,
	}

	public enum EntityType
	{
		Unknown = 0,
		Camera = 1,
	}

	public enum FocusDiscreteAction
	{
		AutoFocus = 0,
		Near = 1,
		Far = 2,
	}

	internal unsafe delegate void DeviceListAddDelegate(std.bc* addedDeviceId);
	internal unsafe delegate void EntityListAddDelegate(std.bc* addedEntityId);
	internal delegate void DeviceInfoChangeDelegate();
	internal delegate void EntityInfoChangeDelegate();

	public interface IDataStore
	{
		/// <summary>Whether this is a recorder or a file archive.</summary>
		DataStoreClass Class { get; }
		event UuidHandler DeviceListAdd;
		event UuidHandler TextSourceAdd;
		event UuidHandler TextSourceRemove;
		/// <summary>The device of that id, or null.</summary>
		IDevice GetDevice(string deviceId);
		/// <summary>The text source of that id, or null.</summary>
		ITextSource GetTextSource(string textSourceId);
	}

	public interface IDevice
	{
		event VoidHandler InfoChanged;
		event UuidHandler EntityListAdd;
		/// <summary>The entity of that id, or null.</summary>
		IEntity GetEntity(string entityId);
	}

	public interface IEntity
	{
		event VoidHandler InfoChanged;
		EntityType Type { get; }
		IDevice ParentDevice { get; }
	}

	public interface IEntityCamera : IEntity
	{
		event ManualRecordStateChangeHandler ManualRecordStateChange;
		event ManualRecordErrorHandler ManualRecordError;
		/// <summary>Starts or stops manual recording; the result arrives through the events.</summary>
		AvgError SetManualRecording(bool bRecord);
	}

	public interface IAlarm
	{
		event VoidHandler InfoChanged;
		/// <summary>Assigns the alarm to the logged-in user.</summary>
		void AssignAlarm();
		/// <summary>Releases the alarm's assignment.</summary>
		void UnassignAlarm();
	}
}
