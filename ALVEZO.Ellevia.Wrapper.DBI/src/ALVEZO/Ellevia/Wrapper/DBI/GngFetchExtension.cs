/*
 * Holds fetch limits as managed long values and copies them into a caller-supplied native
 * TGngFetchExtension through ToNative. The object owns no native memory, so disposing only sets
 * the disposed flag. The caller keeps ownership of the struct passed to ToNative.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Gng;
namespace ALVEZO.Ellevia.Wrapper.DBI
{
	public class GngFetchExtension : IDisposable
	{
		/// <summary>
		/// Size has no setter, so ToNative always writes this initial 32.
		/// </summary>
		private long _Size = 32L;
		private long _MaxRecordCount = 0L;
		private long _MaxTransferSize = 0L;
		private long _MaxTransferTimeout = 0L;
		private long _MinRecordCount = 0L;
		private long _MinTransferSize = 0L;
		private long _MinTransferTimeout = 0L;
		/// <summary>
		/// All limits start at 0 except StepWidth, which starts at 1.
		/// </summary>
		private long _StepWidth = 1L;
		private bool disposed = false;

		/// <summary>
		/// Each long is narrowed with a cast that is unchecked by default. A value above
		/// uint.MaxValue keeps only its low 32 bits, and -1 becomes 4294967295, so out-of-range
		/// settings reach the native struct changed. The method returns the pointer it was given,
		/// so the call can be used inline.
		/// </summary>
		internal unsafe TGngFetchExtension* ToNative(TGngFetchExtension* nativeFetchExtension)
		{
			nativeFetchExtension->Size = (int)this._Size;
			nativeFetchExtension->MaxRecordCount = (uint)this._MaxRecordCount;
			nativeFetchExtension->MaxTransferSize = (uint)this._MaxTransferSize;
			nativeFetchExtension->MaxTransferTimeout = (uint)this._MaxTransferTimeout;
			nativeFetchExtension->MinRecordCount = (uint)this._MinRecordCount;
			nativeFetchExtension->MinTransferSize = (uint)this._MinTransferSize;
			nativeFetchExtension->MinTransferTimeout = (uint)this._MinTransferTimeout;
			nativeFetchExtension->StepWidth = (uint)this._StepWidth;
			return nativeFetchExtension;
		}

		public GngFetchExtension()
		{
		}

		private void InternalManagedDispose()
		{
			disposed = true;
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
		public long MaxRecordCount
		{
			get
			{
				return this._MaxRecordCount;
			}
			set
			{
				this._MaxRecordCount = value;
			}
		}
		public long MaxTransferSize
		{
			get
			{
				return this._MaxTransferSize;
			}
			set
			{
				this._MaxTransferSize = value;
			}
		}
		public long MaxTransferTimeout
		{
			get
			{
				return this._MaxTransferTimeout;
			}
			set
			{
				this._MaxTransferTimeout = value;
			}
		}
		public long MinRecordCount
		{
			get
			{
				return this._MinRecordCount;
			}
			set
			{
				this._MinRecordCount = value;
			}
		}
		public long MinTransferSize
		{
			get
			{
				return this._MinTransferSize;
			}
			set
			{
				this._MinTransferSize = value;
			}
		}
		public long MinTransferTimeout
		{
			get
			{
				return this._MinTransferTimeout;
			}
			set
			{
				this._MinTransferTimeout = value;
			}
		}
		public long StepWidth
		{
			get
			{
				return this._StepWidth;
			}
			set
			{
				this._StepWidth = value;
			}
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
