/*
 * Receives the native file-archive info-change callback and hands it on to the FileArchive given
 * at construction. The archive is held only through the weak reference inherited from
 * DataStoreCbProxy, so this proxy does not keep it alive. The Dispose override follows the same
 * chaining pattern as FileArchive itself.
 */
namespace TorreVio
{
    class FileArchiveCbProxy : DataStoreCbProxy
    {
        #region Constructor/Destructor
        /// <summary>
        /// Constructs an instance of this class.
        /// </summary>
        /// <param name="pParent">FileArchive this instance will forward data received from ACC</param>
        public FileArchiveCbProxy(DataStore pParent)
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
        /// Handle native FileArchive info change
        /// </summary>
        public void HandleFileArchiveInfoChange()
        {
            // The constructor accepts any DataStore, so this cast gives null both when the target
            // has been collected and when it is not a FileArchive; in either case the callback is
            // ignored.
            FileArchive pTempParent = m_parent.Target as FileArchive;
            if (pTempParent != null)
            {
                // HandleInfoChangedEvent only queues the InfoChanged event with
                // Invoker.BeginInvoke, so this callback returns without waiting for subscribers to
                // run.
                pTempParent.HandleInfoChangedEvent();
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
                    // Runs in a finally block so the base class's release step still happens if
                    // ReleaseManaged_ throws.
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
