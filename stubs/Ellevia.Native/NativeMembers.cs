/*
 * Stands in for the fields of the native records (of the video-management vendor's client
 * library and its C++ runtime) that the wrapper's Module1 reads by name, at the offsets it
 * reads them by address (x86).
 */
using System.Runtime.InteropServices;

public unsafe struct gcroot_GngServerConnectProgressDelegate_
{
    public void* Handle;
}

public unsafe struct gcroot_PLCCallbackDelegate_
{
    public void* Handle;
}

public unsafe struct gcroot_GngDeviceBrowserCallbackDelegate_
{
    public void* Handle;
}

namespace std
{
    [StructLayout(LayoutKind.Explicit, Size = 24)]
    public unsafe partial struct eg
    {
        [FieldOffset(0)] public _Bxty _Bx;
        [FieldOffset(0)] public uint aText0;
        [FieldOffset(16)] public uint _Mysize;
        [FieldOffset(16)] public uint ecUsed;
        [FieldOffset(20)] public uint _Myres;
        [FieldOffset(20)] public uint ecRes;

        [StructLayout(LayoutKind.Explicit, Size = 16)]
        public unsafe struct _Bxty
        {
            [FieldOffset(0)] public fixed sbyte _Buf[16];
            [FieldOffset(0)] public sbyte* _Ptr;
        }
    }

    [StructLayout(LayoutKind.Explicit, Size = 24)]
    public unsafe partial struct er
    {
        [FieldOffset(0)] public _Bxty _Bx;
        [FieldOffset(0)] public uint aText0;
        [FieldOffset(16)] public uint _Mysize;
        [FieldOffset(16)] public uint ecUsed;
        [FieldOffset(20)] public uint _Myres;
        [FieldOffset(20)] public uint ecRes;

        [StructLayout(LayoutKind.Explicit, Size = 16)]
        public unsafe struct _Bxty
        {
            [FieldOffset(0)] public fixed ushort _Buf[8];
            [FieldOffset(0)] public char* _Ptr;
        }
    }

    public unsafe partial struct ha
    {
        public _Bxty _Bx;
        public uint _Mysize;
        public uint _Myres;

        public unsafe partial struct _Bxty
        {
            public char* _Ptr;
        }
    }

    public unsafe partial struct hb
    {
        public _Bxty _Bx;
        public uint _Mysize;
        public uint _Myres;

        public unsafe partial struct _Bxty
        {
            public sbyte* _Ptr;
        }
    }

    public unsafe partial struct os
    {
        public byte* _First;
        public byte* _Last;
        public byte* _End;
    }

    public unsafe partial struct qt
    {
        public uint _First;
        public uint _Next;
        public uint _Last;
    }

    public unsafe partial struct _Container_base12
    {
        public void* _Myproxy;
    }

    public unsafe partial struct _Iterator_base12
    {
        public void* _Myproxy;
        public void* _Mynextiter;
    }
}

namespace GLib
{
    public unsafe partial struct GLibException
    {
        public std.eg Mystr;
        public std.er mString;
        public std.eg mFunctionName;
        public int mErrorCode;
        public int mRetryFlags;
    }

    [StructLayout(LayoutKind.Explicit, Size = 8)]
    public unsafe partial struct TGLibDateTime
    {
        [FieldOffset(0)] public long Ticks;
        [FieldOffset(6)] public short ATZBias;
    }

    public unsafe partial struct TGLibTimeSpan
    {
        public long Ticks;
    }

    public unsafe partial struct TGLibTimer
    {
        public long Ticks;
    }

    public unsafe partial struct eu
    {
        public BufferPool* mPool;
    }

    public unsafe partial struct ev
    {
        public Buffer* mBuffer;
    }
}

namespace Gdiplus
{
    public unsafe partial struct StringFormat
    {
        public void* format;
        public Status status;
    }

    public unsafe partial struct GraphicsPath
    {
        public GpPath* nativePath;
        public Status lastResult;
    }
}

namespace Gng
{
    [StructLayout(LayoutKind.Sequential, Size = 32)]
    public unsafe partial struct TConnectResultEx
    {
        public int RecordSize;
        public int ResultFlags;
        public int ReturnCode;
        public int StatusCode;
        public long ResultNo;
        public long Default;
    }

    [StructLayout(LayoutKind.Sequential, Size = 24)]
    public unsafe partial struct TGngPlcEventCommandResult
    {
        public int RecordSize;
        public int Flags;
        public long aPlcDBHeaderVersion;
        public long aPlcDBTransactionID;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public unsafe partial struct TLiveStreamNotification
    {
        public int RecordSize;
        public int NotificationType;
    }

    public unsafe partial struct TLiveStreamData
    {
        public TLiveStreamNotification mNotification;
    }

    public unsafe partial struct TMetaDataMOSXMLValueFilter
    {
        public char* Name;
        public char* Value;
        [MarshalAs(UnmanagedType.U1)] public bool PartialCompare;
        public byte Field9;
        public byte Field10;
        public short Field12;
        public int Reserved;
    }
}

namespace Ellevia
{
    public unsafe partial struct TMetaDataMOSXMLValueFilter
    {
        public char* Name;
        public char* Value;
        [MarshalAs(UnmanagedType.U1)] public bool PartialCompare;
        public byte Field9;
        public byte Field10;
        public short Field12;
        public int Reserved;
    }
}

namespace GngPLC
{
    [StructLayout(LayoutKind.Sequential, Size = 152)]
    public unsafe partial struct TPlcActionEventDataRecord
    {
        public int RecordSize;
    }

    public unsafe partial struct TPlcRect
    {
        public short Top;
        public short Left;
        public short Bottom;
        public short Right;
    }

    public unsafe partial struct TPlcVideoResultData
    {
        public uint errDescription;
    }

    public unsafe partial struct aab
    {
        public void* apText;
        public uint nLen;
    }

    public unsafe partial struct aac
    {
        public void* apText;
        public uint nLen;
    }
}

namespace ElleviaPLC
{
    public unsafe partial struct aab
    {
        public void* apText;
        public uint nLen;
    }

    public unsafe partial struct aac
    {
        public void* apText;
        public uint nLen;
    }

    public unsafe partial struct aad
    {
        public void* apBits;
        public uint nLen;
    }
}

/// <summary>
/// The message pointer the action factories return, taken as whichever message type the caller
/// stores it in.
/// </summary>
internal unsafe struct ElleviaMessageResult
{
    public void* Message;

    public static implicit operator ElleviaPLC.TElleviaMessage*(ElleviaMessageResult r) => (ElleviaPLC.TElleviaMessage*)r.Message;

    public static implicit operator ElleviaPLC.TElleviaAction*(ElleviaMessageResult r) => (ElleviaPLC.TElleviaAction*)r.Message;

    public static implicit operator ElleviaPLC.TElleviaMatchAction*(ElleviaMessageResult r) => (ElleviaPLC.TElleviaMatchAction*)r.Message;
}

internal unsafe struct ElleviaActionResult
{
    public void* Message;

    public static implicit operator ElleviaPLC.CElleviaMessage*(ElleviaActionResult r) => (ElleviaPLC.CElleviaMessage*)r.Message;

    public static implicit operator ElleviaPLC.CElleviaAction*(ElleviaActionResult r) => (ElleviaPLC.CElleviaAction*)r.Message;

    public static implicit operator ElleviaPLC.CElleviaMatchAction*(ElleviaActionResult r) => (ElleviaPLC.CElleviaMatchAction*)r.Message;
}
