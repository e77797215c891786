/*
 * Result of a database file operation: a result code, the database state, three sizes and the
 * active database GUID. The internal constructor copies these from a native
 * TDbeFileOperationResult and casts the two numbers to their enums. The public constructor gives
 * defaults of dforUnknownCommand, DbeStateDummy, zero sizes and Guid.Empty, and the object is
 * read-only afterwards.
 */
using System;
using System.Runtime.InteropServices;
using Gng;
namespace ALVEZO.Ellevia.Wrapper.DBI
{
	public class GngDbeFileOperationResult
	{
		private GngDbeFileOperationResultCode _Result;

		private GngDbeDatabaseState _DatabaseState;

		private long _DatabaseSize;

		private long _LicencedDbSize;

		private long _MaxRecommendedDatabaseSize;

		private Guid _ActiveDatabase;

		/// <summary>
		/// The enum casts do not check the value, so a native number with no matching member is
		/// kept as an unnamed enum value and raises no error. The pointer is dereferenced with no
		/// null check.
		/// </summary>
		internal unsafe GngDbeFileOperationResult(TDbeFileOperationResult* NativeFileOperationResult)
		{
			this._Result = (GngDbeFileOperationResultCode)NativeFileOperationResult->Result;
			this._DatabaseState = (GngDbeDatabaseState)NativeFileOperationResult->DatabaseState;
			this._DatabaseSize = NativeFileOperationResult->DatabaseSize;
			this._LicencedDbSize = NativeFileOperationResult->LicencedDbSize;
			this._MaxRecommendedDatabaseSize = NativeFileOperationResult->MaxRecommendedDatabaseSize;
			this._ActiveDatabase = UUID.FromNativeGuid(NativeFileOperationResult->ActiveDatabase);
		}

		public GngDbeFileOperationResult()
		{
			this._Result = GngDbeFileOperationResultCode.dforUnknownCommand;
			this._DatabaseState = GngDbeDatabaseState.DbeStateDummy;
			this._DatabaseSize = 0L;
			this._LicencedDbSize = 0L;
			this._MaxRecommendedDatabaseSize = 0L;
			this._ActiveDatabase = Guid.Empty;
		}
		public GngDbeFileOperationResultCode Result
		{
			get
			{
				return this._Result;
			}
		}
		public GngDbeDatabaseState DatabaseState
		{
			get
			{
				return this._DatabaseState;
			}
		}
		public long DatabaseSize
		{
			get
			{
				return this._DatabaseSize;
			}
		}
		public long LicencedDbSize
		{
			get
			{
				return this._LicencedDbSize;
			}
		}
		public long MaxRecommendedDatabaseSize
		{
			get
			{
				return this._MaxRecommendedDatabaseSize;
			}
		}
		public Guid ActiveDatabase
		{
			get
			{
				return this._ActiveDatabase;
			}
		}
	}
}
