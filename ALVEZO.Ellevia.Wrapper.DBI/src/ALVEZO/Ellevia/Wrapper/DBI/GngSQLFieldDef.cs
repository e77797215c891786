/*
 * Read-only description of one SQL result field: data type, string size, a reserved value, index,
 * table name and field name. The public constructor leaves every field at its C# default, which is
 * null for the names, zero for the numbers and the zero value of GngSQLDataType.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
namespace ALVEZO.Ellevia.Wrapper.DBI
{
	public class GngSQLFieldDef : IDisposable
	{
		private GngSQLDataType _FieldType;
		private long _StrSize;
		private long _Reserved;
		private long _FieldIndex;
		private string _TableName;
		private string _FieldName;
		private bool disposed = false;

		public GngSQLFieldDef()
		{
		}

		/// <summary>
		/// Dispose only sets the flag. There is no native memory to release, and Dispose(false)
		/// does nothing.
		/// </summary>
		private void InternalManagedDispose()
		{
			disposed = true;
		}

		private void DisposeUnmanagedResources()
		{
		}
		public GngSQLDataType FieldType
		{
			get
			{
				return this._FieldType;
			}
		}
		public long StrSize
		{
			get
			{
				return this._StrSize;
			}
		}
		public long Reserved
		{
			get
			{
				return this._Reserved;
			}
		}
		public long FieldIndex
		{
			get
			{
				return this._FieldIndex;
			}
		}
		public string TableName
		{
			get
			{
				return this._TableName;
			}
		}
		public string FieldName
		{
			get
			{
				return this._FieldName;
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
