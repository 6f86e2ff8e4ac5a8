using System;
using System.Drawing;
using System.Runtime.InteropServices;


namespace TorreVio
{
	/// <summary>
	/// Interface to a IStream
	/// </summary>
	public interface IStream : IDisposable
	{
		/// <summary>
		/// Used to notifiy that the playing Audio stream is available
		/// </summary>
		event VoidHandler AudioAvailable;
		/// <summary>
		/// Used to notify that the playing Audio out stream is available
		/// </summary>
		event VoidHandler AudioOutAvailable;
		
		/// <summary>
		/// Whether or not to play the selected stream
		/// </summary>
		bool Enable{[return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set;}
		
		/// <summary>
		/// Gets an unmodified copy of the full image size stream
		/// </summary>
		Rectangle SourceImageDimensions { get; }
		
		/// <summary>
		/// Used to zoom and pan the streams displayed image space
		/// </summary>
		Rectangle DisplayedSourceRect {get;set;}
		
		/// <summary>
		/// Used to zoom in (&gt; 1) and out (&lt; 1) and pan the streams displayed image space
		/// </summary>
		RectangleF DisplayedSourceRectF {get;set;}
		
		/// <summary>
		/// Gets and sets the list of debugging overlays that are to be drawn
		/// </summary>
		Overlay Overlays { get; set;}
		
		/// <summary>
		/// Whether or not an Audio stream is available from the NVR
		/// </summary>
		bool AudioPresent { [return: MarshalAs(UnmanagedType.U1)] get;}
		
		/// <summary>
		/// Whether or not to play the Audio stream
		/// </summary>
		bool EnableAudio { [return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set;}
		
		/// <summary>
		/// Whether or not an Audio out stream is available from the NVR
		/// </summary>
		bool AudioOutPresent { [return: MarshalAs(UnmanagedType.U1)] get; }
		
		/// <summary>
		/// Whether or not to play the Audio out stream
		/// </summary>
		bool EnableAudioOut { [return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set;}
		
		/// <summary>
		/// Used to facilitate communication with the NvrClient for setting the playback start time
		/// </summary>
		/// <param name="startTime">The desired time to set the playback to</param>
		/// <param name="adjustedStartTime">The time the playback was actually set to because some streams will return the closest time that is available.
		/// If the stream is not flagged playbackonly or rewindable then that adjusted time is the same as the requested startTime</param>
		/// <returns>True if the time was set, false if not</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		bool AdjustPlaybackStartTime(DateTime startTime, out DateTime adjustedStartTime);

		/// <summary>
		/// Used to facilitate communication with the NvrClient for setting the playback end time
		/// </summary>
		/// <param name="endTime">The desired time to set the playback to</param>
		/// <param name="adjustedEndTime">The time the playback was actually set to because some streams will return the closest time that is available.
		/// If the stream is not flagged playbackonly or rewindable then that adjusted time is the same as the requested endTime</param>
		/// <returns>True if the time was set, false if not</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		bool AdjustPlaybackEndTime(DateTime endTime, out DateTime adjustedEndTime);
	}
}
