/*
 * Describes one server storage volume: drive type and sizes, database file size and serial GUID,
 * volume numbers and flags, and names. The parameterless constructor sets zeros, false, Guid.Empty
 * and empty strings. The internal constructor copies each value from a native TGngServerVolumeInfo
 * and turns its character buffers into managed strings; that record holds no volume label, so
 * VolumeLabel stays empty there too. The object is read-only afterwards.
 */
using System;
using System.Runtime.InteropServices;
using Gng;
namespace ALVEZO.Ellevia.Wrapper.DBI
{
	public class GngServerVolumeInfo
	{
		private uint _DriveType;

		/// <summary>
		/// These sizes are signed longs, copied as is.
		/// </summary>
		private long _DriveSize;

		private long _DriveFree;

		private long _DatabaseFileSize;

		private Guid _DatabaseSerialNo;

		private bool _IsSystemVolume;

		private uint _VolumeSerialNumber;

		private uint _MaximumComponentLength;

		private uint _FileSystemFlags;

		private string _FileSystemName;

		private string _VolumeName;

		private string _VolumeLabel;

		private string _VolumeMountPoints;

		/// <summary>
		/// Strings start as string.Empty rather than null, so callers can use them without a null
		/// check.
		/// </summary>
		public GngServerVolumeInfo()
		{
			this._DriveType = 0u;
			this._DriveSize = 0L;
			this._DriveFree = 0L;
			this._DatabaseFileSize = 0L;
			this._DatabaseSerialNo = Guid.Empty;
			this._IsSystemVolume = false;
			this._VolumeSerialNumber = 0u;
			this._MaximumComponentLength = 0u;
			this._FileSystemFlags = 0u;
			this._FileSystemName = string.Empty;
			this._VolumeName = string.Empty;
			this._VolumeLabel = string.Empty;
			this._VolumeMountPoints = string.Empty;
		}

		/// <summary>
		/// The pointer is dereferenced with no null check. The uint casts keep the native low 32
		/// bits, so a native -1 reads as 4294967295.
		/// </summary>
		internal unsafe GngServerVolumeInfo(TGngServerVolumeInfo* initNativeVolumeInfo)
		{
			this._DriveType = (uint)initNativeVolumeInfo->DriveType;
			this._DriveSize = initNativeVolumeInfo->DriveSize;
			this._DriveFree = initNativeVolumeInfo->DriveFree;
			this._DatabaseFileSize = initNativeVolumeInfo->DatabaseFileSize;
			this._DatabaseSerialNo = UUID.FromNativeGuid(initNativeVolumeInfo->DatabaseSerialNo);
			// Any nonzero native value gives true.
			this._IsSystemVolume = (initNativeVolumeInfo->IsSystemVolume != 0);
			this._VolumeSerialNumber = (uint)initNativeVolumeInfo->VolumeSerialNumber;
			this._MaximumComponentLength = (uint)initNativeVolumeInfo->MaximumComponentLength;
			this._FileSystemFlags = (uint)initNativeVolumeInfo->FileSystemFlags;
			// new string(char*) copies up to the first null character, so each native buffer must
			// be null-terminated.
			this._FileSystemName = new string(initNativeVolumeInfo->FileSystemName);
			this._VolumeName = new string(initNativeVolumeInfo->VolumeName);
			this._VolumeMountPoints = new string(initNativeVolumeInfo->VolumeMountPoints);
			this._VolumeLabel = string.Empty;
		}
		public uint DriveType
		{
			get
			{
				return this._DriveType;
			}
		}
		public long DriveSize
		{
			get
			{
				return this._DriveSize;
			}
		}
		public long DriveFree
		{
			get
			{
				return this._DriveFree;
			}
		}
		public long DatabaseFileSize
		{
			get
			{
				return this._DatabaseFileSize;
			}
		}
		public Guid DatabaseSerialNo
		{
			get
			{
				return this._DatabaseSerialNo;
			}
		}
		public bool IsSystemVolume
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this._IsSystemVolume;
			}
		}
		public uint VolumeSerialNumber
		{
			get
			{
				return this._VolumeSerialNumber;
			}
		}
		public uint MaximumComponentLength
		{
			get
			{
				return this._MaximumComponentLength;
			}
		}
		public uint FileSystemFlags
		{
			get
			{
				return this._FileSystemFlags;
			}
		}
		public string FileSystemName
		{
			get
			{
				return this._FileSystemName;
			}
		}
		public string VolumeName
		{
			get
			{
				return this._VolumeName;
			}
		}
		public string VolumeLabel
		{
			get
			{
				return this._VolumeLabel;
			}
		}
		public string VolumeMountPoints
		{
			get
			{
				return this._VolumeMountPoints;
			}
		}
	}
}
