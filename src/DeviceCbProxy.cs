using System;
using std;

namespace TorreVio
{
    class DeviceCbProxy : IDisposable
    {
        #region Constructor/Destructor
        /// <summary>
        /// Constructs an instance of this class.
        /// </summary>
        /// <param name="pParent">Device this instance will forward data received from ACC</param>
        public DeviceCbProxy(Device pParent)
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
        /// Handle native callback when the device info changes at the ACC level
        /// </summary>
        public void HandleDeviceInfoChange()
        {
            Device pTempParentDevice = m_parent.Target as Device;
            if (pTempParentDevice != null)
            {
                pTempParentDevice.HandleInfoChangedEvent();
            }
        }
        /// <summary>
        /// Handle native callback when the entity list is added to
        /// </summary>
        /// <param name="addedEntityId">UUID of new entity</param>
        unsafe public void HandleDeviceEntityListAdd(bc* addedEntityId)
        {
            Device pTempParent = m_parent.Target as Device;
            if (pTempParent != null)
            {
                pTempParent.HandleEntityListAddEvent(addedEntityId);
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
        WeakReference m_parent;
        #endregion
    }
}
