/*
 * Owns one native notification pointer and frees it through
 * NativeMethods.GngPLC_Notification_Destroy when disposed. Dispose(true) and Dispose(false) both
 * end in DisposeUnmanagedResources, which sets the pointer to null after destroying it, so a
 * second call destroys nothing.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Gng;
namespace ALVEZO.Ellevia.Wrapper.DBI
{
	public partial class GngPlcNotification : IDisposable
	{
		private unsafe TGngPlcNotification* m_NativeGngPlcNotificationHandle;
		private bool disposed = false;

		/// <summary>
		/// A null pointer leaves the field null, so the object owns nothing and GetNativeHandle
		/// returns IntPtr.Zero.
		/// </summary>
		internal unsafe GngPlcNotification(TGngPlcNotification* initNativeGngPlcNotificationHandle)
		{
			if (initNativeGngPlcNotificationHandle != null)
			{
				this.m_NativeGngPlcNotificationHandle = initNativeGngPlcNotificationHandle;
			}
		}

		private GngPlcNotification()
		{
		}

		private void InternalManagedDispose()
		{
			DisposeUnmanagedResources();
			disposed = true;
		}

		private unsafe void DisposeUnmanagedResources()
		{
			TGngPlcNotification* hNotification = this.m_NativeGngPlcNotificationHandle;
			if (hNotification != null)
			{
				NativeMethods.GngPLC_Notification_Destroy(hNotification);
				this.m_NativeGngPlcNotificationHandle = null;
			}
		}
		/// <summary>
		/// The caller does not own the returned IntPtr, and it points at a destroyed object once
		/// Dispose has run.
		/// </summary>
		public unsafe IntPtr GetNativeHandle()
		{
			return new IntPtr(this.m_NativeGngPlcNotificationHandle);
		}
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				InternalManagedDispose();
			}
			else
			{
				DisposeUnmanagedResources();
			}
		}
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
