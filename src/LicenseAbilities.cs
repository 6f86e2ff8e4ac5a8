/*
 * Exposes license abilities with an InfoChanged event that is raised through the shared invoker.
 * HandleInfoChangedEvent wraps RaiseInfoChangedEventGuiT_ in a delegate and passes it to
 * Invoker.BeginInvoke, and that method raises the event from a null-checked local copy of the
 * handler list. Both dispose paths end in gcu.
 */
using System;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace TorreVio
{
    internal partial class LicenseAbilities : ILicenseAbilities, IDisposable
    {
        protected virtual void Dispose(bool disposing)
        {
            // The managed path reaches gcu through DisposeManaged and the finalizer path calls it
            // directly, so gcu runs either way.
            if (disposing)
            {
                // Do the managed dispose
                this.DisposeManaged();
            }
            else
            {
                // Do the unmanaged dispose
                this.gcu();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void DisposeManaged()
        {
            this.gcu();
        }

        private VoidHandler m_infoChanged;
        private LicenseAbilitiesCbProxy m_pCbProxy;
        private unsafe LicenseAbilitiesNativeImpl* m_pNativeImpl;

        public virtual event VoidHandler InfoChanged
        {
            // A synchronized accessor locks the instance, as with the data store's events.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this.m_infoChanged = (VoidHandler) Delegate.Combine(this.m_infoChanged, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this.m_infoChanged = (VoidHandler) Delegate.Remove(this.m_infoChanged, value); }
        }

        [SpecialName]
        protected virtual void raise_InfoChanged()
        {
            // A local copy keeps the null check and the call on the same delegate list.
            VoidHandler handler = this.m_infoChanged;
            if (handler != null)
            {
                handler();
            }
        }

        public void HandleInfoChangedEvent()
        {
            // MethodInvoker lets the raise method be passed as a Delegate, and InfoChanged is
            // raised only when Invoker runs that delegate.
            Invoker.BeginInvoke(new MethodInvoker(this.RaiseInfoChangedEventGuiT_));
        }

        private void RaiseInfoChangedEventGuiT_()
        {
            this.raise_InfoChanged();
        }
    }
}
