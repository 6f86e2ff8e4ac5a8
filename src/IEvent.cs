using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace TorreVio
{
    /// <summary>
    /// Event interface
    /// </summary>
    public interface IEvent
    {
        /// <summary>
        /// The event type. Defines the interface to use when handling an event.
        /// <seealso cref="EventType"/>
        /// <seealso cref="EventCategory"/>s
        /// </summary>
        EventType Type
        {
            get;
        }
        /// <summary>
        /// The originating nvr uuid for this specific event
        /// </summary>
        string NvrUuid
        {
            get;
        }
        /// <summary>
        /// The category of the event.  Defines the base interface to use when handling an event.
        /// </summary>
        EventCategory Category
        {
            get;
        }
        /// <summary>
        /// Returns how the event is linked to other events
        /// </summary>
        EventLinkMode LinkMode
        {
            get;
        }
        /// <summary>
        /// Returns the timestamp of this event
        /// </summary>
        DateTime TimeStamp
        {
            get;
        }
        /// <summary>
        /// Returns the name of this event as a string
        /// </summary>
        string Name
        {
            get;
        }
        /// <summary>
        /// Returns the message of this event as a string
        /// </summary>
        string Message
        {
            get;
        }
        /// <summary>
        /// If this event is linked, it will return the type of event it is linked to. Such as DeviceNoDataEnd when DeviceNoDataBegin is the master event.
        /// Some events will throw an error if queried when not linked such as LPR match since it is listed as linked on the CLU
        /// <seealso cref="IsEventLinked"/>
        /// </summary>
        EventType LinkedEventType
        {
            get;
        }

    }

    /// <summary>
    /// Interface that inherits from IEvent
    /// Has required functions to access alarm acknowledged properties
    /// </summary>
    public interface IEventAlarmAcknowledged : IEventCategoryAlarm
    {

        /// <summary>
        /// Determines what type of acknowledgement was sent
        /// <seealso cref="AlarmAcknowledgeType"/>
        /// </summary>
        AlarmAcknowledgeType AcknowledgementType
        {
            get;
        }

        /// <summary>
        /// The user note associated with the Alarm acknowledgement
        /// </summary>
        string Note
        {
            get;
        }

        /// <summary>
        /// Timestamp when the user clicked acknowlege
        /// </summary>
        DateTime AcknowledgementTimeStamp
        {
            get;
        }


    }
    /// <summary>
    /// Interface that inherits from IEvent
    /// Has required functions to access alarm assigned properties
    /// </summary>
    public interface IEventAlarmAssigned : IEventCategoryAlarm
    {
        /// <summary>
        /// Returns the user id of the user assignment
        /// </summary>
        string UserId
        {
            get;
        }

        /// <summary>
        /// Returns the user name of the user assignment
        /// </summary>
        string UserName
        {
            get;
        }
    }

    /// <summary>
    /// Interface that inherits from Event
    /// Has required functions to access alarm purge properties
    /// </summary>
    public interface IEventAlarmPurged : IEventCategoryAlarm
    {
        /// <summary>
        /// The user note associated with this alarm purge
        /// </summary>
        string Note
        {
            get;
        }
        
    }

    /// <summary>
    /// Interface that inherits from IEvent
    /// Has required functions to access alarm triggered properties
    /// </summary>
    public interface IEventAlarmTriggered : IEventCategoryAlarm
    {

        /// <summary>
        /// Determines what type of trigger caused this Alarm
        /// <seealso cref="AlarmTriggerType"/>
        /// </summary>
        AlarmTriggerType TriggerType
        {
            get;
        }

        /// <summary>
        /// Timestamp of when the alarm is triggered
        /// </summary>
        DateTime TriggerTimeStamp
        {
            get;
        }


    }

    /// <summary>
    /// Interface that inherits from IEvent
    /// Has required functions to access Application License Expiry Properties
    /// </summary>
    public interface IEventApplicationLicenseExpiry : IEventCategoryApplication
    {
        /// <summary>
        /// Determines if the server's current application license is valid or invalid
        /// </summary>
        bool IsValid
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
        }

        /// <summary>
        /// Returns the number of days left on the current license
        /// </summary>
        int DaysTillExpiry
        {
            get;
        }

        /// <summary>
        /// Returns the remaining device connections allowed
        /// </summary>
        ushort RemainingDeviceConnections
        {
            get;
        }

        /// <summary>
        /// Returns the remaining clients allowed on the LAN
        /// </summary>
        ushort RemainingLANClients
        {
            get;
        }

        /// <summary>
        /// Returns the remaining LPR channels allowed on this license
        /// </summary>
        ushort RemainingLprChannels
        {
            get;
        }

        /// <summary>
        /// Returns the remaining SDK clients allowed on this license
        /// </summary>
        ushort RemainingSdkClients
        {
            get;
        }

        /// <summary>
        /// Returns the remaining integration clients allowed on this license
        /// </summary>
        ushort RemainingIntegrationClients
        {
            get;
        }

        /// <summary>
        /// Returns the remaining audio channels allowed on this license
        /// </summary>
        ushort RemainingAudioChannels
        {
            get;
        }

        /// <summary>
        /// Returns the remaining text/transact source credits allowed on this license
        /// </summary>
        ushort RemainingTextTransactSources
        {
            get;
        }

    }

    /// <summary>
    /// This is a "masking" interface and not meant to be used independantly. Specific event interfaces are inheritted by this interface
    /// </summary>
    public interface IEventCategoryAlarm : IEvent
    {
        /// <summary>
        /// Returns the alarm id
        /// </summary>
        string AlarmId
        {
            get;
        }

        /// <summary>
        /// Returns the alarm name
        /// </summary>
        string AlarmName
        {
            get;
        }
    }

    /// <summary>
    /// This is a "masking" interface and not meant to be used independantly. Specific event interfaces are inheritted by this interface
    /// </summary>
    public interface IEventCategoryDatabase : IEvent
    {
        /// <summary>
        /// Returns the Name of the database
        /// </summary>
        string DatabaseName
        {
            get;
        }
    }
    /// <summary>
    /// This is a "masking" interface and not meant to be used independantly. Specific event interfaces are inheritted by this interface
    /// </summary>
    public interface IEventCategoryDevice : IEvent
    {
        /// <summary>
        /// Returns the UUID of the reporting device as a string
        /// </summary>
        string DeviceId
        {
            get;
        }

        /// <summary>
        /// Retrieves the Device's name as a string
        /// </summary>
        string DeviceName
        {
            get;
        }
    }

    /// <summary>
    /// This is a "masking" interface and not meant to be used independantly. Specific event interfaces are inheritted by this interface
    /// </summary>
    public interface IEventCategoryUser : IEvent
    {
        /// <summary>
        /// Returns the User UUID as a string
        /// </summary>
        string UserId
        {
            get;
        }
        /// <summary>
        /// Returns the User Name as a string
        /// </summary>
        string UserName
        {
            get;
        }
        /// <summary>
        /// Returns the Client UUID as a string
        /// </summary>
        string ClientUuid
        {
            get;
        }
        /// <summary>
        /// Returns the Client Name as a string
        /// </summary>
        string ClientName
        {
            get;
        }
    }

    /// <summary>
    /// Interface that inherits from IEvent
    /// Has required functions to access Device Communication Lost properties
    /// </summary>
    public interface IEventDeviceCommunicationLost : IEventCategoryDevice
    {
        /// <summary>
        /// Returns the reason why the device was rebooted
        /// <seealso cref="RebootReason"/>
        /// </summary>
        RebootReason Reason
        {
            get;
        }
    }

    /// <summary>
    /// Interface that inherits from IEvent
    /// Has required functions to access Device Fail Started properties
    /// </summary>
    public interface IEventDeviceFailoverStarted : IEventCategoryDevice
    {

        /// <summary>
        /// Returns the level of failover for this camera
        /// </summary>
        byte FailoverLevel
        {
            get;
        }


    }

    /// <summary>
    /// Interface that inherits from IEvent
    /// Has required functions to access Device Lpr Match properties
    /// </summary>
    public interface IEventDeviceLprMatch : IEventCategoryDevice
    {
        /// <summary>
        /// Returns the detected license plate as a string
        /// </summary>
        string DetectedLicensePlate
        {
            get;
        }
        /// <summary>
        /// Returns the candidate license plate as a string
        /// </summary>
        string CandidateLicensePlate
        {
            get;
        }
        /// <summary>
        /// Confidence value detected plate matched the candidate
        /// </summary>
        float Confidence
        {
            get;
        }

    }

    /// <summary>
    /// Interface that inherits from IEvent
    /// Has required functions to access Device Lpr Plate Found properties
    /// </summary>
    public interface IEventDeviceLprPlateFound : IEventCategoryDevice
    {
        /// <summary>
        /// Returns the license plate string
        /// </summary>
        string LicensePlateString
        {
            get;
        }
        /// <summary>
        /// Returns the confidence value for the license plate. If the license plate was not found, this value will be 0
        /// </summary>
        float Confidence
        {
            get;
        }

    }

    /// <summary>
    /// Interface that inherits from IEvent
    /// Has required functions to access Device Lpr Plate Lost properties
    /// </summary>
    public interface IEventDeviceLprPlateLost : IEventCategoryDevice
    {
        /// <summary>
        /// Returns the license plate string
        /// </summary>
        string LicensePlateString
        {
            get;
        }
        /// <summary>
        /// Returns the confidence value for the license plate. 
        /// </summary>
        float Confidence
        {
            get;
        }

    }

    /// <summary>
    /// Interface that inherits from IEvent
    /// Has required functions to access Device No Data properties
    /// </summary>
    public interface IEventDeviceNoData : IEventCategoryDevice
    {

        /// <summary>
        /// Returns the time span of how long no data was received for this device
        /// </summary>
        TimeSpan NoDataDuration
        {
            get;
        }


    }

    /// <summary>
    /// Interface that inherits from IEvent
    /// Has required functions to access Device Packets Lost properties
    /// </summary>
    public interface IEventDevicePacketsLost : IEventCategoryDevice
    {
        /// <summary>
        /// Returns the time span of how long data has been lost for this device
        /// </summary>
        TimeSpan NoDataDuration
        {
            get;
        }
        /// <summary>
        /// Returns the percentage of the packets lost
        /// </summary>
        float LostPercentage
        {
            get;
        }

    }

    /// <summary>
    /// Interface that inherits from IEvent
    /// Has required functions to access Device Preset Tour Started properties
    /// </summary>
    public interface IEventDevicePresetTourStarted : IEventCategoryDevice
    {
        /// <summary>
        /// Returns the index of the preset tour that has started
        /// </summary>
        ushort PresetTourLogicalId
        {
            get;
        }


    }

    /// <summary>
    /// Interface that inherits from IEvent
    /// Has required functions to access Device Record Interrupted properties
    /// </summary>
    public interface IEventDeviceRecordInterrupted : IEventCategoryDevice
    {

        /// <summary>
        /// Returns the time of when the camera was last recording
        /// </summary>
        ValueType LastRecordingTime
        {
            get;
        }


    }

    /// <summary>
    /// Interface that inherits from IEvent
    /// Has required functions to access Device Recording Started properties
    /// </summary>
    public interface IEventDeviceRecordingStarted : IEventCategoryDevice
    {
        /// <summary>
        /// Returns the timestamp for when the device has started recording
        /// </summary>
        DateTime EventTimeStamp
        {
            get;
        }

    }

    /// <summary>
    /// Interface that inherits from IEvent
    /// Has required functions to access Device Recording Stopped properties
    /// </summary>
    public interface IEventDeviceRecordingStopped : IEventCategoryDevice
    {

        /// <summary>
        /// Returns the timestamp for when the device has stopped recording
        /// </summary>
        DateTime EventTimeStamp
        {
            get;
        }

    }

    /// <summary>
    /// Interface that inherits from IEvent
    /// Has required functions to access Device Text Source Event properties
    /// </summary>
    public interface IEventDeviceTextSourceEvent : IEventCategoryDevice
    {
        /// <summary>
        /// Returns the UUID4 of the Text Source that the event has occurred as a string
        /// </summary>
        string TextSourceId
        {
            get;
        }

        /// <summary>
        /// Returns the transaction Id
        /// </summary>
        ulong TransactionId
        {
            get;
        }

        /// <summary>
        /// Returns the line number
        /// </summary>
        int LineNumber
        {
            get;
        }

    }

    /// <summary>
    /// Interface that inherits from IEvent
    /// Has required functions to access Device Text Transaction End properties
    /// </summary>
    public interface IEventDeviceTextTransactionEnd : IEventCategoryDevice
    {
        /// <summary>
        ///  Returns the UUID4 of the Text Source as a string
        /// </summary>
        string TextSourceId
        {
            get;
        }


    }

    /// <summary>
    /// Interface that inherits from IEvent
    /// Has required functions to access Device Text Transaction Start properties
    /// </summary>
    public interface IEventDeviceTextTransactionStart : IEventCategoryDevice
    {

        /// <summary>
        /// Returns the UUID4 of the Text Source as a string
        /// </summary>
        string TextSourceId
        {
            get;
        }

    }

    /// <summary>
    /// Interface that inherits from IEvent
    /// Has required functions to access Storage Backup Ended properties
    /// </summary>
    public interface IEventStorageBackupEnded : IEventCategoryStorage
    {
        /// <summary>
        /// Returns the Backup State Flags
        /// <seealso cref="BackupStateFlags"/>
        /// </summary>
        BackupStateFlags Flags
        {
            get;
        }


    }

    /// <summary>
    /// Interface that inherits from IEvent
    /// Has required functions to access Storage Create Bookmark properties
    /// </summary>
    public interface IEventStorageCreateBookmarkFailed : IEventCategoryStorage
    {
        /// <summary>
        /// Returns the bookmark name as a string
        /// </summary>
        string BookmarkName
        {
            get;
        }

    }

    /// <summary>
    /// Interface that inherits from IEvent
    /// Has required functions to access Storage Low Disk Space Properties
    /// </summary>
    public interface IEventStorageLowDiskSpace : IEventCategoryStorage
    {
        /// <summary>
        /// Returns the Volume Root URI as a string
        /// </summary>
        string VolumeRoot
        {
            get;
        }
        /// <summary>
        /// Returns the percentage of the target size
        /// </summary>
        float PercentOfTargetSize
        {
            get;
        }

    }

    /// <summary>
    /// Interface that inherits from IEvent
    /// Has required functions to access Storage Recovery Ended Properties
    /// </summary>
    public interface IEventStorageRecoveryEnded : IEventCategoryStorage
    {
        /// <summary>
        /// Returns the State of storage
        /// <seealso cref="StorageRecoveryState"/>
        /// </summary>
        StorageRecoveryState State
        {
            get;
        }

    }

    /// <summary>
    /// Interface that inherits from IEvent
    /// Has required functions to access Storage Upgrade Data Ended Properties
    /// </summary>
    public interface IEventStorageUpgradeDataEnded : IEventCategoryStorage
    {
        /// <summary>
        /// Returns the State of storage
        /// <seealso cref="StorageUpgradeState"/>
        /// </summary>
        StorageUpgradeState State
        {
            get;
        }

    }

    /// <summary>
    /// Interface that inherits from IEvent
    /// Has required functions to access Storage Volume Failed Properties
    /// </summary>
    public interface IEventStorageVolumeFailed : IEventCategoryStorage
    {

        /// <summary>
        /// Returns the volume path as a string
        /// </summary>
        string VolumePath
        {
            get;
        }

        /// <summary>
        /// Returns the Storage Volume Failed Reason string
        /// <seealso cref="StorageVolumeFailedReason"/>
        /// </summary>
        StorageVolumeFailedReason Reason
        {
            get;
        }

    }

    /// <summary>
    /// Interface that inherits from IEvent
    /// Has required functions to access Storage Volume Restored Properties
    /// </summary>
    public interface IEventStorageVolumeRestored : IEventCategoryStorage
    {

        /// <summary>
        /// Returns the volume path as a string
        /// </summary>
        string VolumePath
        {
            get;
        }

    }

    /// <summary>
    /// Interface that inherits from IEvent
    /// Has required functions to access Storage Write Queue Full Properties
    /// </summary>
    public interface IEventStorageWriteQueueFull : IEventCategoryStorage
    {

        /// <summary>
        /// Returns the UUID4 of the device as a string
        /// </summary>
        string DeviceId
        {
            get;
        }

        /// <summary>
        /// Returns the timestamp for the beginning of the event as a DateTime value
        /// </summary>
        DateTime BeginTime
        {
            get;
        }

        /// <summary>
        /// Returns if the write queue if full as a bool. If true, the write queue is full.  If false, the the write queue is not full.
        /// </summary>
		bool IsBlocked
        {
			[return: MarshalAs(UnmanagedType.U1)]
            get;
        }

    }

    /// <summary>
    /// Interface that inherits from IEvent
    /// Has required functions to access Storage Writes Blocked Properties
    /// </summary>
    public interface IEventStorageWritesBlocked : IEventCategoryStorage
    {
        /// <summary>
        /// Returns the UUID4 of the device as a string
        /// </summary>
        string DeviceId
        {
            get;
        }

        /// <summary>
        /// Returns the DateTime of the begin time
        /// </summary>
        DateTime BeginTime
        {
            get;
        }

    }

    /// <summary>
    /// Interface that inherits from IEvent
    /// Has required functions to access Storage Writes Failed Properties
    /// </summary>
    public interface IEventStorageWritesFailed : IEventCategoryStorage
    {

        /// <summary>
        /// Returns the UUID4 of the device as a string
        /// </summary>
        string DeviceId
        {
            get;
        }

        /// <summary>
        /// Returns the volume path as a string
        /// </summary>
        string VolumePath
        {
            get;
        }

        /// <summary>
        /// Returns the number of writes that have failed
        /// </summary>
        uint NumFailed
        {
            get;
        }
    }

    /// <summary>
    /// Interface for the classes streaming events.  Simplifies the IEstream class.
    /// </summary>
    public interface IEventStreamer : IDisposable
    {
        /// <summary>
        /// This event is raised when an event is received.
        /// </summary>
        event EventStreamerEventHandler NewEvent;

        /// <summary>
        /// Starts getting events for the specified server and categories.
        /// </summary>
        void Start();

        /// <summary>
        /// Stops getting events for the specified server and categories.
        /// </summary>
        void Stop();
    }

    /// <summary>
    /// Interface that inherits from IEvent
    /// Has required functions to access System Email Error Properties
    /// </summary>
public interface IEventSystemEmailError : IEventCategorySystem
    {

        /// <summary>
        /// Returns the email message details
        /// <seealso cref="IEmailMessage"/>
        /// </summary>
        IEmailMessage Email
        {
            get;
        }

        /// <summary>
        /// Returns the SMTP Setting
        /// <seealso cref="ISmtpSettings"/>
        /// </summary>
        ISmtpSettings Smtp   
        {
            get;
        }

    }

    /// <summary>
    /// Interface that inherits from IEvent
    /// Has required functions to access System Hardware Error Properties
    /// </summary>
    public interface IEventSystemHardwareError : IEventCategorySystem
    {
        /// <summary>
        /// Returns the description of the hardware error as a string
        /// </summary>
        string Description
        {
            get;
        }
        /// <summary>
        /// Returns the trap object ID as a string
        /// </summary>
        string TrapObjectId
        {
            get;
        }
        /// <summary>
        /// Returns the object ID as a string
        /// </summary>
        string ObjectId
        {
            get;
        }
    }

    /// <summary>
    /// Interface that inherits from IEvent
    /// Has required functions to access System Net Interface Added Properties
    /// </summary>
    public interface IEventSystemNetInterfaceAdded : IEventCategorySystem
    {
        /// <summary>
        /// Returns the Network Interface Configuration
        /// <seealso cref="INetworkInterface"/>
        /// </summary>
		INetworkInterface Interface
        {
            get;
        }

    }

    /// <summary>
    /// Interface that inherits from IEvent
    /// Has required functions to access System Net Interface Removed Properties
    /// </summary>
    public interface IEventSystemNetworkInterfaceRemoved : IEventCategorySystem
    {
        /// <summary>
        /// Returns the Network Interface Configuration
        /// <seealso cref="INetworkInterface"/>
        /// </summary>
        INetworkInterface Interface
        {
            get;
        }

    }

    /// <summary>
    /// Interface that inherits from IEvent
    /// Has required functions to access System Plugin Load Error Properties
    /// </summary>
    public interface IEventSystemPluginLoadError : IEventCategorySystem
    {

        /// <summary>
        /// Returns the plugin name that had a load error as a string
        /// </summary>
        string PluginName
        {
            get;
        }

    }

    /// <summary>
    /// Interface that inherits from IEvent
    /// Has required functions to access System Server Connection Lost Properties
    /// </summary>
    public interface IEventSystemServerConnectionLost : IEventCategorySystem
    {
        /// <summary>
        /// Returns the server name as a string
        /// </summary>
        string ServerName
        {
            get;
        }

    }

    /// <summary>
    /// Interface that inherits from IEvent
    /// Has required functions to access System Server Disconnected Properties
    /// </summary>
    public interface IEventSystemServerDisconnected : IEventCategorySystem
    {
        /// <summary>
        /// Returns the server name as a string
        /// </summary>
        string ServerName
        {
            get;
        }

    }

    /// <summary>
    /// Interface that inherits from IEvent
    /// Has required functions to access System Server Incompatible Properties
    /// </summary>
    public interface IEventSystemServerIncompatible : IEventCategorySystem
    {
        /// <summary>
        /// Returns the server name as a string
        /// </summary>
        string ServerName
        {
            get;
        }

    }

    /// <summary>
    /// Interface for an export session
    /// </summary>
    public interface IExport : IDisposable
    {
        /// <summary>
        /// This event is raised when the progress of the export changes.
        /// </summary>
        event ExportProgressHandler ProgressChanged;

        /// <summary>
        /// Starts the export
        /// </summary>
        AvgError Start();

        /// <summary>
        /// Stops the export
        /// </summary>
        AvgError Stop();

        /// <summary>
        /// Pauses the export
        /// </summary>
        AvgError Pause();

        /// <summary>
        /// Resumes the export
        /// </summary>
        AvgError Resume();

        /// <summary>
        /// Gets the state of the export
        /// </summary>
        ExportState State
        {
            get;
        }

        /// <summary>
        /// Gets the number of bytes that have written so far
        /// </summary>
        ExportProgress Progress
        {
            get;
        }

        /// <summary>
        /// Gets the error from the export if in ExportState Error state
        /// </summary>
        AvgError Error
        {
            get;
        }
    }

    /// <summary>
    /// Interface for a local file archive data store
    /// </summary>
    public interface IFileArchive : IDataStore
    {
        /// <summary>
        /// This event is raised when the fileArchive(dbExSe) layer (not the UI) changes. 
        /// </summary>
        event VoidHandler InfoChanged;

        /// <summary>
        /// Closes the file archive and terminates any jobs executing on it.
        /// </summary>
        AvgError Close();

        /// <summary>
        /// Gets whether the FileArchive is open or not.
        /// </summary>
        bool IsOpen
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
        }

        /// <summary>
        /// Gets the FileArchive path, which is the path that is passed in on open.
        /// </summary>
        string FileArchivePath
        {
            get;
        }
    }

    /// <summary>
    /// Interface for streamable frame.
    /// </summary>
    public interface IFrame : IDisposable
    {
        /// <summary>
        /// Gets the coding used by the frame
        /// </summary>
        MediaCoding Type
        {
            get;
        }

        /// <summary>
        /// Gets the timestamp of the frame.
        /// </summary>
        DateTime Timestamp
        {
            get;
        }

        /// <summary>
        /// Gets the frame as an array.
        /// </summary>
        /// <returns>The frame as a byte array.</returns>
        byte[] GetAsArray();

        /// <summary>
        /// Gets the frame as a readable memory stream
        /// </summary>
        /// <returns></returns>
        System.IO.Stream GetAsStream();
    }

    /// <summary>
    /// Interface for frames that have a representation as a bitmap.
    /// </summary>
    public interface IFrameBitmapRepresentation
    {
        /// <summary>
        /// Gets the frame as a bitmap.
        /// </summary>
        /// <returns></returns>
        System.Drawing.Bitmap GetBitmap();
    }

    /// <summary>
    /// Interface for an image frame.
    /// Disposing of the frame will release any memory that the frame object incurred.
    /// </summary>
    public interface IFrameImage : IFrame
    {
        /// <summary>
        /// Gets the exposure time of the frame.
        /// </summary>
        TimeSpan ExposureTime
        {
            get;
        }

        /// <summary>
        /// Gets the size of the image.
        /// </summary>
        System.Drawing.Size Size
        {
            get;
        }

        /// <summary>
        /// Gets the source ROI or area of interest, if any, defined in <b>floating point</b> within the original image from which this frame originated.
        /// The RectangleF is in normalized coordinates (0 to 1) in both x and y.
        /// </summary>
        System.Drawing.RectangleF SourceRoiF
        {
            get;
        }

        /// <summary>
        ///  Gets the source ROI or area of interest, if any, within the original image from which this frame originated.
        /// </summary>
        System.Drawing.Rectangle SourceRoi
        {
            get;
        }

        /// <summary>
        /// Gets the source size of the image from which this frame originated.
        /// </summary>
        System.Drawing.Size SourceSize
        {
            get;
        }
    }

    /// <summary>
    /// Interface for raw streamable frame.
    /// </summary>
    public interface IFrameImageRaw : IFrameImage, IFrameBitmapRepresentation
    {
        /// <summary>
        /// Gets the default pixel format for the raw frame.
        /// </summary>
        PixelFormat DefaultPixelFormat
        {
            get;
        }

        /// <summary>
        /// Gets the frame as a byte array.
        /// </summary>
        /// <param name="format">The format to convert the raw frame to; cannot be PixelFormat.Unknown.</param>
        /// <param name="stride">The row stride, in bytes, of the desired output image.</param>
        /// <returns>Frame raw data as array</returns>
        byte[] GetAsArray(PixelFormat format, ushort stride);

        /// <summary>
        /// Gets the frame as a readable memory stream
        /// </summary>
        /// <param name="format">The format to convert the raw frame to; cannot be PixelFormat.Unknown.</param>
        /// <param name="stride">The row stride, in bytes, of the desired output image.</param>
        /// <returns>Frame raw data as stream</returns>
        System.IO.Stream GetAsStream(PixelFormat format, ushort stride);
    }

    /// <summary>
    /// Interface for login ex results.  Gives access to login result and nonce.
    /// </summary>
    public interface ILoginExInfo
    {
        /// <summary>
        /// Get the result of the LoginEx. 
        /// </summary>
        LoginResult Result
        {
            get;
        }

        /// <summary>
        /// Get the nonce string.
        /// </summary>
        string Nonce
        {
            get;
        }
    }

    public interface INetworkInterface
    {
        /// <summary>
        /// Represents various network interface types.
        /// <seealso cref="InterfaceType"/>
        /// </summary>
        enum NetworkInterfaceType
        {
            Tunnel = 9,
            ATM = 8,
            PPP = 7,
            TokenRing = 6,
            Loopback = 5,
            IEEE1394 = 4,
            IEEE80211 = 3,
            Ethernet = 2,
            Localhost = 1,
            Other = 0
        }

        /// <summary>
        /// Returns the network interface type.
        /// <seealso cref="NetworkInterfaceType"/>
        /// </summary>
        NetworkInterfaceType InterfaceType
        {
            get;
        }

        /// <summary>
        /// Returns the speed of the network interface in bits per second.
        /// </summary>
        UInt64 InterfaceSpeedBitsPerSec
        {
            get;
        }

        /// <summary>
        /// Returns the Maximum Transmission Unit in bits.
        /// </summary>
        UInt16 MTUBits
        {
            get;
        }

        /// <summary>
        /// Returns the bandwidth capacity of this network interface in bytes per second for receiving.
        /// </summary>
        UInt64 RxCapacityBytesPerSec
        {
            get;
        }

        /// <summary>
        /// Returns the bandwidth capacity of this network interface in bytes per second for transmitting.
        /// </summary>
        UInt64 TxCapacityBytesPerSec
        {
            get;
        }

        /// <summary>
        /// Returns the IP addresses and subnets of this network interface as a List.
        /// <seealso cref="NetworkInterfaceAddress"/>
        /// </summary>
        List<NetworkInterfaceAddress> Addresses
        {
            get;
        }

        /// <summary>
        /// Returns the IP addresses of gateways for this network interface as a List.
        /// </summary>
        List<System.Net.IPAddress> Gateways
        {
            get;
        }

        /// <summary>
        /// Returns the unique name of this network interface.
        /// </summary>
        string Name
        {
            get;
        }

        /// <summary>
        /// Returns the description of this network interface.
        /// </summary>
        string Description
        {
            get;
        }

        /// <summary>
        /// Returns the friendly name of this network interface.
        /// </summary>
        string FriendlyName
        {
            get;
        }

        /// <summary>
        /// Returns the string of hex characters that represent the physical address of this network interface.
        /// </summary>
        string PhysicalAddress
        {
            get;
        }
    }

    /// <summary>
    /// Interface containing the error from a query continue.
    /// </summary>
    public interface IQueryContinuable : IQuery
    {
        /// <summary>
        /// Serializes the query to a string.
        /// </summary>
        /// <param name="serializedVal">The serialized query.</param>
        AvgError Serialize(out string serializedVal);
    }

    /// <summary>
    /// Interface containing results from a transaction query.
    /// </summary>
    public interface IQueryResult
    {
        /// <summary>
        /// Gets the query result type.
        /// </summary>
        QueryResultType Type
        {
            get;
        }
    }

    /// <summary>
    /// Interface containing results from an event query.
    /// </summary>
    public interface IQueryResultEvents : IQueryResult
    {
        /// <summary>
        /// The result struct for querying events
        /// </summary>
        public struct Result
        {
            /// <summary>
            /// The original event
            /// </summary>
            public IEvent originalEvent;

            /// <summary>
            /// The event being linked
            /// </summary>
            public IEvent linkedEvent;
        }

        /// <summary>
        /// Returns the results in a List
        /// </summary>
        List<Result> Results
        {
            get;
        }
    }

    /// <summary>
    /// Interface containing results from an transaction query.
    /// </summary>
    public interface IQueryResultTransactions : IQueryResult
    {
        /// <summary>
        /// Return Results in a List
        /// </summary>
        List<ITransaction> Results
        {
            get;
        }
    }

    /// <summary>
    /// Interface for sending requests for specific seek step frames of a camera device.
    /// </summary>
    public interface IRequestor : IDisposable
    {
        /// <summary>
        /// This event is raised when the requested frame is available.  The API client is
        /// responsible for calling Dispose on the result frame object.
        /// </summary>
        event RequestResultFrameHandler ResultFrameReceived;

        /// <summary>
        /// Gets whether requestor is busy
        /// </summary>
        bool IsBusy
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
        }

        /// <summary>
        /// Gets the number of images outstanding.
        /// </summary>
        uint OutstandingImageCount
        {
            get;
        }

        /// <summary>
        /// Queries for the frame identified by the request parameters.
        /// </summary>
        void Query(uint requestId, RequestParams @params);
    }

    /// <summary>
    /// Interface for a live stream for getting frame buffers.
    /// </summary>
    public interface IStreamCallback : IStream
    {
        /// <summary>
        /// Gets or sets the queueing actions of the stream; default is true.
        /// </summary>
        /// <remarks>
        /// Queueing of frames must be enabled in order to use GetFrame. When disabled, GetFrame will always return
        /// a null but will not timeout or generate an error.
        /// </remarks>
        bool QueueingEnabled
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
            [param: MarshalAs(UnmanagedType.U1)]
            set;
        }

        /// <summary>
        /// Gets or sets the media coding of the stream's raw output with respect to the current output size.
        /// </summary>
        MediaCoding StreamFrameType
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the dimensions to scale grabbed images to.
        /// </summary>
        System.Drawing.Size OutputSize
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the quality/compression of the output image; this setting is only applicable to
        /// frames with Jpeg type.
        /// </summary>
        /// <remarks>valid range is between 0 and 1</remarks>
        float EncodeQuality
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the next frame, if any.
        /// 
        /// The new frame, if any, will be assigned to the current frame. The current frame, if any, will be released.
        /// The new frame must be released before obtaining a new frame.
        /// </summary>
        /// <param name="timeout">maximum time to wait to obtain the next frame.</param>
        /// <returns>a frame or null</returns>
        IFrame GetFrame(TimeSpan timeout);

        /// <summary>
        /// Allows users to make asynchronous GetFrame calls.
        ///
        /// The resulting frame should be released when the user is done with it.
        /// </summary>
        /// <param name="timeout">maximum time to wait to obtain the next frame.</param>
        /// <param name="asyncCallback">The AsyncCallback delegate.</param>
        /// <param name="asyncState">A user-provided object that distinguishes this particular asynchronous I/O request from other requests.</param>
        /// <returns>an IAsyncResult object that represents the asynchronous call</returns>
        IAsyncResult BeginGetFrame(TimeSpan timeout, AsyncCallback asyncCallback, object asyncState);

        /// <summary>
        /// Retrieves the new frame, if any, from a pending asynchronous read.
        /// 
        /// The new frame, if any, will be assigned to the current frame. The current frame, if any, will be released.
        /// The new frame must be released before obtaining a new frame.
        /// </summary>
        /// <param name="asyncResult">The reference to the pending asynchronous request to finish.</param>
        /// <returns>a frame or null</returns>
        /// <exception cref="System.ArgumentNullException">if asyncResult is null.</exception>
        /// <exception cref="System.ArgumentException">if asyncResult was not created by CamGetFrameBeginEx.</exception>
        IFrame EndGetFrame(IAsyncResult asyncResult);

        /// <summary>
        /// Attempts to cancel a GetFrame request that is in progress.
        /// </summary>
        /// <remarks>If the operation is already complete, it returns false.</remarks>
        /// <param name="asyncResult">The asynchronous request that we want to cancel.</param>
        /// <returns>bool False if canceling the GetFrame operation, true otherwise.</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        bool CancelGetFrame(IAsyncResult asyncResult);
    }

    /// <summary>
    /// Interface containing methods for all stream types that are in groups.
    /// </summary>
    public interface IStreamGroup : IDisposable
    {
        /// <summary>
        /// This event is raised by the stream group when the OCX or the SDK layer
        /// changes some state on the current displayed datasource. E.g switching playback and live,
        /// exiting or entering low bandwidth mode.
        /// </summary>
        event VoidHandler InfoChanged;

        /// <summary>
        /// This event is raised whenever the position of the stream updates and 
        /// also when navigation functions are used to change the position.
        /// </summary>
        event VoidHandler TimeChanged;

        /// <summary>
        /// "Sets the focused stream in a pip, split or aud"
        /// </summary>
        IStream FocusedStream
        {
            set;
        }

        /// <summary>
        /// Gets whether the stream is playing back a recording or a live
        /// <seealso cref="PlaybackMode"/>
        /// </summary>
        PlaybackMode Mode
        {
            get;
        }

        /// <summary>
        /// Gets or sets whether playback of recorded video is set to repeat.
        /// </summary>
        bool Repeat
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
            [param: MarshalAs(UnmanagedType.U1)]
            set;
        }

        /// <summary>
        /// Plays back a recording from stream group. Does nothing on live.
        /// </summary>
        void Play();

        /// <summary>
        /// Pauses a recording from stream group. Does nothing on live.
        /// </summary>
        void Pause();

        /// <summary>
        /// Returns true if the stream group is paused on a recording.
        /// </summary>
        bool IsPaused
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
        }

        /// <summary>
        /// Advances recordings from stream group by one frame in the specified direction
        /// </summary>
        /// <param name="bFwd">True to advance forward and false to advance backward.</param>
        void Step([MarshalAs(UnmanagedType.U1)]bool bFwd);

        /// <summary>
        /// Gets or sets playback speed of a recording. No effect on live.
        /// </summary>
        /// <remarks>The normal value is 1.0, other values denote different speeds.</remarks>
        double Speed
        {
            get;
            set;
        }

        /// <summary>
        /// Sets the current position of the recording to the one specified, even if it's not contained in the loaded data.
        /// This function will NOT fill the data buffer and will not start playback. To start playback,
        /// call camSetCurrentTime and set the buffer sizes so that valid data is displayed.
        /// </summary>
        /// <param name="dateTime">The desired time to move to</param>
        /// <returns>AvgError</returns>
        AvgError SetCurrentPosition(DateTime dateTime);

        /// <summary>
        /// Sets the current position in the currently playing recording.
        /// If the specified time is outside of the valid range then the current time
        /// is set to minTime or maxTime.
        /// </summary>
        /// <param name="minTime">The minimum time of the recording.</param>
        /// <param name="maxTime">The maximum time of the recording.</param>
        /// <param name="currentTime">The desired time to move to</param>
        /// <returns>AvgError</returns>
        AvgError SetCurrentPositionWithBounds(DateTime minTime, DateTime maxTime, DateTime currentTime);

        /// <summary>
        /// Gets the current time bounds, in UTC time.
        /// </summary>
        /// <param name="minTime">The minimum time that we can request.</param>
        /// <param name="maxTime">The maximum time that we can request. If live, this will be DateTime::now()</param>
        void GetCurrentTimeBounds(out DateTime minTime, out DateTime maxTime);

        /// <summary>
        /// Gets the current position of the stream group's Streams.
        /// </summary>
        DateTime CurrentPosition
        {
            get;
        }
    }

    /// <summary>
    /// Interface containing methods for all stream types that have one and only one stream even though the stream can be
    /// displayed in several surfaces.
    /// </summary>
    public interface IStreamWindow : IStream
    {
        /// <summary>
        /// Sets the control for this stream.
        /// </summary>
        System.Windows.Forms.Control StreamControl
        {
            set;
        }
    }

    /// <summary>
    /// Interface for text source
    /// </summary>
    public interface ITextSource
    {
        /// <summary>
        /// This event is raised when the server's state changes. 
        /// </summary>
        event VoidHandler InfoChanged;

        /// <summary>
        /// Checks for validity against reporting server's list of data stores.
        /// </summary>
        bool Valid
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
        }

        /// <summary>
        /// Gets the reporting server UUID.
        /// </summary>
        string ReportingNvrUuid
        {
            get;
        }

        /// <summary>
        /// Gets the reporting data store UUID.
        /// </summary>
        string ReportingDataStoreUuid
        {
            get;
        }

        /// <summary>
        /// Gets the text source ID.
        /// </summary>
        string TextSourceId
        {
            get;
        }

        /// <summary>
        /// The name to display to the user.
        /// </summary>
        string Name
        {
            get;
        }

        /// <summary>
        /// Enables or disables the stream.
        /// </summary>
        TextSourceState State
        {
            get;
        }
    }

    /// <summary>
    /// Interface containing transaction with its lines.
    /// </summary>
    public interface ITransaction
    {
        /// <summary>
        /// Retrieves the transaction Id as a uint. Note transaction IDs are not unique across multiple text sources.
        /// </summary>
        uint TransactionId
        {
            get;
        }

        /// <summary>
        /// Gets the Text Source UUID as a string. Yields an empty string if this transaction was not initialized via query.
        /// </summary>
        string TextSourceId
        {
            get;
        }

        /// <summary>
        /// Gets the Text Source Name string. This is where the device name would normally go on a status request.
        /// </summary>
        string TextSourceName
        {
            get;
        }

        /// <summary>
        /// Returns the start time as DateTime
        /// </summary>
        DateTime TransactionStart
        {
            get;
        }

        /// <summary>
        /// Returns the end time as DateTime
        /// </summary>
        DateTime TransactionEnd
        {
            get;
        }

        /// <summary>
        /// Returns the collection of ITransactionLine
        /// <seealso cref="ITransactionLine"/>
        /// </summary>
        List<ITransactionLine> Lines
        {
            get;
        }
    }

    /// <summary>
    /// Interface containing transaction line info.
    /// </summary>
    public interface ITransactionLine
    {

        /// <summary>
        /// Gets the text of this transaction line.
        /// </summary>
        string Text
        {
            get;
        }

        /// <summary>
        /// Gets the timestamp of this transaction line.
        /// </summary>
        DateTime Timestamp
        {
            get;
        }
    }

    /// <summary>
    /// Specifies the quality of the source video
    /// </summary>
    public enum ImageQuality
    {
        /// <summary>
        /// Third order sampling, high load and good quality
        /// </summary>
        Low = 3,

        /// <summary>
        /// Second order, medium load and poor quality
        /// </summary>
        Medium = 2,

        /// <summary>
        /// No sampling, hi load and best quality
        /// </summary>
        High = 1,

        /// <summary>
        /// Same as high when viewing, but extra info is saved for logged in users when exporting.
        /// This requires additional queries and is much slower than high.
        /// Currently only 256bit MCC video supports Max quality exporting, while 128bit MCC will revert to high.
        /// </summary>
        Max = 0
    }

    /// <summary>
    /// Internal delegate for when License features change.
    /// </summary>
    internal delegate void LicenseAbilitiesInfoChangeDelegate();

    /// <summary>
    /// Efinition of login result from nvr.
    /// </summary>
    public enum LoginResult
    {
        /// <summary>
        /// We are already logged in.
        /// </summary>
        ErrAlreadyLoggedIn = 10,

        /// <summary>
        /// Login failure.
        /// </summary>
        ErrFailure = 9,

        /// <summary>
        /// Local OS credentials lookup failed
        /// </summary>
        ErrNoOsCreds = 8,

        /// <summary>
        /// User does not exist on server.
        /// </summary>
        ErrNoUser = 7,

        /// <summary>
        /// Invalid server IP address.
        /// </summary>
        ErrInvalidAddr = 6,

        /// <summary>
        /// Max clients limit reached
        /// </summary>
        ErrMaxClients = 5,

        /// <summary>
        /// Login to the user account is disabled.
        /// </summary>
        ErrUserDisabled = 4,

        /// <summary>
        /// Server has restricted password reuse or password duration policies and
        /// this is not a new password.
        /// </summary>
        ErrSamePassword = 3,

        /// <summary>
        /// Login to the user account is disabled due to policy restrictions.
        /// </summary>
        ErrPasswordExpired = 2,

        /// <summary>
        /// User password is invalid.
        /// </summary>
        ErrBadPassword = 1,

        /// <summary>
        /// Login Successful
        /// </summary>
        Successful = 0
    }

    /// <summary>
    /// Internal delegate function for Manual Record pass back
    /// </summary>
    unsafe internal delegate void ManualRecordErrorDelegate(std.bc* nvrUuid, std.bc* deviceId, [MarshalAs(UnmanagedType.U1)] bool bIsManuallyRecording, Galrarel.AvgError_t error);

    /// <summary>
    /// Public delegate Manual Record function passback
    /// </summary>
    public delegate void ManualRecordErrorHandler(string nvrUuid, string deviceId, [MarshalAs(UnmanagedType.U1)] bool bIsManuallyRecording, AvgError error);

    /// <summary>
    /// Internal delegate function for Manual Record Change.
    /// </summary>
    unsafe internal delegate void ManualRecordStateChangeDelegate(std.bc* nvrUuid, std.bc* deviceId, [MarshalAs(UnmanagedType.U1)] bool bIsManuallyRecording);

    /// <summary>
    /// Public delegate Manual Record Change passback.
    /// </summary>
    public delegate void ManualRecordStateChangeHandler(string nvrUuid, string deviceId, [MarshalAs(UnmanagedType.U1)] bool bIsManuallyRecording);

    /// <summary>
    /// Specifies the coding used for the streamed media.
    /// </summary>
    public enum MediaCoding
    {
        /// <summary>
        /// JPEG compression
        /// </summary>
        Jpeg = 259,

        /// <summary>
        /// Raw bitmap
        /// </summary>
        Raw = 256,

        /// <summary>
        /// Unknown format
        /// </summary>
        Unknown = 0
    }

    /// <summary>
    /// Internal delegate for NewEvent pass back.
    /// </summary>
    unsafe internal delegate void NewEventDelegate(Galrarel.aw* pEvent);

    /// <summary>
    /// Internal delegate for NewQueryResult pass back.
    /// </summary>
    unsafe internal delegate void NewQueryResultDelegate(Galrarel.ar* queryResult, Galrarel.IQuery.QueryState_t queryState);

    /// <summary>
    /// Internal delegate for nvr info changes for public hookups.
    /// </summary>
    internal delegate void NvrInfoChangeDelegate();

    /// <summary>
    /// Internal delegate for nvr list add changes pointer.
    /// </summary>
    unsafe internal delegate void NvrListAddDelegate(std.bc* nvrUuid);

    /// <summary>
    /// Internal delegate for NvrReady.
    /// </summary>
    internal delegate void NvrReadyDelegate([MarshalAs(UnmanagedType.U1)]bool bReady);

    /// <summary>
    /// Type-safe enum for video overlay settings
    /// </summary>
    [Flags]
    public enum Overlay
    {
        /// <summary>
        /// License Plate Overlay
        /// </summary>
        LicensePlate = 0x20,

        /// <summary>
        /// Motion Overlay
        /// </summary>
        Motion = 0x10,

        /// <summary>
        /// Recording Symbol
        /// </summary>
        RecordingSymbol = 0x08,

        /// <summary>
        /// Image Time
        /// </summary>
        ImageTime = 0x04,

        /// <summary>
        /// Camera Location
        /// </summary>
        CameraLocation = 0x02,

        /// <summary>
        /// Device Name
        /// </summary>
        DeviceName = 0x01,

        /// <summary>
        /// No Overlay
        /// </summary>
        None = 0x00
    }

    /// <summary>
    /// Camera Pan and Tilt Direction
    /// </summary>
    public enum PanTiltDirection
    {
        /// <summary>
        /// Downwards and to the right
        /// </summary>
        DownRight = 7,

        /// <summary>
        /// Downwards 
        /// </summary>
        Down = 6,

        /// <summary>
        /// Downwards to the left
        /// </summary>
        DownLeft = 5,

        /// <summary>
        /// Upwards to the right
        /// </summary>
        UpRight = 2,

        /// <summary>
        /// Upwards
        /// </summary>
        Up = 1,

        /// <summary>
        /// Upwards to the left
        /// </summary>
        UpLeft = 0,

        /// <summary>
        /// To the Right
        /// </summary>
        Right = 4,

        /// <summary>
        /// To the Left
        /// </summary>
        Left = 3
    }

    /// <summary>
    /// Permissions flags
    /// </summary>
    [Flags]
    public enum Permissions : ulong
    {
        /// <summary>
        /// View server status, including network info, memory use, CPU use.
        /// </summary>
        ViewServerStatus = (1ul << 46),

        /// <summary>
        /// Import or export settings.
        /// </summary>
        SettingsImportExport = (1ul << 45),

        /// <summary>
        /// Change clustering settings.
        /// </summary>
        SetupClusterGeneral = (1ul << 44),

        /// <summary>
        /// Collaborate with other clients using Client Think Tank.
        /// </summary>
        InitiateCollaborationSession = (1ul << 43),

        /// <summary>
        /// Create, modify, or delete virtual matrix views.
        /// </summary>
        ManageVirtualMatrixViews = (1ul << 42),

        /// <summary>
        /// Create, modify, or delete personal saved views.
        /// </summary>
        ManageSavedViews = (1ul << 41),

        /// <summary>
        /// Create, modify, or delete site views.
        /// </summary>
        ManageSiteViews = (1ul << 40),

        /// <summary>
        /// Manage web links.
        /// </summary>
        ManageWebLinks = (1ul << 39),

        /// <summary>
        /// Create, modify, or delete maps.
        /// </summary>
        ManageMaps = (1ul << 38),

        /// <summary>
        /// View cluster status and move sites between servers.  
        /// </summary>
        ClusterManagement = (1ul << 37),

        /// <summary>
        /// View performance stats, disk queue, codec load, pipeline start/end timers, widget state.
        /// </summary>
        DebugSnapshot = (1ul << 36),

        /// <summary>
        /// View logs of SDK function calls the video server made recently.
        /// </summary>
        DebugConsole = (1ul << 35),

        /// <summary>
        /// Use associated speakers during playback or live viewing.
        /// </summary>
        UseSpeakers = (1ul << 34),

        /// <summary>
        /// Use associated microphones during playback or live viewing.
        /// </summary>
        UseMicrophones = (1ul << 33),

        /// <summary>
        /// Use digital outputs during playback or live viewing.
        /// </summary>
        UseDigitalOutputs = (1ul << 32),

        /// <summary>
        /// Change speaker settings such as end point password and input/output connectors.
        /// </summary>
        SetupCameraSpeaker = (1ul << 31),

        /// <summary>
        /// View or disconnect users that are logged into the system.
        /// </summary>
        ManageUserSessions = (1ul << 30),

        /// <summary>
        /// Connect or disconnect a given camera and/or speaker at any given time.
        /// </summary>
        ConnectDisconnectCamera = (1ul << 29),

        /// <summary>
        /// Retrieve log entries from the system log.
        /// </summary>
        ViewSystemLog = (1ul << 28),

        /// <summary>
        /// Change server rule settings.
        /// </summary>
        SetupServerRules = (1ul << 27),

        /// <summary>
        /// Change server email and SMTP settings.
        /// </summary>
        SetupServerEmail = (1ul << 26),

        /// <summary>
        /// Change server LPR settings.
        /// </summary>
        SetupServerLPR = (1ul << 25),

        /// <summary>
        /// Change server POS transactions settings.
        /// </summary>
        SetupServerPOSTransactions = (1ul << 24),

        /// <summary>
        /// Change server scheduled backup settings.
        /// </summary>
        SetupServerScheduledBackup = (1ul << 23),

        /// <summary>
        /// Change server alarm settings.
        /// </summary>
        SetupServerAlarms = (1ul << 22),

        /// <summary>
        /// Change server recording and bandwidth settings.
        /// </summary>
        SetupServerRecordingAndBW = (1ul << 21),

        /// <summary>
        /// Change server schedule settings.
        /// </summary>
        SetupServerSchedule = (1ul << 20),

        /// <summary>
        /// Change server general settings.
        /// </summary>
        SetupServerGeneral = (1ul << 19),

        /// <summary>
        /// Change camera microphone settings.
        /// </summary>
        SetupCameraMicrophone = (1ul << 18),

        /// <summary>
        /// Change camera digital IO settings.
        /// </summary>
        SetupCameraDigitalIO = (1ul << 17),

        /// <summary>
        /// Change camera manual recording settings.
        /// </summary>
        SetupCameraManualRecording = (1ul << 16),

        /// <summary>
        /// Change camera privacy zone settings.
        /// </summary>
        SetupCameraPrivacyZones = (1ul << 15),

        /// <summary>
        /// Change camera motion detection settings.
        /// </summary>
        SetupCameraMotionDetection = (1ul << 14),

        /// <summary>
        /// Change camera image dimensions settings.
        /// </summary>
        SetupCameraImageDimensions = (1ul << 13),

        /// <summary>
        /// Change camera compression and image rate settings.
        /// </summary>
        SetupCameraCompressionImageRate = (1ul << 12),

        /// <summary>
        /// Change camera image and associated display settings.
        /// </summary>
        SetupCameraImageAndDisplay = (1ul << 11),

        /// <summary>
        /// Change camera network settings.
        /// </summary>
        SetupCameraNetwork = (1ul << 10),

        /// <summary>
        /// Change camera general settings.
        /// </summary>
        SetupCameraGeneral = (1ul << 9),

        /// <summary>
        /// Perform manual recording.
        /// </summary>
        ManualRecord = (1ul << 8),

        /// <summary>
        /// Back up camera video.
        /// </summary>
        Backup = (1ul << 7),

        /// <summary>
        /// Lock camera ptz controls.
        /// </summary>
        LockPtz = (1ul << 6),

        /// <summary>
        /// Control camera ptz controls.
        /// </summary>
        ControlPtz = (1ul << 5),

        /// <summary>
        /// Administer users and groups.
        /// </summary>
        AdministerUsersGroups = (1ul << 4),

        /// <summary>
        /// Export camera video.
        /// </summary>
        ExportVideo = (1ul << 3),

        /// <summary>
        /// View recorded video.
        /// </summary>
        ViewRecordedVideo = (1ul << 2),

        /// <summary>
        /// View live video.
        /// </summary>
        ViewLiveVideo = (1ul << 1),

        /// <summary>
        /// Can access common sites and views.
        /// </summary>
        Common = (1ul << 0)
    }

    /// <summary>
    /// Specifies raw pixel format
    /// </summary>
    public enum PixelFormat
    {
        /// <summary>
        /// No pixel format selected
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Encoded using 3 bytes in order Blue, Green, Red plus 1 byte padding.
        /// </summary>
        RGB32 = 3,

        /// <summary>
        ///Encoded using 3 bytes in order Blue, Green, Red.
        /// </summary>
        RGB24 = 2,

        /// <summary>
        /// Encoded using 1 byte per pixel.
        /// </summary>
        Gray8 = 1
    }

    /// <summary>
    /// Specifies playback mode
    /// </summary>
    public enum PlaybackMode
    {
        /// <summary>
        /// recorded video
        /// </summary>
        Recorded = 1,

        /// <summary>
        /// live video
        /// </summary>
        Live = 0
    }

    /// <summary>
    /// PTZ Capabilities on this device
    /// </summary>
    [Flags]
    public enum PtzCapapabilities
    {
        /// <summary>
        /// No capabilities
        /// </summary>
        None = 0x00000000,

        /// <summary>
        /// Has absolute zoom
        /// </summary>
        HasAbsoluteZoom = 0x00020000,

        /// <summary>
        /// Has absolute pan and tilt
        /// </summary>
        HasAbsolutePanTilt = 0x00010000,

        /// <summary>
        /// Has relative field of view zoom
        /// </summary>
        HasRelativeFovZoom = 0x00008000,

        /// <summary>
        /// Has relative field of view pan and tilt
        /// </summary>
        HasRelativeFovPanTilt = 0x00004000,

        /// <summary>
        /// Has relative zoom
        /// </summary>
        HasRelativeZoom = 0x00002000,

        /// <summary>
        /// Has relative pan and tilt
        /// </summary>
        HasRelativePanTilt = 0x00001000,

        /// <summary>
        /// Has continuous zoom
        /// </summary>
        HasContinuousZoom = 0x00000800,

        /// <summary>
        /// Has continuous pan and tilt
        /// </summary>
        HasContinuousPanTilt = 0x00000400,

        /// <summary>
        /// Has menu
        /// </summary>
        HasMenu = 0x00000200,

        /// <summary>
        /// Has auxillary function
        /// </summary>
        HasAux = 0x00000100,

        /// <summary>
        /// Has patterns
        /// </summary>
        HasPatterns = 0x00000080,

        /// <summary>
        /// Has presets
        /// </summary>
        HasPresets = 0x00000040,

        /// <summary>
        /// Has Simultaneous Pan and Tilt
        /// </summary>
        HasSimPanTilt = 0x00000020,

        /// <summary>
        /// Has Pan and Tilt
        /// </summary>
        HasPanTilt = 0x00000010,

        /// <summary>
        /// Has Zoom controls
        /// </summary>
        HasZoomControl = 0x00000008,

        /// <summary>
        /// Has Focus Discrete
        /// </summary>
        HasFocusDiscrete = 0x00000004,

        /// <summary>
        /// Has Focus Controls
        /// </summary>
        HasFocusControl = 0x00000002,

        /// <summary>
        /// Has Iris Controls
        /// </summary>
        HasIrisControl = 0x00000001
    }

    /// <summary>
    /// Ptz Movement Basic types.
    /// </summary>
    [Flags]
    public enum PtzMovement
    {
        /// <summary>
        /// No PTZ Movement
        /// </summary>
        None = 0x00,

        /// <summary>
        /// PTZ Zoom movement.
        /// </summary>
        Zoom = 0x02,

        /// <summary>
        /// PTZ Pan/Tilt movement.
        /// </summary>
        PanTilt = 0x01
    }

    /// <summary>
    /// PTZ pattern actions
    /// </summary>
    public enum PtzPatternAction
    {
        /// <summary>
        /// Run the Pattern
        /// </summary>
        Run = 2,

        /// <summary>
        /// Stop Recording the Pattern
        /// </summary>
        StopRecord = 1,

        /// <summary>
        /// Start Recording a Pattern
        /// </summary>
        StartRecord = 0
    }

    /// <summary>
    /// PTZ Preset Structure
    /// </summary>
    public struct PtzPreset
    {
        /// <summary>
        /// The string containing the preset name
        /// </summary>
        public string name;
        /// <summary>
        /// The index of the preset
        /// </summary>
        public uint index;
    }

    /// <summary>
    /// Ptz preset actions
    /// </summary>
    public enum PtzPresetAction
    {
        /// <summary>
        /// Clear the PTZ Preset
        /// </summary>
        PresetClear = 1,
        /// <summary>
        /// Set the PTZ Preset
        /// </summary>
        PresetSet = 0,
        /// <summary>
        /// Goto the PTZ Preset
        /// </summary>
        PresetGoto = 2
    }

    /// <summary>
    /// Internal delegate for QueryError.
    /// </summary>
    internal delegate void QueryErrorDelegate(Galrarel.AvgError_t error);

    /// <summary>
    /// Specifies match for query.
    /// </summary>
    public enum QueryMatch
    {
        /// <summary>
        /// value is less or equal to requested
        /// </summary>
        LessOrEqual = 5,

        /// <summary>
        /// value is less than requested
        /// </summary>
        Less = 4,

        /// <summary>
        /// value is greater or equal to requested
        /// </summary>
        GreaterOrEqual = 3,

        /// <summary>
        /// value is greater than requested
        /// </summary>
        Greater = 2,

        /// <summary>
        /// value is near requested
        /// </summary>
        Closest = 1,

        /// <summary>
        /// Exact match
        /// </summary>
        Equal = 0
    }

    /// <summary>
    /// Internal delegate for QueryResponseFrame.
    /// </summary>
    unsafe internal delegate void QueryResponseFrameDelegate(uint requestId, Galrarel.AvgError_t error, Galrarel.cn* pResult);

    /// <summary>
    /// Public delegate for query result passback.
    /// </summary>
    public delegate void QueryResultHandler(IQueryResult result, QueryState queryState);

    /// <summary>
    /// Specifies the query result type.
    /// </summary>
    public enum QueryResultType
    {
        /// <summary>
        /// Event result.
        /// </summary>
        Events = 0,

        /// <summary>
        /// Transaction result.
        /// </summary>
        Transactions = 1
    }

    /// <summary>
    /// Specifies what type of query search to perform.
    /// </summary>
    public enum QuerySearch
    {
        /// <summary>
        /// Unknown search, error type
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Query for all recording events
        /// </summary>
        RecordingEvents = 7,

        /// <summary>
        /// Query for all active (non-ended) events
        /// </summary>
        EventsActive = 6,

        /// <summary>
        /// Query for all events with deviceID
        /// </summary>
        EventsDeviceId = 5,

        /// <summary>
        /// Query for all events with a category
        /// </summary>
        EventsCategory = 4,

        /// <summary>
        /// Query for all events of a certain type
        /// </summary>
        EventsType = 3,

        /// <summary>
        /// Query for all events with a start time 
        /// </summary>
        EventsStartTime = 2,

        /// <summary>
        /// Query for all events
        /// </summary>
        EventsAll = 1,

        /// <summary>
        /// Query for all transactions
        /// </summary>
        Transactions = 8
    }

    /// <summary>
    /// Specifies which state the queryState is in.
    /// </summary>
    public enum QueryState
    {
        /// <summary>
        /// Query is cancelled
        /// </summary>
        Cancelled = 3,

        /// <summary>
        /// Query is being initialized
        /// </summary>
        Initializing = 0,

        /// <summary>
        /// Query has failed
        /// </summary>
        Failure = 4,

        /// <summary>
        /// Query is completed
        /// </summary>
        Completed = 2,

        /// <summary>
        /// Query is being executed
        /// </summary>
        Executing = 1
    }

    /// <summary>
    /// Specifies which query type to perform.
    /// </summary>
    public enum QueryType
    {
        /// <summary>
        /// Continuous query
        /// </summary>
        Continuable = 1,

        /// <summary>
        /// Regular query
        /// </summary>
        Regular = 0
    }

    /// <summary>
    /// Specifies the reason the camera just rebooted.
    /// </summary>
    public enum RebootReason
    {
        /// <summary>
        /// Camera firmware upgraded
        /// </summary>
        UpgradeDone = 1,

        /// <summary>
        /// Unknown reason
        /// </summary>
        Unknown = 0
    }

    /// <summary>
    /// Public delegate for result frame passback.
    /// </summary>
    public delegate void RequestResultFrameHandler(uint requestId, AvgError error, IFrame frame);

    /// <summary>
    /// Internal enum for the SDK initialization mode.
    /// </summary>
    enum SdkInitMode
    {
        /// <summary>
        /// Client SDK is not initialized.
        /// </summary>
        Uninitialized = 0,

        /// <summary>
        /// Client SDK is using the GUI library to connect through the GUI pipe to the client.
        /// </summary>
        Gui = 1,

        /// <summary>
        /// Client SDK is using the Service pipes (REQ/REP and PUB/SUB) to connect to the client.
        /// </summary>
        Service = 2
    }
    /// <summary>
    /// Specifies the state of recovery.
    /// </summary>
    public enum StorageRecoveryState
    {
        /// <summary>
        /// Storage recovery error
        /// </summary>
        storageRecoveryError = 1,

        /// <summary>
        /// Storage recovery successful
        /// </summary>
        storageRecoverySuccess = 0
    }

    /// <summary>
    /// Specifies the state of upgrading.
    /// </summary>
    public enum StorageUpgradeState
    {
        /// <summary>
        /// Storage upgrading error
        /// </summary>
        storageUpgradeError = 1,

        /// <summary>
        /// Storage upgrading successful
        /// </summary>
        storageUpgradeSuccess = 0
    }

    /// <summary>
    /// Specifies the reason an attached storage volume failed.
    /// </summary>
    public enum StorageVolumeFailedReason
    {
        /// <summary>
        /// The mounted volume has a conflicting ID.
        /// </summary>
        Conflicting = 3,

        /// <summary>
        /// The file system on the mounted volume is corrupt.
        /// </summary>
        FileSystem = 2,

        /// <summary>
        /// There was an IO error while attempting to retrieve info about the mounted volume.
        /// </summary>
        IoError = 1,

        /// <summary>
        /// The volume is no longer reachable by the server on the indicated path.
        /// </summary>
        Missing = 0
    }

    /// <summary>
    /// Internal delegate for StreamAudioAvailable.
    /// </summary>
    internal delegate void StreamAudioAvailableDelegate();

    /// <summary>
    /// Internal delegate for StreamAudioOut available.
    /// </summary>
    internal delegate void StreamAudioOutAvailableDelegate();

    /// <summary>
    /// Internal delegate for StreamGroupInfoChange.
    /// </summary>
    internal delegate void StreamGroupInfoChangeDelegate();

    /// <summary>
    /// Internal delegate for StreamGroupTimeChange.
    /// </summary>
    internal delegate void StreamGroupTimeChangeDelegate();

    /// <summary>
    /// Public delegate for string passback.
    /// </summary>
    public delegate void StringHandler(string @string);

    /// <summary>
    /// Internal delegate for TextSource info changes pass back. 
    /// </summary>
    internal delegate void TextSourceInfoChangeDelegate();

    /// <summary>
    /// Internal delegates for TextSource List add pass back.
    /// </summary>
    /// <param name="addedTextSourceId"></param>
    unsafe internal delegate void TextSourceListAddDelegate(std.bc* addedTextSourceId);

    /// <summary>
    /// Internal delegates for TextSource List remove pass back.
    /// </summary>
    /// <param name="removedTextSourceId"></param>
    unsafe internal delegate void TextSourceListRemoveDelegate(std.bc* removedTextSourceId);

    /// <summary>
    /// Specifies Text Source state
    /// </summary>
    public enum TextSourceState
    {
        /// <summary>
        /// Data without a source configuration.
        /// </summary>
        DataWithoutConfig = 4,

        /// <summary>
        /// Source has been deleted, but still shows in queries.
        /// </summary>
        DeletedWithData = 3,

        /// <summary>
        /// State has been disabled.
        /// </summary>
        Disabled = 2,

        /// <summary>
        /// State is enabled.
        /// </summary>
        Enabled = 1,

        /// <summary>
        /// Unknown state.
        /// </summary>
        Unknown = 0
    };

    /// <summary>
    /// Public delegate for uuid passback.
    /// </summary>
    public delegate void UuidHandler(string uuid);

    /// <summary>
    /// Public delegate for two string uuids passback.
    /// </summary>
    public delegate void Uuid2Handler(string uuid1, string uuid2);

    /// <summary>
    /// Public delegate for void passback.
    /// </summary>
    public delegate void VoidHandler();
}
