/*
 * Relays the native license-abilities info-change callback to the LicenseAbilities object it was
 * built for. That object is reached only through a WeakReference, so the proxy never keeps it
 * alive. Once it has been collected, the callback does nothing.
 */
using System;

namespace TorreVio
{
    class LicenseAbilitiesCbProxy : IDisposable
    {
        #region Constructor/Destructor
        /// <summary>
        /// Constructs an instance of this class.
        /// </summary>
        /// <param name="pParent">LicenseAbilities this instance will forward license data received from ACC</param>
        public LicenseAbilitiesCbProxy(LicenseAbilities pParent)
        {
            // A weak reference lets the LicenseAbilities be collected while native code still
            // holds this proxy.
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
        /// Handle native callback when the license abilities info changes
        /// </summary>
        public void HandleLicenseAbilitiesInfoChange()
        {
            // Target is read once into a local, so the object cannot vanish between the null check
            // and the call.
            LicenseAbilities pTempParent = m_parent.Target as LicenseAbilities;
            if (pTempParent != null)
            {
                pTempParent.HandleInfoChangedEvent();
            }
        }
        #endregion


        #region Protected Functions
        /// <summary>
        /// Dispose() passes true; the false path runs only if a subclass calls it that way, since
        /// this class declares no finalizer.
        /// </summary>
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
        /// <summary>
        /// A non-owning link whose Target becomes null after the parent is collected.
        /// </summary>
        WeakReference m_parent;
        #endregion

    }
}
