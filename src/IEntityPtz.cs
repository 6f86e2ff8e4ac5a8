using TorreVio;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace TorreVio
{
    /// <summary>
    /// Interface for Ptz function calls
    /// </summary>
    public interface IEntityPtz : IEntity
    {
        /// <summary>
        /// If set to TRUE, blocks a PTZ controls lock request from the CLU
        /// </summary>
        bool PtzControlsLocked
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
        }

        /// <summary>
        /// Returns true if PTZ controls are available on the device
        /// </summary>
        bool PtzControlsAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
        }

        /// <summary>
        /// Returns true if this interface has the PTZ lock
        /// </summary>
        bool HasPtzControlsLock
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
        }

        /// <summary>
        /// Attempts to acquire a PZT controls lock from the CLU
        /// <returns>Returns true on success</returns>
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool AcquirePtzControlsLock();

        /// <summary>
        /// Releases a PTZ controls lock from CLU
        /// </summary>
        /// <returns>Always returns true even if the call failed or this interface does not have the lock</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        bool ReleasePtzControlsLock();

        /// <summary>
        /// Returns the PTZ camera's capabilities.
        /// </summary>
        PtzCapapabilities Capabilities
        {
            get;
        }

        /// <summary>
        /// Returns a collection of presets on this device
        /// <seealso cref="PtzPreset"/>
        /// </summary>
        List<PtzPreset> Presets
        {
            get;
        }

        /// <summary>
        /// Performs a simple Pan Tilt movement until StopPanTilt() is called. This function is not supported using Express, Express uses PtzContinuous().
        /// </summary>
        /// <param name="direction"> Pass the direction in which the camera will pan or tilt</param>
        /// <param name="velocity"> If on a Pan/Tilt device, value is ignored</param>
        /// <returns>AvgError</returns>
        AvgError MovePanTilt(PanTiltDirection direction, float velocity);
        /// <summary>
        /// Immediately stops any Pan/Tilt movement. This function is not supported using express, Express uses PtzContinuous().
        /// </summary>
        AvgError StopPanTilt();

        /// <summary>
        /// Performs a continuous (start/stop) Pan Tilt and/or Zoom movement.  The movement will continue until the present ends or until any call to move to a specified position.
        /// </summary>
        /// <param name="movement"> Pass which movement you wish to perform using a logical OR. Use PtzMovement.None to stop the pan/tilt/zoom</param>
        /// <param name="pan"> Positive values move right / negative values move left, values between 0 (nothing) and 1 (full speed)</param>
        /// <param name="tilt"> Positive values move up / negative values move down</param>
        /// <param name="zoom"> Positive values move zoom in / negative values move zoom out</param>
        /// <returns>AvgError</returns>
        AvgError PtzContinuous(PtzMovement movement, float pan, float tilt, float zoom);

        /// <summary>
        /// Performs a relative pan, tilt and zoom movement.  This movement is based on the current pan/tilt position + the amount specified.  
        /// </summary>
        /// <param name="movement"> Pass which movement you wish to perform using a logical OR. Use PtzMovement.None to stop the pan/tilt/zoom</param>
        /// <param name="pan"> -360 to 360 degrees</param>
        /// <param name="tilt"> -360 to 360 degrees</param>
        /// <param name="zoom"> -100% to 100%</param>
        /// <param name="panSpeed"> speed is between 0 and 1, panSpeed only affects pan if pan is the only movement specified</param>
        /// <param name="tiltSpeed"> speed is between 0 and 1, tiltSpeed only affects pan if tilt is the only movement specified</param>
        /// <param name="zoomSpeed"> speed is between 0 and 1, zoomSpeed only affects pan if zoom is the only movement specified</param>
        /// <returns>AvgError</returns>
        AvgError PtzRelative(PtzMovement movement, float pan, float tilt, float zoom, float panSpeed, float tiltSpeed, float zoomSpeed);

        /// <summary>
        /// Performs a relative pan,tilt and zoom movement based on the specified field of view (FOV) region.
        /// </summary>
        /// <param name="roi"> After a panTilt and zoom, there will be a rectangle indicating the users current field of view. This allows the user to specify a new roi</param>
        /// <returns>AvgError</returns>
        AvgError PtzRelativeFov(System.Drawing.RectangleF roi);

        /// <summary>
        /// Performs an absolute pan, tilt and zoom movement. Moves to a specific pan, tilt and zoom.
        /// </summary>
        /// <param name="movement"> Pass which movement you wish to perform using a logical OR. Use PtzMovement.None to stop the pan/tilt/zoom</param>
        /// <param name="pan"> -360 to 360 degrees, this action will be ignored if not supported</param>
        /// <param name="tilt"> -360 to 360 degrees, this action will be ignored if not supported</param>
        /// <param name="zoom"> -100% to 100%, this action will be ignored if not supported</param>
        /// <param name="panSpeed"> speed is between 0 and 1, panSpeed only affects pan if pan is the only movement specified</param>
        /// <param name="tiltSpeed"> speed is between 0 and 1, tiltSpeed only affects pan if tilt is the only movement specified</param>
        /// <param name="zoomSpeed"> speed is between 0 and 1, zoomSpeed only affects pan if zoom is the only movement specified</param>
        /// <returns>AvgError</returns>
        AvgError PtzAbsolute(PtzMovement movement, float pan, float tilt, float zoom, float panSpeed, float tiltSpeed, float zoomSpeed);

        /// <summary>
        /// Performs a Iris command on the camera until StopIris() is called.
        /// </summary>
        /// <param name="bOpen"> Pass in true to open the iris, otherwise pass in false</param>
        /// <returns>AvgError</returns>
        AvgError MoveIris([MarshalAs(UnmanagedType.U1)] bool bOpen);

        /// <summary>
        /// Immediately stops an issued Iris command.
        /// </summary>
        /// <returns>AvgError</returns>
        AvgError StopIris();

        /// <summary>
        /// Performs a Zoom command on the camera until StopZoom() is called.
        /// </summary>
        /// <param name="bZoomIn"> Pass in true to zoom in, otherwise pass in false to zoom out</param>
        /// <returns>AvgError</returns>
        AvgError MoveZoom([MarshalAs(UnmanagedType.U1)] bool bZoomIn);

        /// <summary>
        /// Immediately stops an issued Zoom command.
        /// </summary>
        AvgError StopZoom();

        /// <summary>
        /// Performs a Focus command on the camera until StopFocus() is called.
        /// </summary>
        /// <param name="bFocusNear"> Pass in true to focus near, otherwise pass in false to focus far</param>
        /// <returns>AvgError</returns>
        AvgError MoveFocus([MarshalAs(UnmanagedType.U1)] bool bFocusNear);

        /// <summary>
        /// Immediately stops an issued Focus command.
        /// </summary>
        /// <returns>AvgError</returns>
        AvgError StopFocus();

        /// <summary>
        /// Moves the focus one step while the camera is stilled. This call will fail if called while the camera is panning, tilting, or zooming.
        /// </summary>
        /// <seealso cref="FocusDiscreteAction"/>
        /// <param name="focus"> Pass in a number of focus steps to move or Auto Focus enabled (default)</param>
        /// <returns>AvgError</returns>
        AvgError MoveFocusDiscrete(FocusDiscreteAction focus);

        /// <summary>
        /// Performs an action on a specified PTZ preset.
        /// </summary>
        /// <seealso cref="PtzPresetAction"/>
        /// <param name="action"> See PtzPresetAction. </param>
        /// <param name="presetIndex"> Pass in preset index from 1 to 255</param>
        /// <returns>AvgError</returns>
        AvgError DoPtzPresetAction(PtzPresetAction action, byte presetIndex);

        /// <summary>
        /// Performs an action on a specified PTZ pattern.
        /// </summary>
        /// <seealso cref="PtzPatternAction"/>
        /// <param name="action"> See PtzPatternAction.</param>
        /// <param name="patternIndex"> Pass in preset index from 1 to 255</param> 
        /// <returns>AvgError</returns> 
        AvgError DoPtzPatternAction(PtzPatternAction action, byte patternIndex);

        /// <summary>
        /// Displays a camera's on screen display.  Use Pan/Tilt and Zoom functions to navigate a camera's OSD.
        /// </summary>
        /// <returns>AvgError</returns>
        AvgError DisplayOSD();
    }
}
