/*
 * The Owl holders' missing halves. A holder owns one native ref in unmanaged memory and, through
 * its deleter, releases it once: the core drops the object behind the handle, then the memory is
 * freed.
 */
using System;
using System.Runtime.InteropServices;

namespace Owl
{
	internal unsafe struct IAutoNativePtrDeleter
	{
		public static IAutoNativePtrDeleter* Create() { return (IAutoNativePtrDeleter*)Marshal.AllocHGlobal(sizeof(IAutoNativePtrDeleter)); }

		/// <summary>Releases the handle that starts every native ref, then frees the ref and this deleter.</summary>
		public static void Delete(void* pNative, IAutoNativePtrDeleter* pDeleter)
		{
			if (pNative != null)
			{
				Galrarel.NativeMethods.CloseHandle(*(int*)pNative);
				Marshal.FreeHGlobal((IntPtr)pNative);
			}
			if (pDeleter != null) Marshal.FreeHGlobal((IntPtr)pDeleter);
		}

		/// <summary>Copies a native ref into unmanaged memory the holder will own.</summary>
		public static T* Copy<T>(T value) where T : unmanaged
		{
			T* p = (T*)Marshal.AllocHGlobal(sizeof(T));
			*p = value;
			return p;
		}
	}

	partial class NativeMutexHolder
	{
		public void Clear() { unsafe { IAutoNativePtrDeleter.Delete(pNative, m_pDeleter); pNative = null; m_pDeleter = null; } }
	}

	partial class NativeObjectHolder
	{
		public unsafe NativeObjectHolder(Galrarel.cn value) { pNative = IAutoNativePtrDeleter.Copy(value); m_pDeleter = IAutoNativePtrDeleter.Create(); }
		public void Clear() { unsafe { IAutoNativePtrDeleter.Delete(pNative, m_pDeleter); pNative = null; m_pDeleter = null; } }
	}

	partial class pr
	{
		public unsafe pr(Galrarel.az value) { pNative = IAutoNativePtrDeleter.Copy(value); m_pDeleter = IAutoNativePtrDeleter.Create(); }
		public void Clear() { unsafe { IAutoNativePtrDeleter.Delete(pNative, m_pDeleter); pNative = null; m_pDeleter = null; } }
	}

	/// <summary>Holds the native login-ex info.</summary>
	internal class wq : IDisposable
	{
		unsafe Galrarel.LoginExRef* pNative;
		unsafe IAutoNativePtrDeleter* m_pDeleter;
		public unsafe wq(Galrarel.LoginExRef value) { pNative = IAutoNativePtrDeleter.Copy(value); m_pDeleter = IAutoNativePtrDeleter.Create(); }
		~wq() { Dispose(false); }
		public unsafe Galrarel.LoginExRef* GetRef() { return pNative; }
		public void Clear() { unsafe { IAutoNativePtrDeleter.Delete(pNative, m_pDeleter); pNative = null; m_pDeleter = null; } }
		protected virtual void Dispose(bool disposing) { Clear(); }
		public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
	}
}
