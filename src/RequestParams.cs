/*
 * Holds the parameters of one request as plain settable properties: device and store identifiers,
 * a live flag, a target timestamp with a rounding mode and a min/max range, and an output
 * resolution with an aspect flag. No setter validates its value or relates it to another, so
 * callers set only the fields a request needs. Disposal follows the IDisposable pattern through a
 * virtual Dispose(bool) that subclasses can override.
 */
using System;
using System.Drawing;

namespace TorreVio
{
    public class RequestParams : IDisposable
    {
        /// <summary>
        /// Backs DeviceId and stays null until it is set.
        /// </summary>
        private string m_entityId;
        private string m_nvrUuid;
        private string m_dataStoreUuid;
        /// <summary>
        /// Defaults to false, so a new instance is not live.
        /// </summary>
        private bool m_bLive;
        /// <summary>
        /// A DateTime field that is never set holds DateTime.MinValue.
        /// </summary>
        private DateTime m_timestamp;
        private QueryMatch m_timestampRoundMode;
        /// <summary>
        /// Nothing here requires the minimum to come before the maximum.
        /// </summary>
        private DateTime m_timestampMin;
        private DateTime m_timestampMax;
        /// <summary>
        /// Until it is set, this is Size.Empty, with width and height both 0.
        /// </summary>
        private Size m_resolution;
        private bool m_bAspectCorrected;

        private void ReleaseManaged()
        {
        }

        private void ReleaseUnmanaged()
        {
        }

        public string DeviceId
        {
            get
            { return m_entityId; }
            set
            { m_entityId = value; }
        }

        public string NvrUuid
        {
            get
            { return m_nvrUuid; }
            set
            { m_nvrUuid = value; }
        }

        public string DataStoreUuid
        {
            get
            { return m_dataStoreUuid; }
            set
            { m_dataStoreUuid = value; }
        }

        public bool Live
        {
            get
            { return m_bLive; }
            set
            { m_bLive = value; }
        }

        public DateTime Timestamp
        {
            get
            { return m_timestamp; }
            set
            { m_timestamp = value; }
        }

        public QueryMatch TimestampRoundMode
        {
            get
            { return m_timestampRoundMode; }
            set
            { m_timestampRoundMode = value; }
        }

        public DateTime TimestampMin  
        {
            get
            { return m_timestampMin; }
            set
            { m_timestampMin = value; }
        }

        public DateTime TimestampMax
        {
            get
            { return m_timestampMax; }
            set
            { m_timestampMax = value; }
        }

        public Size Resolution
        {
            get
            { return m_resolution; }
            set
            { m_resolution = value; }
        }

        public bool AspectCorrected
        {
            get
            { return m_bAspectCorrected; }
            set
            { m_bAspectCorrected = value; }
        }
        #region IDisposable
        /// <summary>
        /// A true argument, as passed by Dispose, runs only ReleaseManaged, and false runs only
        /// ReleaseUnmanaged.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                ReleaseManaged();
            }
            else
            {
                ReleaseUnmanaged();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Tells the runtime not to run a finalizer for this object afterwards.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
