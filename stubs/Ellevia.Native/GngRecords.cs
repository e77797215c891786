/*
 * Stands in for the record declarations of the video-management vendor's native client library
 * (namespace Gng of its headers), laid out as the managed wrapper reads them (x86 offsets).
 */
using System.Runtime.InteropServices;

namespace Gng
{
    [StructLayout(LayoutKind.Explicit, Size = 16)]
    public struct TMediaHdr
    {
        [FieldOffset(0)] public int Checksum;
        [FieldOffset(4)] public int Flags;
        [FieldOffset(8)] public byte MediaClass;
        [FieldOffset(9)] public byte SubClass;
        [FieldOffset(10)] public ushort DataOfs;
        [FieldOffset(12)] public int DataSize;
    }

    [StructLayout(LayoutKind.Explicit, Size = 40)]
    public struct TVideoHdr
    {
        [FieldOffset(0)] public long TimeStamp;
        [FieldOffset(8)] public int Flags;
        [FieldOffset(12)] public int InternalUserParam;
        [FieldOffset(16)] public ushort HSize;
        [FieldOffset(18)] public ushort VSize;
        [FieldOffset(20)] public int Contrast;
        [FieldOffset(24)] public int SecondFieldOfs;
        [FieldOffset(28)] public int ActivityDataOfs;
        [FieldOffset(32)] public byte FrameClass;
        [FieldOffset(33)] public byte DifferentialType;
        [FieldOffset(34)] public byte ColorCoding;
        [FieldOffset(35)] public byte QualityLevel;
        [FieldOffset(36)] public byte FrameRate_m;
        [FieldOffset(37)] public byte FrameRate_n;
        [FieldOffset(38)] public ushort QualityScaleFactor;
    }

    [StructLayout(LayoutKind.Explicit, Size = 56)]
    public struct TVideoHdrMpeg
    {
        [FieldOffset(0)] public TVideoHdr VideoHdr;
        [FieldOffset(40)] public int compressorType;
        [FieldOffset(44)] public int reserved2;
        [FieldOffset(48)] public int timeOfsToPrevRefPic;
        [FieldOffset(52)] public int timeOfsToNextRefPic;
    }

    [StructLayout(LayoutKind.Explicit, Size = 4)]
    public struct TAudioLevel
    {
        [FieldOffset(0)] public ushort Left;
        [FieldOffset(2)] public ushort Right;
    }

    [StructLayout(LayoutKind.Explicit, Size = 4)]
    public struct TCombinedAudioLevel
    {
        [FieldOffset(0)] public int LevelCombined;
        [FieldOffset(0)] public TAudioLevel Level;
    }

    [StructLayout(LayoutKind.Explicit, Size = 32)]
    public struct TAudioHdr
    {
        [FieldOffset(0)] public long TimeStamp;
        [FieldOffset(8)] public int Flags;
        [FieldOffset(12)] public int InternalUserParam;
        [FieldOffset(16)] public byte nChannels;
        [FieldOffset(17)] public byte nBitsPerSample;
        [FieldOffset(18)] public ushort nBlockAlign;
        [FieldOffset(20)] public int nSamplesPerSec;
        [FieldOffset(24)] public int nSampleCount;
        [FieldOffset(28)] public TCombinedAudioLevel AudioLevel;
    }

    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct TGngMediaSubHdr
    {
        public void* SubHdr;
    }

    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct TGngMediaDesc
    {
        public void* Data;
        public int DataSize;
        public TMediaHdr* MediaHdr;
        public TGngMediaSubHdr SubHdr;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct TBlockedDatabaseSettings
    {
        public int StructSize;
        public int Mode;
        public int OlderThanInMinutes;
        public int TimeBefore;
        public int DaysBefore;
    }

    public struct InputState
    {
        public byte State;
    }

    public struct OutputState
    {
        public byte State;
    }

    public struct VideoState
    {
        public byte Sync;
        public byte Contrast;
        public byte Norm;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct TVCARectFloat
    {
        public double Left;
        public double Top;
        public double Right;
        public double Bottom;
    }

    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct TDBIBlobFieldPtr
    {
        public void* Data;
        public int Size;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct TDataPacketState
    {
        public int FetchState;
        public int RecordCount;
        public int FieldCount;
        public int StepWidth;
        public bool FetchDirectionBackwards;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct TDbeFileOperationResult
    {
        public int Result;
        public int DatabaseState;
        public long DatabaseSize;
        public long LicencedDbSize;
        public long MaxRecommendedDatabaseSize;
        public _GUID ActiveDatabase;
    }

    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct TGngServerVolumeInfo
    {
        public int RecordSize;
        public int DriveType;
        public long DriveSize;
        public long DriveFree;
        public long DatabaseFileSize;
        public _GUID DatabaseSerialNo;
        public byte IsSystemVolume;
        public int VolumeSerialNumber;
        public int MaximumComponentLength;
        public int FileSystemFlags;
        public fixed char FileSystemName[261];
        public fixed char VolumeName[261];
        public fixed char VolumeMountPoints[1024];
    }

    [StructLayout(LayoutKind.Sequential, Size = 512)]
    public unsafe struct TGngServerInfo
    {
        public int RecordSize;
        public _GUID ServerGUID;
        public _GUID DatabaseGUID;
        public byte ExportProhibited;
        public byte RestrictedMode;
        public byte WantAuditActions;
        public byte SAMOperationMode;
        public byte ServerOperationMode;
        public byte DbeRingCount;
        public byte DbeClassicArchiveLevels;
        public ushort SystemInfo_ProcessorArchitecture;
        public uint SystemInfo_PageSize;
        public uint SystemInfo_MinimumApplicationAddress;
        public uint SystemInfo_MaximumApplicationAddress;
        public uint SystemInfo_ActiveProcessorMask;
        public uint SystemInfo_NumberOfProcessors;
        public uint SystemInfo_ProcessorType;
        public uint SystemInfo_AllocationGranularity;
        public ushort SystemInfo_ProcessorLevel;
        public ushort SystemInfo_ProcessorRevision;
        public uint MemoryStatus_MemoryLoad;
        public long MemoryStatus_TotalPhys;
        public long MemoryStatus_AvailPhys;
        public long MemoryStatus_TotalPageFile;
        public long MemoryStatus_AvailPageFile;
        public long MemoryStatus_TotalVirtual;
        public long MemoryStatus_AvailVirtual;
        public long MemoryStatus_AvailExtendedVirtual;
        public uint OSVersionInfo_MajorVersion;
        public uint OSVersionInfo_MinorVersion;
        public uint OSVersionInfo_BuildNumber;
        public uint OSVersionInfo_PlatformId;
        public fixed char OSVersionInfo_CSDVersion[128];
        public ushort OSVersionInfo_ServicePackMajor;
        public ushort OSVersionInfo_ServicePackMinor;
        public ushort OSVersionInfo_SuiteMask;
        public byte OSVersionInfo_ProductType;
        public ushort FileVersionMS_Hi;
        public ushort FileVersionMS_Lo;
        public ushort FileVersionLS_Hi;
        public ushort FileVersionLS_Lo;
        public ushort ProductVersionMS_Hi;
        public ushort ProductVersionMS_Lo;
        public ushort ProductVersionLS_Hi;
        public ushort ProductVersionLS_Lo;
    }

    /// <summary>
    /// A 32-bit count that the wrapper's two sources write as int and as uint.
    /// </summary>
    public struct TCount
    {
        public uint Value;

        public static implicit operator TCount(uint value) => new TCount { Value = value };

        public static implicit operator TCount(int value) => new TCount { Value = (uint)value };

        public static implicit operator uint(TCount count) => count.Value;
    }

    [StructLayout(LayoutKind.Explicit, Size = 32)]
    public struct TGngFetchExtension
    {
        [FieldOffset(0)] public int Size;
        [FieldOffset(0)] public int RecordSize;
        [FieldOffset(4)] public TCount MaxRecordCount;
        [FieldOffset(8)] public TCount MaxTransferSize;
        [FieldOffset(12)] public uint MaxTransferTimeout;
        [FieldOffset(16)] public uint MinRecordCount;
        [FieldOffset(20)] public uint MinTransferSize;
        [FieldOffset(24)] public uint MinTransferTimeout;
        [FieldOffset(28)] public uint StepWidth;
        [FieldOffset(28)] public byte ReturnFullMetaData;
    }

    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct TGngPlcNotification
    {
        public int NotificationType;
        public int ActionSize;
        public byte* ActionData;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public unsafe partial struct TGngDeviceBrowserInfoW
    {
        public fixed char ModuleGUID[40];
        public fixed char ModuleName[64];
        public fixed char IPAddress[64];
        public fixed char NetworkName[64];
        public fixed char Version[32];
        public fixed char PlatformID[32];
        public uint ModuleState;
        public uint ModuleSpecificState;
    }
}
