using System;
using std;

namespace TorreVio
{
    class DataStoreCbProxy : IDisposable
    {
        #region Constructor/Destructor
        /// <summary>
        /// Constructs an instance of this class.
        /// </summary>
        /// <param name="pParent">DataStore this instance will forward data received from ACC</param>
        public DataStoreCbProxy(DataStore pParent)
        {
            m_parent = new WeakReference(pParent);
        }
        #endregion

        #region Private Functions
        private void ReleaseManaged_()
        {
        }

        private void ReleaseUnmanaged_()
        {
        }
        #endregion

        #region Public Functions
        /// <summary>
        /// Handle native callback when the list of devices is added to
        /// </summary>
        /// <param name="addedDeviceId">UUID of new device</param>
        unsafe public void HandleDeviceListAdd(bc* addedDeviceId)
        {
            DataStore pTempParentSource = m_parent.Target as DataStore;
            if (pTempParentSource != null)
            {
                pTempParentSource.HandleDeviceListAddEvent(addedDeviceId);
            }
        }
        /// <summary>
        /// Handle native callback when the list of TextSources is added to
        /// </summary>
        /// <param name="addedTextSourceId">UUID of new text source</param>
        unsafe public void HandleTextSourceListAdd(bc* addedTextSourceId)
        {
            DataStore pTempParentSource = m_parent.Target as DataStore;
            if (pTempParentSource != null)
            {
                pTempParentSource.HandleTextSourceListAddEvent(addedTextSourceId);
            }
        }
        /// <summary>
        /// Handle native callback when the list of TextSources is removed from
        /// </summary>
        /// <param name="removedTextSourceId">UUID of removed text source</param>
        unsafe public void HandleTextSourceListRemove(bc* removedTextSourceId)
        {
            DataStore pTempParentSource = m_parent.Target as DataStore;
            if (pTempParentSource != null)
            {
                pTempParentSource.HandleTextSourceListRemoveEvent(removedTextSourceId);
            }
        }
        #endregion


        #region Protected Functions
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

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Private Data
        protected WeakReference m_parent;
        #endregion

    }
}
