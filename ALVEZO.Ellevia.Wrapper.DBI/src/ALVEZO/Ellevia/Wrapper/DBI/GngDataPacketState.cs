/*
 * Carries a data packet's fetch state, record and field counts, step width and fetch direction.
 * ToNative copies them into a caller-supplied native TDataPacketState. Disposing releases nothing
 * and only marks the object.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Gng;
namespace ALVEZO.Ellevia.Wrapper.DBI
{
	public partial class GngDataPacketState : IDisposable
	{
		private GngSQLFetchState _FetchState;
		private int _RecordCount;
		private int _FieldCount;
		private int _StepWidth;
		private bool _FetchDirectionBackwards;
		private bool disposed = false;

		/// <summary>
		/// FetchState is written as its int enum value, and the direction flag is written as a
		/// bool. The method returns the pointer it received, so the call can be used inline.
		/// </summary>
		internal unsafe TDataPacketState* ToNative(TDataPacketState* nativePacketState)
		{
			nativePacketState->FetchState = (int)this._FetchState;
			nativePacketState->RecordCount = this._RecordCount;
			nativePacketState->FieldCount = this._FieldCount;
			nativePacketState->StepWidth = this._StepWidth;
			nativePacketState->FetchDirectionBackwards = this._FetchDirectionBackwards;
			return nativePacketState;
		}

		private void InternalManagedDispose()
		{
			disposed = true;
		}

		private void DisposeUnmanagedResources()
		{
		}
		public GngSQLFetchState FetchState
		{
			get
			{
				return this._FetchState;
			}
		}
		public int RecordCount
		{
			get
			{
				return this._RecordCount;
			}
		}
		public int FieldCount
		{
			get
			{
				return this._FieldCount;
			}
		}
		public int StepWidth
		{
			get
			{
				return this._StepWidth;
			}
		}
		public bool FetchDirectionBackwards
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this._FetchDirectionBackwards;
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
