namespace TorreVio
{
    class NvrCbProxy : DataStoreCbProxy
    {
        #region Constructor/Destructor
        /// <summary>
        /// Constructs an instance of this class.
        /// </summary>
        /// <param name="pParent">Nvr this instance will forward data received from ACC</param>
        public NvrCbProxy(Nvr pParent)
            : base(pParent)
        {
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
        /// Handle native NVR info change
        /// </summary>
        public void HandleNvrInfoChange()
        {
            Nvr pTempParent = m_parent.Target as Nvr;
            if (pTempParent != null)
            {
                pTempParent.HandleInfoChangedEvent();
            }
        }
        /// <summary>
        /// Handle native NVR ready
        /// </summary>
        public void NvrReady(bool bReady)
        {
            Nvr pTempParent = m_parent.Target as Nvr;
            if (pTempParent != null)
            {
                pTempParent.HandleNvrReadyEvent(bReady);
            }
        }

        /// <summary>
        /// Handle native callback when the list of alarms is added to
        /// </summary>
        /// <param name="addedAlarmId">UUID of new alarm</param>
      unsafe public void HandleAlarmListAdd(std.bc* addedAlarmId)
        {
            Nvr pTempParent = m_parent.Target as Nvr;
            if (pTempParent != null)
            {
                pTempParent.HandleAlarmListAddEvent(addedAlarmId);
            }
        }
        /// <summary>
        /// Handle native callback when the list of alarms is removed from
        /// </summary>
        /// <param name="removedAlarmId">UUID of removed alarm</param>
      unsafe public void HandleAlarmListRemove(std.bc* removedAlarmId)
        {
            Nvr pTempParent = m_parent.Target as Nvr;
            if (pTempParent != null)
            {
                pTempParent.HandleAlarmListRemoveEvent(removedAlarmId);
            }
        }
        #endregion


        #region Protected Functions
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    ReleaseManaged_();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                try
                {
                    ReleaseUnmanaged_();
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }
        #endregion
    }
}
