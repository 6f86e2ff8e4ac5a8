/*
 * Camera side of an entity. It connects the manual-recording callbacks when the base constructor
 * asks, and implements the PTZ interface by passing the entity's connection id and the arguments
 * straight to native calls. Each PTZ property queries the core anew on every access. Each command
 * returns the core's int result cast to AvgError.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Galrarel;

namespace TorreVio
{
    internal partial class EntityCamera : IEntityPtz
    {
        public EntityCamera(Device device, string entityId) : base(device, entityId) { }

        /// <summary>Connects the camera's callbacks to the native entity.</summary>
        protected override unsafe void SetupPrivateImpl_(eo* pEntity)
        {
            // The proxy is stored in m_pCbProxy so that the base ReleaseNativeImpl disposes it.
            EntityCameraCbProxy proxy = new EntityCameraCbProxy(this);
            m_pCbProxy = proxy;
            // The base constructor leaves m_conn unset; this override is where the camera's
            // connection id is stored.
            m_pNativeImpl->m_conn = NativeMethods.ConnectEntity(m_pDevice.Conn, pEntity, new EntityInfoChangeDelegate(proxy.HandleEntityInfoChange),
                new ManualRecordStateChangeDelegate(proxy.HandleManualRecordStateChange), new ManualRecordErrorDelegate(proxy.HandleManualRecordError));
        }

        /// <summary>Sends the request; the recorder's answer arrives through ManualRecordStateChange or ManualRecordError.</summary>
        public virtual AvgError SetManualRecording(bool bRecord) => (AvgError)NativeMethods.SetManualRecording(Conn, bRecord);

        #region IEntityPtz
        public virtual bool PtzControlsAvailable => NativeMethods.GetPtzAvailable(Conn);
        public virtual bool PtzControlsLocked => NativeMethods.GetPtzLockedByOther(Conn);
        public virtual bool HasPtzControlsLock => NativeMethods.GetPtzLockHeld(Conn);
        public virtual bool AcquirePtzControlsLock() => NativeMethods.AcquirePtzLock(Conn);
        /// <summary>
        /// The result of ReleasePtzLock is not read; the method returns true in every case.
        /// </summary>
        public virtual bool ReleasePtzControlsLock() { NativeMethods.ReleasePtzLock(Conn); return true; }
        public virtual PtzCapapabilities Capabilities => (PtzCapapabilities)NativeMethods.GetPtzCapabilities(Conn);
        /// <summary>
        /// Each key/value pair from the core becomes one preset, with the key as index and the
        /// value as name, in the order the core returns them.
        /// </summary>
        public virtual List<PtzPreset> Presets => NativeMethods.GetPtzPresets(Conn).Select(p => new PtzPreset { index = p.Key, name = p.Value }).ToList();

        public virtual AvgError MovePanTilt(PanTiltDirection direction, float velocity) => (AvgError)NativeMethods.PtzMovePanTilt(Conn, (int)direction, velocity);
        public virtual AvgError StopPanTilt() => (AvgError)NativeMethods.PtzStopPanTilt(Conn);
        public virtual AvgError PtzContinuous(PtzMovement movement, float pan, float tilt, float zoom) => (AvgError)NativeMethods.PtzContinuous(Conn, (int)movement, pan, tilt, zoom);
        public virtual AvgError PtzRelative(PtzMovement movement, float pan, float tilt, float zoom, float panSpeed, float tiltSpeed, float zoomSpeed) =>
            (AvgError)NativeMethods.PtzRelative(Conn, (int)movement, pan, tilt, zoom, panSpeed, tiltSpeed, zoomSpeed);
        /// <summary>
        /// The region is sent as X, Y, Width and Height, in that order.
        /// </summary>
        public virtual AvgError PtzRelativeFov(RectangleF roi) => (AvgError)NativeMethods.PtzRelativeFov(Conn, roi.X, roi.Y, roi.Width, roi.Height);
        public virtual AvgError PtzAbsolute(PtzMovement movement, float pan, float tilt, float zoom, float panSpeed, float tiltSpeed, float zoomSpeed) =>
            (AvgError)NativeMethods.PtzAbsolute(Conn, (int)movement, pan, tilt, zoom, panSpeed, tiltSpeed, zoomSpeed);
        /// <summary>
        /// Iris direction is a sign: open sends 1, close sends -1 and StopIris sends 0. MoveZoom
        /// and StopZoom use the same scheme, with zoom in as 1.
        /// </summary>
        public virtual AvgError MoveIris(bool bOpen) => (AvgError)NativeMethods.PtzMoveIris(Conn, bOpen ? 1 : -1);
        public virtual AvgError StopIris() => (AvgError)NativeMethods.PtzMoveIris(Conn, 0);
        public virtual AvgError MoveZoom(bool bZoomIn) => (AvgError)NativeMethods.PtzMoveZoom(Conn, bZoomIn ? 1 : -1);
        public virtual AvgError StopZoom() => (AvgError)NativeMethods.PtzMoveZoom(Conn, 0);
        /// <summary>
        /// Focus is inverted against zoom and iris: near sends -1 and far sends 1, while StopFocus
        /// sends 0.
        /// </summary>
        public virtual AvgError MoveFocus(bool bFocusNear) => (AvgError)NativeMethods.PtzMoveFocus(Conn, bFocusNear ? -1 : 1);
        public virtual AvgError StopFocus() => (AvgError)NativeMethods.PtzMoveFocus(Conn, 0);
        public virtual AvgError MoveFocusDiscrete(FocusDiscreteAction focus) => (AvgError)NativeMethods.PtzFocusDiscrete(Conn, (int)focus);
        /// <summary>
        /// The preset index is a byte, so only indexes 0 to 255 can be sent.
        /// </summary>
        public virtual AvgError DoPtzPresetAction(PtzPresetAction action, byte presetIndex) => (AvgError)NativeMethods.PtzPreset(Conn, (int)action, presetIndex);
        public virtual AvgError DoPtzPatternAction(PtzPatternAction action, byte patternIndex) => (AvgError)NativeMethods.PtzPattern(Conn, (int)action, patternIndex);
        public virtual AvgError DisplayOSD() => (AvgError)NativeMethods.PtzDisplayOsd(Conn);
        #endregion
    }
}
