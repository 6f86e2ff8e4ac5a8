/*
 * Keeps a pointer to a native boost recursive_mutex and a pointer to a deleter. GetRef hands the
 * mutex pointer out directly. Disposal calls Clear whether the disposing flag is true or false.
 */
using System;
using Native = global::boost.recursive_mutex;

namespace Owl
{
  partial class NativeMutexHolder : IDisposable
  {
    public NativeMutexHolder() { }

    #region Private Functions

    #endregion

    #region Protected Functions
    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        // Both branches call Clear, so disposal does the same work on every path.
        this.Clear();
      }
      else
      {
        this.Clear();
      }
    }
    #endregion

    #region IDisposable Members

    public void Dispose()
    {
      this.Dispose(true);
      System.GC.SuppressFinalize(this);
    }

    #endregion

    #region Public Functions

    #endregion

    #region Private Data
    private unsafe Native* pNative;
    private unsafe IAutoNativePtrDeleter* m_pDeleter;
    #endregion

    #region Private Constant Members
    #endregion

    #region Public Function
    /// <summary>
    /// Returns the stored pointer as it is, with no lock and no transfer of ownership.
    /// </summary>
    public unsafe Native* GetRef() { return pNative; }
    #endregion
  }
}
