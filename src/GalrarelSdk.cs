using System;
namespace TorreVio
{
    /// <summary>
    /// Placeholder class for storing the version of the Galrarel tester application
    /// </summary>
    public class GalrarelSdk : IDisposable
    {
        /// <summary>
        /// declare major version number for Galrarel tester program
        /// </summary>
        public const int MajorVersion = 5;

        /// <summary>
        /// declare minor version number for Galrarel tester program
        /// </summary>
        public const int MinorVersion = 0;        

        /// <summary>
        /// Constructor
        /// </summary>
        public GalrarelSdk()
        {
        }
 
        #region CreateInstance
        /// <summary>
        /// Instantiates an Galrarel Control Center instance and controls its behavior
        /// </summary>
        /// <param name="params">Initialization parameters for the SDK.  See SdkInitParams</param>
        /// <returns></returns>
        public IGalrarelControlCenter CreateInstance(SdkInitParams @params)
        {
            return Holder.CreateInstance(@params);
        }

        public AvgError Shutdown()
        {
            return Holder.Shutdown();
        }

        /// <summary>
        /// Holder for internal .Net object
        /// </summary>
        static GalrarelSdkImpl s_holder = null;
        static object m_syncObject = new object();
        internal static GalrarelSdkImpl Holder
        {
            get
            {
                lock (m_syncObject)
                {
                    if (s_holder == null)
                    {
                        s_holder = new GalrarelSdkImpl();
                    }
                    return s_holder;
                }
            }
        }

        private void ReleaseManaged_()
        {
        }

        private void ReleaseUnmanaged_()
        {
        }

        /// <summary>
        /// Internal Dispose call
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                ReleaseManaged_();
            }
            else
            {
                ReleaseUnmanaged_();
            }
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// IDisposable interface
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
