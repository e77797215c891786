/*
 * Snapshot of server, database, system, memory, OS and version values, copied field by field from
 * a native TGngServerInfo when the internal constructor runs. After construction the object keeps
 * no reference to the native pointer, so later native changes are not seen. Every property has a
 * public setter that changes only its own field, and no method writes values back to native form.
 * The two version strings are built once in the constructor from their four parts each.
 */
using System;
using System.Runtime.InteropServices;
using Gng;
namespace ALVEZO.Ellevia.Wrapper.DBI
{
	public class GngServerInfo
	{
		/// <summary>
		/// Both GUIDs are converted from their native form by UUID.FromNativeGuid in the
		/// constructor.
		/// </summary>
		private Guid _ServerGUID;
		private Guid _DatabaseGUID;
		/// <summary>
		/// These three flags are true when the native value is nonzero, so any nonzero value, not
		/// only 1, reads as true.
		/// </summary>
		private bool _ExportProhibited;
		private bool _RestrictedMode;

		private bool _WantAuditActions;

		/// <summary>
		/// These four byte values are copied without conversion or range check.
		/// </summary>
		private byte _SAMOperationMode;

		private byte _ServerOperationMode;

		private byte _DbeRingCount;

		private byte _DbeClassicArchiveLevels;

		/// <summary>
		/// The SystemInfo_ values are copied one to one. The address and mask fields are cast to
		/// ulong, so the managed side has a fixed 64-bit width.
		/// </summary>
		private ushort _SystemInfo_ProcessorArchitecture;

		private uint _SystemInfo_PageSize;

		/// <summary>
		/// The two application addresses are held as plain numbers, not pointers.
		/// </summary>
		private ulong _SystemInfo_MinimumApplicationAddress;

		private ulong _SystemInfo_MaximumApplicationAddress;

		private ulong _SystemInfo_ActiveProcessorMask;

		private uint _SystemInfo_NumberOfProcessors;

		private uint _SystemInfo_ProcessorType;

		private uint _SystemInfo_AllocationGranularity;

		private ushort _SystemInfo_ProcessorLevel;

		private ushort _SystemInfo_ProcessorRevision;

		/// <summary>
		/// MemoryLoad is copied as a uint; the other MemoryStatus_ values are cast to ulong in the
		/// constructor.
		/// </summary>
		private uint _MemoryStatus_MemoryLoad;

		private ulong _MemoryStatus_TotalPhys;

		private ulong _MemoryStatus_AvailPhys;

		private ulong _MemoryStatus_TotalPageFile;

		private ulong _MemoryStatus_AvailPageFile;

		private ulong _MemoryStatus_TotalVirtual;

		private ulong _MemoryStatus_AvailVirtual;

		private ulong _MemoryStatus_AvailExtendedVirtual;

		/// <summary>
		/// The OSVersionInfo_ numeric fields are copied without conversion; only CSDVersion needs a
		/// string copy.
		/// </summary>
		private uint _OSVersionInfo_MajorVersion;

		private uint _OSVersionInfo_MinorVersion;

		private uint _OSVersionInfo_BuildNumber;

		private uint _OSVersionInfo_PlatformId;

		/// <summary>
		/// Holds a managed copy of the characters, so it stays valid after the native structure is
		/// gone.
		/// </summary>
		private string _OSVersionInfo_CSDVersion;

		private ushort _OSVersionInfo_ServicePackMajor;

		private ushort _OSVersionInfo_ServicePackMinor;

		private ushort _OSVersionInfo_SuiteMask;

		private byte _OSVersionInfo_ProductType;

		/// <summary>
		/// FileVersion and ProductVersion each have four 16-bit parts. The constructor joins each
		/// set into a dotted string in the order MS_Hi, MS_Lo, LS_Hi, LS_Lo.
		/// </summary>
		private ushort _FileVersionMS_Hi;

		private ushort _FileVersionMS_Lo;

		private ushort _FileVersionLS_Hi;

		private ushort _FileVersionLS_Lo;

		private ushort _ProductVersionMS_Hi;

		private ushort _ProductVersionMS_Lo;

		private ushort _ProductVersionLS_Hi;

		private ushort _ProductVersionLS_Lo;

		/// <summary>
		/// Both strings are formatted only in the constructor. Setting a part later does not
		/// rebuild them, and setting a string does not update the parts, so the two can disagree
		/// after a write.
		/// </summary>
		private string _ProductVersion;

		private string _FileVersion;
		public Guid ServerGUID
		{
			get
			{
				return this._ServerGUID;
			}
			set
			{
				this._ServerGUID = value;
			}
		}
		public Guid DatabaseGUID
		{
			get
			{
				return this._DatabaseGUID;
			}
			set
			{
				this._DatabaseGUID = value;
			}
		}
		/// <summary>
		/// MarshalAs U1 on these accessors treats the bool as one byte across interop; the stored
		/// value is a normal bool.
		/// </summary>
		public bool ExportProhibited
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this._ExportProhibited;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this._ExportProhibited = value;
			}
		}
		public bool RestrictedMode
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this._RestrictedMode;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this._RestrictedMode = value;
			}
		}
		public bool WantAuditActions
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this._WantAuditActions;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this._WantAuditActions = value;
			}
		}
		public byte SAMOperationMode
		{
			get
			{
				return this._SAMOperationMode;
			}
			set
			{
				this._SAMOperationMode = value;
			}
		}
		public byte ServerOperationMode
		{
			get
			{
				return this._ServerOperationMode;
			}
			set
			{
				this._ServerOperationMode = value;
			}
		}
		public byte DbeRingCount
		{
			get
			{
				return this._DbeRingCount;
			}
			set
			{
				this._DbeRingCount = value;
			}
		}
		public byte DbeClassicArchiveLevels
		{
			get
			{
				return this._DbeClassicArchiveLevels;
			}
			set
			{
				this._DbeClassicArchiveLevels = value;
			}
		}
		/// <summary>
		/// These setters change only the managed snapshot; nothing in this class sends a changed
		/// value anywhere.
		/// </summary>
		public ushort SystemInfo_ProcessorArchitecture
		{
			get
			{
				return this._SystemInfo_ProcessorArchitecture;
			}
			set
			{
				this._SystemInfo_ProcessorArchitecture = value;
			}
		}
		public uint SystemInfo_PageSize
		{
			get
			{
				return this._SystemInfo_PageSize;
			}
			set
			{
				this._SystemInfo_PageSize = value;
			}
		}
		public ulong SystemInfo_MinimumApplicationAddress
		{
			get
			{
				return this._SystemInfo_MinimumApplicationAddress;
			}
			set
			{
				this._SystemInfo_MinimumApplicationAddress = value;
			}
		}
		public ulong SystemInfo_MaximumApplicationAddress
		{
			get
			{
				return this._SystemInfo_MaximumApplicationAddress;
			}
			set
			{
				this._SystemInfo_MaximumApplicationAddress = value;
			}
		}
		public ulong SystemInfo_ActiveProcessorMask
		{
			get
			{
				return this._SystemInfo_ActiveProcessorMask;
			}
			set
			{
				this._SystemInfo_ActiveProcessorMask = value;
			}
		}
		public uint SystemInfo_NumberOfProcessors
		{
			get
			{
				return this._SystemInfo_NumberOfProcessors;
			}
			set
			{
				this._SystemInfo_NumberOfProcessors = value;
			}
		}
		public uint SystemInfo_ProcessorType
		{
			get
			{
				return this._SystemInfo_ProcessorType;
			}
			set
			{
				this._SystemInfo_ProcessorType = value;
			}
		}
		public uint SystemInfo_AllocationGranularity
		{
			get
			{
				return this._SystemInfo_AllocationGranularity;
			}
			set
			{
				this._SystemInfo_AllocationGranularity = value;
			}
		}
		public ushort SystemInfo_ProcessorLevel
		{
			get
			{
				return this._SystemInfo_ProcessorLevel;
			}
			set
			{
				this._SystemInfo_ProcessorLevel = value;
			}
		}
		public ushort SystemInfo_ProcessorRevision
		{
			get
			{
				return this._SystemInfo_ProcessorRevision;
			}
			set
			{
				this._SystemInfo_ProcessorRevision = value;
			}
		}
		public uint MemoryStatus_MemoryLoad
		{
			get
			{
				return this._MemoryStatus_MemoryLoad;
			}
			set
			{
				this._MemoryStatus_MemoryLoad = value;
			}
		}
		public ulong MemoryStatus_TotalPhys
		{
			get
			{
				return this._MemoryStatus_TotalPhys;
			}
			set
			{
				this._MemoryStatus_TotalPhys = value;
			}
		}
		public ulong MemoryStatus_AvailPhys
		{
			get
			{
				return this._MemoryStatus_AvailPhys;
			}
			set
			{
				this._MemoryStatus_AvailPhys = value;
			}
		}
		public ulong MemoryStatus_TotalPageFile
		{
			get
			{
				return this._MemoryStatus_TotalPageFile;
			}
			set
			{
				this._MemoryStatus_TotalPageFile = value;
			}
		}
		public ulong MemoryStatus_AvailPageFile
		{
			get
			{
				return this._MemoryStatus_AvailPageFile;
			}
			set
			{
				this._MemoryStatus_AvailPageFile = value;
			}
		}
		public ulong MemoryStatus_TotalVirtual
		{
			get
			{
				return this._MemoryStatus_TotalVirtual;
			}
			set
			{
				this._MemoryStatus_TotalVirtual = value;
			}
		}
		public ulong MemoryStatus_AvailVirtual
		{
			get
			{
				return this._MemoryStatus_AvailVirtual;
			}
			set
			{
				this._MemoryStatus_AvailVirtual = value;
			}
		}
		public ulong MemoryStatus_AvailExtendedVirtual
		{
			get
			{
				return this._MemoryStatus_AvailExtendedVirtual;
			}
			set
			{
				this._MemoryStatus_AvailExtendedVirtual = value;
			}
		}
		public uint OSVersionInfo_MajorVersion
		{
			get
			{
				return this._OSVersionInfo_MajorVersion;
			}
			set
			{
				this._OSVersionInfo_MajorVersion = value;
			}
		}
		public uint OSVersionInfo_MinorVersion
		{
			get
			{
				return this._OSVersionInfo_MinorVersion;
			}
			set
			{
				this._OSVersionInfo_MinorVersion = value;
			}
		}
		public uint OSVersionInfo_BuildNumber
		{
			get
			{
				return this._OSVersionInfo_BuildNumber;
			}
			set
			{
				this._OSVersionInfo_BuildNumber = value;
			}
		}
		public uint OSVersionInfo_PlatformId
		{
			get
			{
				return this._OSVersionInfo_PlatformId;
			}
			set
			{
				this._OSVersionInfo_PlatformId = value;
			}
		}
		public string OSVersionInfo_CSDVersion
		{
			get
			{
				return this._OSVersionInfo_CSDVersion;
			}
			set
			{
				this._OSVersionInfo_CSDVersion = value;
			}
		}
		public ushort OSVersionInfo_ServicePackMajor
		{
			get
			{
				return this._OSVersionInfo_ServicePackMajor;
			}
			set
			{
				this._OSVersionInfo_ServicePackMajor = value;
			}
		}
		public ushort OSVersionInfo_ServicePackMinor
		{
			get
			{
				return this._OSVersionInfo_ServicePackMinor;
			}
			set
			{
				this._OSVersionInfo_ServicePackMinor = value;
			}
		}
		public ushort OSVersionInfo_SuiteMask
		{
			get
			{
				return this._OSVersionInfo_SuiteMask;
			}
			set
			{
				this._OSVersionInfo_SuiteMask = value;
			}
		}
		public byte OSVersionInfo_ProductType
		{
			get
			{
				return this._OSVersionInfo_ProductType;
			}
			set
			{
				this._OSVersionInfo_ProductType = value;
			}
		}
		public ushort FileVersionMS_Hi
		{
			get
			{
				return this._FileVersionMS_Hi;
			}
			set
			{
				this._FileVersionMS_Hi = value;
			}
		}
		public ushort FileVersionMS_Lo
		{
			get
			{
				return this._FileVersionMS_Lo;
			}
			set
			{
				this._FileVersionMS_Lo = value;
			}
		}
		public ushort FileVersionLS_Hi
		{
			get
			{
				return this._FileVersionLS_Hi;
			}
			set
			{
				this._FileVersionLS_Hi = value;
			}
		}
		public ushort FileVersionLS_Lo
		{
			get
			{
				return this._FileVersionLS_Lo;
			}
			set
			{
				this._FileVersionLS_Lo = value;
			}
		}
		public ushort ProductVersionMS_Hi
		{
			get
			{
				return this._ProductVersionMS_Hi;
			}
			set
			{
				this._ProductVersionMS_Hi = value;
			}
		}
		public ushort ProductVersionMS_Lo
		{
			get
			{
				return this._ProductVersionMS_Lo;
			}
			set
			{
				this._ProductVersionMS_Lo = value;
			}
		}
		public ushort ProductVersionLS_Hi
		{
			get
			{
				return this._ProductVersionLS_Hi;
			}
			set
			{
				this._ProductVersionLS_Hi = value;
			}
		}
		public ushort ProductVersionLS_Lo
		{
			get
			{
				return this._ProductVersionLS_Lo;
			}
			set
			{
				this._ProductVersionLS_Lo = value;
			}
		}
		public string ProductVersion
		{
			get
			{
				return this._ProductVersion;
			}
			set
			{
				this._ProductVersion = value;
			}
		}
		public string FileVersion
		{
			get
			{
				return this._FileVersion;
			}
			set
			{
				this._FileVersion = value;
			}
		}
		/// <summary>
		/// The pointer must be valid: it is dereferenced at once with no null check. The
		/// constructor is internal, so only code inside this assembly builds instances from native
		/// data.
		/// </summary>
		internal unsafe GngServerInfo(TGngServerInfo* initNativeServerInfo)
		{
			// UUID.FromNativeGuid yields a System.Guid, a value type, so the field holds its own
			// copy.
			this._DatabaseGUID = UUID.FromNativeGuid(initNativeServerInfo->DatabaseGUID);
			this._ServerGUID = UUID.FromNativeGuid(initNativeServerInfo->ServerGUID);
			// A nonzero native value becomes true. For example, 2 and 255 both read as true, and
			// only 0 reads as false.
			this._ExportProhibited = (initNativeServerInfo->ExportProhibited != 0);
			this._RestrictedMode = (initNativeServerInfo->RestrictedMode != 0);
			this._WantAuditActions = (initNativeServerInfo->WantAuditActions != 0);
			this._SAMOperationMode = initNativeServerInfo->SAMOperationMode;
			this._ServerOperationMode = initNativeServerInfo->ServerOperationMode;
			this._DbeRingCount = initNativeServerInfo->DbeRingCount;
			this._DbeClassicArchiveLevels = initNativeServerInfo->DbeClassicArchiveLevels;
			this._SystemInfo_ProcessorArchitecture = initNativeServerInfo->SystemInfo_ProcessorArchitecture;
			this._SystemInfo_PageSize = initNativeServerInfo->SystemInfo_PageSize;
			this._SystemInfo_MinimumApplicationAddress = (ulong)initNativeServerInfo->SystemInfo_MinimumApplicationAddress;
			this._SystemInfo_MaximumApplicationAddress = (ulong)initNativeServerInfo->SystemInfo_MaximumApplicationAddress;
			this._SystemInfo_ActiveProcessorMask = (ulong)initNativeServerInfo->SystemInfo_ActiveProcessorMask;
			this._SystemInfo_NumberOfProcessors = initNativeServerInfo->SystemInfo_NumberOfProcessors;
			this._SystemInfo_ProcessorType = initNativeServerInfo->SystemInfo_ProcessorType;
			this._SystemInfo_AllocationGranularity = initNativeServerInfo->SystemInfo_AllocationGranularity;
			this._SystemInfo_ProcessorLevel = initNativeServerInfo->SystemInfo_ProcessorLevel;
			this._SystemInfo_ProcessorRevision = initNativeServerInfo->SystemInfo_ProcessorRevision;
			this._MemoryStatus_MemoryLoad = initNativeServerInfo->MemoryStatus_MemoryLoad;
			// Because Total and Avail share the ulong type, a caller can subtract them directly.
			// For example, 8000 minus 3000 gives 5000. Unchecked ulong subtraction wraps if the
			// second value is larger.
			this._MemoryStatus_TotalPhys = (ulong)initNativeServerInfo->MemoryStatus_TotalPhys;
			this._MemoryStatus_AvailPhys = (ulong)initNativeServerInfo->MemoryStatus_AvailPhys;
			this._MemoryStatus_TotalPageFile = (ulong)initNativeServerInfo->MemoryStatus_TotalPageFile;
			this._MemoryStatus_AvailPageFile = (ulong)initNativeServerInfo->MemoryStatus_AvailPageFile;
			this._MemoryStatus_TotalVirtual = (ulong)initNativeServerInfo->MemoryStatus_TotalVirtual;
			this._MemoryStatus_AvailVirtual = (ulong)initNativeServerInfo->MemoryStatus_AvailVirtual;
			this._MemoryStatus_AvailExtendedVirtual = (ulong)initNativeServerInfo->MemoryStatus_AvailExtendedVirtual;
			this._OSVersionInfo_MajorVersion = initNativeServerInfo->OSVersionInfo_MajorVersion;
			this._OSVersionInfo_MinorVersion = initNativeServerInfo->OSVersionInfo_MinorVersion;
			this._OSVersionInfo_BuildNumber = initNativeServerInfo->OSVersionInfo_BuildNumber;
			this._OSVersionInfo_PlatformId = initNativeServerInfo->OSVersionInfo_PlatformId;
			// new string(char*) copies characters up to the first null character, so the native
			// buffer must be null-terminated.
			this._OSVersionInfo_CSDVersion = new string(initNativeServerInfo->OSVersionInfo_CSDVersion);
			this._OSVersionInfo_ServicePackMajor = initNativeServerInfo->OSVersionInfo_ServicePackMajor;
			this._OSVersionInfo_ServicePackMinor = initNativeServerInfo->OSVersionInfo_ServicePackMinor;
			this._OSVersionInfo_SuiteMask = initNativeServerInfo->OSVersionInfo_SuiteMask;
			this._OSVersionInfo_ProductType = initNativeServerInfo->OSVersionInfo_ProductType;
			// Each part is kept in a local, so the same value feeds both its field and the
			// formatted string below.
			ushort fileVersionMsHi = initNativeServerInfo->FileVersionMS_Hi;
			this._FileVersionMS_Hi = fileVersionMsHi;
			ushort fileVersionMsLo = initNativeServerInfo->FileVersionMS_Lo;
			this._FileVersionMS_Lo = fileVersionMsLo;
			ushort fileVersionLsHi = initNativeServerInfo->FileVersionLS_Hi;
			this._FileVersionLS_Hi = fileVersionLsHi;
			ushort fileVersionLsLo = initNativeServerInfo->FileVersionLS_Lo;
			this._FileVersionLS_Lo = fileVersionLsLo;
			// Format adds no padding, so each part prints as a plain number from 0 to 65535.
			this._FileVersion = string.Format("{0}.{1}.{2}.{3}", fileVersionMsHi, fileVersionMsLo, fileVersionLsHi, fileVersionLsLo);
			ushort productVersionMsHi = initNativeServerInfo->ProductVersionMS_Hi;
			this._ProductVersionMS_Hi = productVersionMsHi;
			ushort productVersionMsLo = initNativeServerInfo->ProductVersionMS_Lo;
			this._ProductVersionMS_Lo = productVersionMsLo;
			ushort productVersionLsHi = initNativeServerInfo->ProductVersionLS_Hi;
			this._ProductVersionLS_Hi = productVersionLsHi;
			ushort productVersionLsLo = initNativeServerInfo->ProductVersionLS_Lo;
			this._ProductVersionLS_Lo = productVersionLsLo;
			// Uses the same formatting as FileVersion, with the ProductVersion parts in the same
			// order.
			this._ProductVersion = string.Format("{0}.{1}.{2}.{3}", productVersionMsHi, productVersionMsLo, productVersionLsHi, productVersionLsLo);
		}
	}
}
