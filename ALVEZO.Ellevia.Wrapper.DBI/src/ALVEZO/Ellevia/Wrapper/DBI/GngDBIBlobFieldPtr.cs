/*
 * Pairs a data pointer with a size and writes both into a native TDBIBlobFieldPtr through
 * ToNative. The class neither allocates nor frees the memory behind Data.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Gng;
namespace ALVEZO.Ellevia.Wrapper.DBI
{
	public class GngDBIBlobFieldPtr : IDisposable
	{
		private long _Size;
		private IntPtr _Data;

		public GngDBIBlobFieldPtr()
		{
			this._Data = IntPtr.Zero;
			this._Size = 0L;
		}

		private void InternalManagedDispose()
		{
		}

		private void DisposeUnmanagedResources()
		{
		}
		public long Size
		{
			get
			{
				return this._Size;
			}
		}
		public IntPtr Data
		{
			get
			{
				return this._Data;
			}
		}
		/// <summary>
		/// Size is narrowed to int, so values above int.MaxValue wrap. The IntPtr.Zero set by the
		/// constructor is written as a null pointer.
		/// </summary>
		internal unsafe TDBIBlobFieldPtr* ToNative(TDBIBlobFieldPtr* nativeBlobField)
		{
			nativeBlobField->Data = this._Data.ToPointer();
			nativeBlobField->Size = (int)this._Size;
			return nativeBlobField;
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
