/*
 * Gives the client wrappers their native-side helpers. Strings keep short text inline and longer
 * text on the heap, chosen by the capacity field _Myres. Allocations of 4096 bytes or more take a
 * 32-byte-aligned block. GLib date values convert between milliseconds and FILETIME units with a
 * time-zone bias in minutes. Record initialisers set RecordSize and clear fields before native
 * calls. The server wrappers at the end each pre-fill their output record where needed, call one
 * GngServer_ or GngDBI_ export and call eby whenever that export returns false. Many members are
 * identity casts or empty bodies that keep no state, while the InitializeState methods copy one
 * static field into another.
 */
using System;
using System.Runtime.InteropServices;

internal unsafe partial class Module1
{
    /// <summary>
    /// This overload allocates nothing and returns _Where unchanged, so a caller can build an
    /// object inside storage it already owns.
    /// </summary>
    internal static
        void*
        @new(
            uint _Size,
            void* _Where
        )
    { return _Where; }

    internal static
        void
        ExceptionPtrDestroy(
            std.exception_ptr* e
        )
    { __ExceptionPtrDestroy(e); }

    /// <summary>
    /// ExceptionPtrAssign copies _Rhs into e through __ExceptionPtrCopy and returns e, so
    /// assignments can be chained.
    /// </summary>
    internal static
        std.exception_ptr*
        ExceptionPtrAssign(
            std.exception_ptr* e,
            std.exception_ptr* _Rhs
        )
    {
        __ExceptionPtrCopy(e, _Rhs);
        return e;
    }

    internal static
        int
        IntMaxValue()
    { return int.MaxValue; }

    /// <summary>
    /// Scans to the first zero byte and returns the number of bytes before it, so an empty string
    /// gives 0. _First must point to a zero-terminated buffer or the scan runs past its end.
    /// </summary>
    internal static
        uint
        CharLength(
            sbyte* _First
        )
    {
        sbyte* _Next = _First;
        for (; *_Next != 0; ++_Next)
        {
        }
        return (uint)(_Next - _First);
    }

    /// <summary>
    /// Uses memmove, so overlapping source and destination ranges still copy correctly. _Count is a
    /// byte count here because each element is one byte.
    /// </summary>
    internal static
        sbyte*
        CharMove(
            sbyte* _First1,
            sbyte* _First2,
            uint _Count
        )
    { return (sbyte*)memmove(_First1, _First2, _Count); }

    internal static
        void
        CharAssign(
            sbyte* _Left,
            sbyte* _Right
        )
    { *_Left = *_Right; }

    internal static
        void
        ContainerBase0OrphanAll(
            std._Container_base0* e
        )
    { }

    /// <summary>
    /// Clears _Myproxy instead of taking _Right's value, so the assigned container never shares the
    /// other container's proxy.
    /// </summary>
    internal static
        std._Container_base12*
        ContainerBase12Assign(
            std._Container_base12* e,
            std._Container_base12* _Right
        )
    {
        e->_Myproxy = null;
        return e;
    }

    internal static
        void
        IteratorBase12Adopt(
            std._Iterator_base12* e,
            std._Container_base12* _Parent
        )
    {
        // The proxy is taken from _Parent only when _Parent is not null. With null, the iterator
        // keeps whatever proxy it already had.
        if (_Parent != null)
        { e->_Myproxy = _Parent->_Myproxy; }
    }

    internal static
        uint
        CharSizeOf(
            uint _Count
        )
    { return _Count; }

    internal static
        void*
        AllocateRaw(
            uint _Bytes
        )
    {
        return @new(_Bytes);
    }

    internal static
        uint
        PassLength(
            uint _Len
        )
    { return _Len; }

    internal static
        std.ep*
        EpAssign(
            std.ep* e,
            std.ep* _Right
        )
    { return e; }

    /// <summary>
    /// Copies only the first four bytes of Other into e.
    /// </summary>
    internal static
        GLib.ThreadEvent*
        ThreadEventAssign(
            GLib.ThreadEvent* e,
            GLib.ThreadEvent* Other
        )
    {
        *(int*)e = *(int*)Other;
        return e;
    }

    /// <summary>
    /// Returns the characters held in Mystr, either inline at the start of the object or on the
    /// heap, depending on its capacity.
    /// </summary>
    internal static
        sbyte*
        GLibExceptionText(
            GLib.GLibException* e
        )
    {
        sbyte* result = (sbyte*)&e->Mystr;
        // A capacity of 16 or more means the text lives at _Bx._Ptr. Below that, for example the
        // capacity of 15 set by InitNarrowString, it sits inline, so the object's own address is
        // returned.
        if (e->Mystr._Myres >= 16)
        { result = e->Mystr._Bx._Ptr; }
        return result;
    }

    internal static
        void
        CheckFunctionResult(
            int result,
            sbyte* functionName
        )
    {
        // Zero is the only failing value. Any nonzero result returns without calling emt.
        if (result == 0)
        { emt(functionName); }
    }

    internal static
        void
        DestroyStreamException(
            GLib.IGlibStream.IGLibStreamException* e
        )
    { ana((GLib.GLibException*)e); }

    internal static
        void
        DestroyStringConversionException(
            GLib.StringConversionException* e
        )
    { ana((GLib.GLibException*)e); }

    /// <summary>
    /// Only Ticks is copied, so Ticks is the whole state this assignment moves.
    /// </summary>
    internal static
        GLib.TGLibTimeSpan*
        TimeSpanAssign(
            GLib.TGLibTimeSpan* e,
            GLib.TGLibTimeSpan* TimeSpan
        )
    {
        e->Ticks = TimeSpan->Ticks;
        return e;
    }

    internal static
        void
        InitializeStateA()
    { adh = adm; }

    internal static
        void
        InitializeStateB()
    { ado = adp; }

    internal static
        void
        DestroyDateTimeException(
            GLib.EGLibDateTime* e
        )
    { ana((GLib.GLibException*)e); }

    internal static
        GLib.TGLibTimer*
        TimerAssign(
            GLib.TGLibTimer* e,
            GLib.TGLibTimer* Other
        )
    {
        e->Ticks = Other->Ticks;
        return e;
    }

    /// <summary>
    /// One 8-byte write copies both 4-byte fields of the size together. PointAssign, PointFAssign
    /// and SizeAssign use the same pattern.
    /// </summary>
    internal static
        Gdiplus.SizeF*
        SizeFAssign(
            Gdiplus.SizeF* e,
            Gdiplus.SizeF* size
        )
    {
        *(long*)e = *(long*)size;
        return e;
    }

    internal static
        Gdiplus.Size*
        SizeAssign(
            Gdiplus.Size* e,
            Gdiplus.Size* size
        )
    {
        *(long*)e = *(long*)size;
        return e;
    }

    internal static
        Gdiplus.PointF*
        PointFAssign(
            Gdiplus.PointF* e,
            Gdiplus.PointF* point
        )
    {
        *(long*)e = *(long*)point;
        return e;
    }

    internal static
        Gdiplus.Point*
        PointAssign(
            Gdiplus.Point* e,
            Gdiplus.Point* point
        )
    {
        *(long*)e = *(long*)point;
        return e;
    }

    internal static
        Gdiplus.StringFormat*
        StringFormatCopy(
            Gdiplus.StringFormat* e,
            Gdiplus.StringFormat* source
        )
    {
        // format starts as null before the clone call is asked to write a new handle into it.
        e->format = null;
        // Any failure is recorded in e->status rather than raised, so callers must check status
        // after copying.
        e->status = GdipCloneStringFormat(source->format, &e->format);
        return e;
    }

    internal static
        void
        SetNativePath(
            Gdiplus.GraphicsPath* e,
            Gdiplus.GpPath* nativePath
        )
    { e->nativePath = nativePath; }

    internal static
        Gdiplus.Status
        SetStatus(
            Gdiplus.GraphicsPath* e,
            Gdiplus.Status status
        )
    {
        // Only non-Ok statuses overwrite lastResult. An Ok call leaves the earlier error in place,
        // so lastResult keeps the most recent failure.
        if (status != Gdiplus.Status.Ok)
        {
            e->lastResult = status;
            return status;
        }
        else
        { return Gdiplus.Status.Ok; }
    }

    /// <summary>
    /// Same inline-or-heap rule as GLibExceptionText: a capacity of 16 or more returns _Bx._Ptr,
    /// otherwise the object's own address.
    /// </summary>
    internal static
        sbyte*
        NarrowCStr(
            std.eg* e
        )
    {
        sbyte* result = (sbyte*)e;
        if (e->_Myres >= 16)
        { result = e->_Bx._Ptr; }
        return result;
    }

    internal static
        void
        DestroyGs(
            std.gs* e
        )
    { }

    internal static
        void
        DestroyGt(
            std.gt* e
        )
    { }

    internal static
        void
        DestroyGw(
            std.gw* e
        )
    { }

    internal static
        void
        DestroyGx(
            std.gx* e
        )
    { }

    internal static
        void
        DestroyHa(
            std.ha* e
        )
    { }

    internal static
        void
        DestroyHb(
            std.hb* e
        )
    { }

    internal static
        void
        DestroyHaBxty(
            std.ha._Bxty* e
        )
    { }

    /// <summary>
    /// The wide threshold is 8 rather than 16, matching the capacity of 7 that InitWideString sets
    /// for an empty inline string.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static
        bool
        IsLargeWide(
            std.ha* e
        )
    { return 8 <= e->_Myres; }

    /// <summary>
    /// Returns the heap pointer once the capacity reaches 8, otherwise the inline characters at the
    /// object's address.
    /// </summary>
    internal static
        char*
        WidePtr(
            std.ha* e
        )
    {
        char* result = (char*)e;
        if (e->_Myres >= 8)
        { result = e->_Bx._Ptr; }
        return result;
    }

    internal static
        std.hf*
        WideAllocatorCopy(
            std.hf* e,
            std.hf* _Al
        )
    { return e; }

    /// <summary>
    /// These casts return the same address without an offset. They work only because the value sits
    /// at the very start of the enclosing object.
    /// </summary>
    internal static
        std.ha*
        WideValFromGs(
            std.gs* e
        )
    { return (std.ha*)e; }

    internal static
        std.ha*
        WideValFromGsConst(
            std.gs* e
        )
    { return (std.ha*)e; }


    internal static
        std.hf*
        WideAllocatorFromGs(
            std.gs* e
        )
    { return (std.hf*)e; }

    internal static
        std.hf*
        WideAllocatorFromGsConst(
            std.gs* e
        )
    { return (std.hf*)e; }

    internal static
        void
        DestroyHbBxty(
            std.hb._Bxty* e
        )
    { }

    /// <summary>
    /// True from a capacity of 16. A capacity of 15, as set by InitNarrowString, means inline
    /// storage.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static
        bool
        IsLargeNarrow(
            std.hb* e
        )
    { return 16 <= e->_Myres; }

    internal static
        sbyte*
        NarrowPtr(
            std.hb* e
        )
    {
        sbyte* result = (sbyte*)e;
        if (e->_Myres >= 16)
        { result = e->_Bx._Ptr; }
        return result;
    }

    /// <summary>
    /// Same result as NarrowPtr, for callers that hold a read-only object.
    /// </summary>
    internal static
        sbyte*
        NarrowPtrConst(
            std.hb* e
        )
    {
        sbyte* result = (sbyte*)e;
        if (e->_Myres >= 16)
        { result = e->_Bx._Ptr; }
        return result;
    }

    internal static
        std.hk*
        NarrowAllocatorCopy(
            std.hk* e,
            std.hk* _Al
        )
    { return e; }

    /// <summary>
    /// The same zero-offset reinterpretation as WideValFromGs, applied to narrow strings.
    /// </summary>
    internal static
        std.hb*
        NarrowValFromGt(
            std.gt* e
        )
    { return (std.hb*)e; }

    internal static
        std.hb*
        NarrowValFromGtConst(
            std.gt* e
        )
    { return (std.hb*)e; }


    internal static
        std.hk*
        NarrowAllocatorFromGt(
            std.gt* e
        )
    { return (std.hk*)e; }

    internal static
        std.hk*
        NarrowAllocatorFromGtConst(
            std.gt* e
        )
    { return (std.hk*)e; }

    internal static
        void
        ReleaseGt(
            std.gt* e
        )
    { }

    internal static
        void
        InitNarrowString(
            std.eg* e
        )
    {
        // Length 0 with capacity 15 selects inline storage, and a zero first byte makes NarrowCStr
        // return a valid empty string.
        e->_Mysize = 0;
        e->_Myres = 15;
        e->_Bx._Buf[0] = 0;
    }

    /// <summary>
    /// The limit is fixed and ignores e.
    /// </summary>
    internal static
        uint
        NarrowMaxSize(
            std.eg* e
        )
    { return 2147483647u; }

    internal static
        uint*
        MaxOf(
            uint* _Left,
            uint* _Right
        )
    {
        uint* _Result;
        // Returns a pointer to the larger value and picks _Left on a tie. For example, 5 and 5
        // returns _Left, while 3 and 7 returns _Right.
        if (*_Left >= *_Right)
        { _Result = _Left; }
        else
        { _Result = _Right; }
        return _Result;
    }

    internal static
        std.eg*
        AssignNarrow(
            std.eg* e,
            sbyte* _Ptr
        )
    {
        // Measures the text the same way as CharLength, so the terminator is not counted. "abc"
        // gives 3.
        sbyte* _Next = _Ptr;
        for (; *_Next != 0; ++_Next)
        {
        }
        int _Count = (int)(_Next - _Ptr);
        // Hands the pointer and the measured count to aof and returns its result.
        return aof(e, _Ptr, (uint)_Count);
    }

    internal static
        sbyte*
        NarrowAllocate(
            std.hk* e,
            uint _Count
        )
    {
        // Requests of 4096 bytes or more go through AllocateAligned. Because each element is one
        // byte, _Count is already a byte count.
        if (_Count >= 4096)
        { return (sbyte*)AllocateAligned(_Count); }
        else
        {
            // Counts from 1 to 4095 use plain @new. A count of 0 returns null without allocating
            // anything.
            if (_Count != 0)
            { return (sbyte*)@new(_Count); }
            else
            { return null; }
        }
    }

    internal static
        void
        WideCharAssign(
            char* _Left,
            char* _Right
        )
    { *_Left = *_Right; }

    internal static
        std.ha*
        WideValFromGw(
            std.gw* e
        )
    { return (std.ha*)e; }

    internal static
        std.ha*
        WideValFromGwConst(
            std.gw* e
        )
    { return (std.ha*)e; }


    internal static
        std.hf*
        WideAllocatorFromGw(
            std.gw* e
        )
    { return (std.hf*)e; }

    internal static
        std.hf*
        WideAllocatorFromGwConst(
            std.gw* e
        )
    { return (std.hf*)e; }

    internal static
        void
        ReleaseGs(
            std.gs* e
        )
    { }

    internal static
        std.hb*
        NarrowValFromGx(
            std.gx* e
        )
    { return (std.hb*)e; }

    internal static
        std.hb*
        NarrowValFromGxConst(
            std.gx* e
        )
    { return (std.hb*)e; }


    internal static
        std.hk*
        NarrowAllocatorFromGx(
            std.gx* e
        )
    { return (std.hk*)e; }

    internal static
        std.hk*
        NarrowAllocatorFromGxConst(
            std.gx* e
        )
    { return (std.hk*)e; }

    internal static
        uint
        NarrowAllocatorMaxSize(
            std.hk* e
        )
    { return uint.MaxValue; }

    /// <summary>
    /// A fixed limit that ignores e.
    /// </summary>
    internal static
        uint
        WideStringMaxSize(
            std.er* e
        )
    { return 2147483646u; }

    internal static
        char*
        WideAllocate(
            std.hf* e,
            uint _Count
        )
    {
        // Converts the character count to bytes at two bytes per char.
        uint _Bytes = _Count * 2;
        // Counts above 2147483647 would wrap when doubled: 2147483648 times 2 gives 0 in uint. The
        // result is therefore clamped to uint.MaxValue so the request stays huge instead of
        // becoming tiny.
        if (2147483647 < _Count)
        { _Bytes = uint.MaxValue; }
        // Uses the same tiers as NarrowAllocate, but in bytes. A count of 2048 gives 4096 bytes
        // and takes the aligned path, while 2047 gives 4094 bytes and takes plain @new.
        if (_Bytes >= 4096)
        { return (char*)AllocateAligned(_Bytes); }
        if (_Bytes != 0)
        { return (char*)@new(_Bytes); }
        else
        { return null; }
    }

    internal static
        uint
        WideAllocatorMaxSize(
            std.hf* e
        )
    { return 2147483647u; }

    internal static
        std.hk*
        NarrowAllocatorSelect(
            std.hk* e
        )
    { return e; }

    internal static
        uint*
        MinOf(
            uint* _Left,
            uint* _Right
        )
    {
        uint* _Result;
        // Returns _Left on a tie. For 4 and 4 it returns _Left; for 9 and 2 it returns _Right.
        if (*_Right >= *_Left)
        { _Result = _Left; }
        else
        { _Result = _Right; }
        return _Result;
    }

    internal static
        sbyte*
        UnfancyNarrow(
            sbyte* _Ptr
        )
    { return _Ptr; }

    internal static
        char*
        UnfancyWide(
            char* _Ptr
        )
    { return _Ptr; }

    internal static
        char**
        WidePtrAddress(
            char** _Val
        )
    { return _Val; }

    internal static
        void
        DestroyWidePtr(
            std.hf* _,
            char** _Ptr
        )
    { }

    /// <summary>
    /// Copies the pointer value from e into _Ptr and ignores the allocator argument.
    /// </summary>
    internal static
        void
        ConstructWidePtr(
            std.hf* _,
            char** _Ptr,
            char** e
        )
    { *_Ptr = *e; }

    internal static
        sbyte**
        NarrowPtrAddress(
            sbyte** _Val
        )
    { return _Val; }

    internal static
        void
        DestroyNarrowPtr(
            std.hk* _,
            sbyte** _Ptr
        )
    { }

    /// <summary>
    /// The narrow counterpart of ConstructWidePtr: only the pointer value is copied.
    /// </summary>
    internal static
        void
        ConstructNarrowPtr(
            std.hk* _,
            sbyte** _Ptr,
            sbyte** e
        )
    { *_Ptr = *e; }

    internal static
        void*
        AllocateBytes(
            uint _Bytes
        )
    {
        // Uses the same size tiers as the typed allocators. Zero bytes returns null.
        if (_Bytes >= 4096)
        { return AllocateAligned(_Bytes); }
        if (_Bytes != 0)
        { return @new(_Bytes); }
        return null;
    }

    internal static
        uint
        WideByteCount(
            uint _Count
        )
    {
        // Same doubling and clamp as WideAllocate, but returns the byte count without allocating.
        uint _Bytes = _Count * 2;
        if (2147483647U < _Count)
        { _Bytes = uint.MaxValue; }
        return _Bytes;
    }

    internal static
        std.ha._Bxty*
        WideBxtyCtor(
            std.ha._Bxty* e
        )
    { return e; }

    internal static
        std.hb._Bxty*
        NarrowBxtyCtor(
            std.hb._Bxty* e
        )
    { return e; }

    /// <summary>
    /// Returns a fresh calloc block holding a copy of _Ptr. The second and third parameters are not
    /// read.
    /// </summary>
    internal static
        sbyte*
        DuplicateNarrow(
            sbyte* _Ptr,
            sbyte* _,
            _Cvtvec* __
        )
    {
        sbyte* _Next = _Ptr;
        for (; *_Next != 0; ++_Next)
        {
        }
        // The count includes one extra byte, so the zero terminator is copied as well. "ab" gives
        // 3.
        uint _Count = (uint)(_Next - _Ptr + 1);
        sbyte* _Dest = (sbyte*)calloc(_Count, 1);
        // emv is called when calloc cannot supply the block.
        if (_Dest == null)
        { emv(); }
        if (_Count != 0)
        { memmove(_Dest, _Ptr, _Count); }
        return _Dest;
    }

    internal static
        std.hf*
        ForwardWideAllocator(
            std.hf* _Arg
        )
    { return _Arg; }

    internal static
        std.hk*
        ForwardNarrowAllocator(
            std.hk* _Arg
        )
    { return _Arg; }

    internal static
        char**
        ForwardWidePtr(
            char** _Arg
        )
    { return _Arg; }

    internal static
        sbyte**
        ForwardNarrowPtr(
            sbyte** _Arg
        )
    { return _Arg; }

    /// <summary>
    /// Allocates a block whose returned address is a multiple of 32 and keeps the block's start
    /// address just below it.
    /// </summary>
    internal static
        void*
        AllocateAligned(
            uint _Bytes
        )
    {
        // 35 extra bytes cover up to 31 bytes of rounding plus 4 bytes for the stored address.
        uint _Total = _Bytes + 35;
        // If adding 35 wraps past uint.MaxValue, the total becomes uint.MaxValue instead of a
        // small wrapped size.
        if (_Total <= _Bytes)
        { _Total = uint.MaxValue; }
        void* _Ptr = @new(_Total);
        if (_Ptr != null)
        {
            // Adding 35 and clearing the low five bits always leaves at least 4 bytes before the
            // result. For example, 0x1000 gives 0x1020, and 0x101C gives 0x103F rounded down to
            // 0x1020, exactly 4 bytes above.
            void* _Res = (void*)(((uint)_Ptr + 35) & 4294967264);
            *(int*)((byte*)_Res - sizeof(int)) = (int)_Ptr;
            return _Res;
        }
        // A null block is reported through _invalid_parameter_noinfo_noreturn. The null return
        // after it is reached only if that call returns.
        _invalid_parameter_noinfo_noreturn();
        return null;
    }

    /// <summary>
    /// _N counts chars, so it is doubled into a byte count for memmove.
    /// </summary>
    internal static
        char*
        wmemmove(
            char* _S1,
            char* _S2,
            uint _N
        )
    { return (char*)memmove(_S1, _S2, _N * 2); }

    /// <summary>
    /// This is the IEEE 754 quiet NaN bit pattern: exponent all ones and the top fraction bit set.
    /// </summary>
    internal static
        double
        QuietNaN()
    { return BitConverter.Int64BitsToDouble(0x7FF8000000000000); }

    internal static
        void
        ContainerBase0Swap(
            std._Container_base0* _,
            std._Container_base0* _Right
        )
    { }

    internal static
        void
        IteratorBase0Adopt(
            std._Iterator_base0* _,
            void* _Parent
        )
    { }

    internal static
        void
        DestroyNonCopyable(
            GLib.NonCopyable* e
        )
    { }

    /// <summary>
    /// Returns the address of the field, not a copy, so writes through it change the exception
    /// itself. GetFunctionName works the same way.
    /// </summary>
    internal static
        std.er*
        GetMessageString(
            GLib.GLibException* e
        )
    { return &e->mString; }

    internal static
        int
        GetErrorCode(
            GLib.GLibException* e
        )
    { return e->mErrorCode; }

    internal static
        uint
        GetRetryFlags(
            GLib.GLibException* e
        )
    { return (uint)e->mRetryFlags; }

    internal static
        std.eg*
        GetFunctionName(
            GLib.GLibException* e
        )
    { return &e->mFunctionName; }

    internal static
        void
        InitializeStateC()
    { afz = agc; }

    internal static
        void
        InitializeStateD()
    { age = agg; }

    /// <summary>
    /// Minutes times 60000 gives milliseconds. A bias of 60 gives 3600000.
    /// </summary>
    internal static
        int
        BiasToMilliseconds(
            int BiasInMinutes
        )
    { return BiasInMinutes * 60000; }

    internal static
        void
        SetFromMilliseconds(
            GLib.TGLibDateTime* e,
            GLib.TGLibDateTimeMode DateTimeMode,
            long Milliseconds,
            short ATZBias
        )
    {
        long EffectiveMSecs;
        // In UTC mode the value is used as given. Otherwise the bias, converted to milliseconds,
        // is added. For example, a bias of 60 with 1000 ms passes 3601000 to arx.
        if (DateTimeMode == GLib.TGLibDateTimeMode.UTC)
        { EffectiveMSecs = Milliseconds; }
        else
        { EffectiveMSecs = ATZBias * 60000 + Milliseconds; }
        // The bias itself is passed along unchanged with the adjusted milliseconds.
        arx(e, EffectiveMSecs, ATZBias);
    }

    /// <summary>
    /// Keeps only the low 48 bits of Ticks, so anything in the top 16 bits is excluded from the
    /// millisecond value.
    /// </summary>
    internal static
        long
        GetMilliseconds(
            GLib.TGLibDateTime* e
        )
    { return (e->Ticks & 281474976710655); }

    internal static
        GLib.TGLibDateTime*
        DateTimeCtor(
            GLib.TGLibDateTime* e
        )
    {
        // A default date is all-zero Ticks.
        e->Ticks = 0;
        return e;
    }

    internal static
        GLib.TGLibDateTime*
        DateTimeCtor(
            GLib.TGLibDateTime* e,
            GLib.TGLibDateTimeMode DateTimeMode,
            _FILETIME* FileTime,
            short ATZBias
        )
    {
        // FILETIME counts 100-nanosecond units, and 10000 of them make one millisecond. Adding
        // 5000 rounds to the nearest millisecond: 15000 gives 2 ms, 14999 gives 1 ms.
        long _MSecs = (*(long*)FileTime + 5000) / 10000;
        long EffectiveMSecs;
        if (DateTimeMode == GLib.TGLibDateTimeMode.UTC)
        { EffectiveMSecs = _MSecs; }
        else
        { EffectiveMSecs = ATZBias * 60000 + _MSecs; }
        // The local-mode bias adjustment matches SetFromMilliseconds before the value goes to arx.
        arx(e, EffectiveMSecs, ATZBias);
        return e;
    }

    /// <summary>
    /// Takes the 48-bit milliseconds, subtracts the bias in milliseconds (3600000 for a bias of
    /// 60), adds the fixed millisecond offset, then multiplies by 10000 to return 100-nanosecond
    /// units.
    /// </summary>
    internal static
        long
        ToFileTime(
            GLib.TGLibDateTime* e
        )
    { return ((e->Ticks & 281474976710655) - e->ATZBias * 60000 + 50491123200000) * 10000; }

    /// <summary>
    /// Same minutes-to-milliseconds conversion as BiasToMilliseconds, applied to the stored
    /// ATZBias.
    /// </summary>
    internal static
        int
        GetBiasMilliseconds(
            GLib.TGLibDateTime* e
        )
    { return e->ATZBias * 60000; }

    internal static
        short
        GetBias(
            GLib.TGLibDateTime* e
        )
    { return e->ATZBias; }

    /// <summary>
    /// Uses the same rounding and bias rule as the FILETIME constructor, but on an existing value
    /// and without returning it.
    /// </summary>
    internal static
        void
        SetFromFileTime(
            GLib.TGLibDateTime* e,
            GLib.TGLibDateTimeMode DateTimeMode,
            _FILETIME* FileTime,
            short ATZBias
        )
    {
        long _MSecs = (*(long*)FileTime + 5000) / 10000;
        long EffectiveMSecs;
        if (DateTimeMode == GLib.TGLibDateTimeMode.UTC)
        { EffectiveMSecs = _MSecs; }
        else
        { EffectiveMSecs = ATZBias * 60000 + _MSecs; }
        arx(e, EffectiveMSecs, ATZBias);
    }

    /// <summary>
    /// Writes dataOffset into the first four bytes of e. Values above int.MaxValue keep their bits
    /// but read back as negative through int.
    /// </summary>
    internal static
        GLib.BufferOffset*
        BufferOffsetCtor(
            GLib.BufferOffset* e,
            uint dataOffset
        )
    {
        *(int*)e = (int)dataOffset;
        return e;
    }

    internal static
        GLib.BufferPool*
        GetPool(
            GLib.eu* e
        )
    {
        return e->mPool;
    }

    internal static
        GLib.Buffer*
        GetBuffer(
            GLib.ev* e
        )
    {
        return e->mBuffer;
    }

    /// <summary>
    /// Returns the stored _Mysize as is.
    /// </summary>
    internal static
        uint
        WideStringSize(
            std.er* e
        )
    { return e->_Mysize; }

    /// <summary>
    /// The wide capacity threshold is 8: at or above it the text is at _Bx._Ptr, otherwise inline.
    /// </summary>
    internal static
        char*
        WideStringCStr(
            std.er* e
        )
    {
        char* result = (char*)e;
        if (e->_Myres >= 8)
        { result = e->_Bx._Ptr; }
        return result;
    }

    internal static
        char*
        WidePtrConst(
            std.ha* e
        )
    {
        char* result = (char*)e;
        if (e->_Myres >= 8)
        { result = e->_Bx._Ptr; }
        return result;
    }

    internal static
        void
        InitWideString(
            std.er* e
        )
    {
        // Capacity 7 marks inline storage for an empty wide string, and the zero first char
        // terminates it.
        e->_Mysize = 0;
        e->_Myres = 7;
        e->_Bx._Buf[0] = 0;
    }

    /// <summary>
    /// The count is in chars and is doubled into bytes for memmove.
    /// </summary>
    internal static
        char*
        WideMove(
            char* _First1,
            char* _First2,
            uint _Count
        )
    { return (char*)memmove(_First1, _First2, _Count * 2); }

    /// <summary>
    /// Counts chars up to the first zero char. An empty string gives 0, and the buffer must be
    /// zero-terminated.
    /// </summary>
    internal static
        uint
        WideLength(
            char* _First
        )
    {
        char* _Next = _First;
        for (; *_Next != 0; ++_Next)
        {
        }
        return (uint)(_Next - _First);
    }

    internal static
        std.ha*
        ForwardWideVal(
            std.ha* _Val
        )
    { return _Val; }

    internal static
        std.er*
        ForwardWideString(
            std.er* _Arg
        )
    { return _Arg; }

    internal static
        std.hf*
        MoveWideAllocator(
            std.hf* _Arg
        )
    { return _Arg; }

    internal static
        uint
        IntByteCount(
            uint _Count
        )
    {
        // Each element takes four bytes. Counts above 1073741823 would wrap, since 1073741824
        // times 4 gives 0, so they are clamped to uint.MaxValue.
        uint _Bytes = _Count * 4;
        if (1073741823 < _Count)
        { _Bytes = uint.MaxValue; }
        return _Bytes;
    }

    internal static
        std.hf*
        WideAllocatorSelect(
            std.hf* e
        )
    { return e; }

    internal static
        std._Unused_parameter*
        UnusedParameterCtor(
            std._Unused_parameter* e,
            std.ci* _
        )
    { return e; }

    internal static
        Gng.TGngMediaDesc*
        MediaDescCtor(
            Gng.TGngMediaDesc* e
        )
    {
        return e;
    }

    /// <summary>
    /// Only RecordSize (8) and NotificationType (0) are set. Every other field keeps whatever the
    /// storage held.
    /// </summary>
    internal static
        Gng.TLiveStreamNotification*
        LiveStreamNotificationCtor(
            Gng.TLiveStreamNotification* e
        )
    {
        e->RecordSize = 8;
        e->NotificationType = 0;
        return e;
    }

    /// <summary>
    /// Applies the same two defaults to the notification embedded in the stream data record.
    /// </summary>
    internal static
        Gng.TLiveStreamData*
        LiveStreamDataCtor(
            Gng.TLiveStreamData* e
        )
    {
        e->mNotification.RecordSize = 8;
        e->mNotification.NotificationType = 0;
        return e;
    }

    /// <summary>
    /// The parameters come in top, left, bottom, right order, which differs from the field layout a
    /// caller might expect.
    /// </summary>
    internal static
        GngPLC.TPlcRect*
        PlcRectCtor(
            GngPLC.TPlcRect* e,
            short aTop,
            short aLeft,
            short aBottom,
            short aRight
        )
    {
        e->Top = aTop;
        e->Left = aLeft;
        e->Bottom = aBottom;
        e->Right = aRight;
        return e;
    }

    internal static
        void
        SetErrorDescription(
            GngPLC.TPlcVideoResultData* e,
            char* text
        )
    {
        // Any existing BSTR is freed first, and the field is zeroed right away so it never keeps a
        // freed handle.
        uint _bstr = e->errDescription;
        if (_bstr != 0)
        {
            SysFreeString(_bstr);
            e->errDescription = 0;
        }
        // When text is null the field stays 0. Otherwise SysAllocString makes a new copy that the
        // record now holds.
        if (text != null)
        { e->errDescription = SysAllocString(text); }
    }

    internal static
        void
        ClearErrorDescription(
            GngPLC.TPlcVideoResultData* e
        )
    {
        // Frees the description only when one is set and leaves the field at 0, so calling it
        // twice is harmless.
        uint _bstr = e->errDescription;
        if (_bstr != 0)
        {
            SysFreeString(_bstr);
            e->errDescription = 0;
        }
    }

    /// <summary>
    /// ClearPlcActionEvent leaves bytes 0 to 3 and 24 to 31 untouched, so the constructor clears
    /// bytes 24 to 31 itself. A reused record cleared only through ClearPlcActionEvent keeps those
    /// bytes.
    /// </summary>
    internal static
        GngPLC.TPlcActionEventDataRecord*
        PlcActionEventCtor(
            GngPLC.TPlcActionEventDataRecord* e
        )
    {
        *(long*)((byte*)e + 24) = 0L;
        e->RecordSize = 152;
        ClearPlcActionEvent(e);
        return e;
    }

    internal static
        void
        ClearPlcActionEvent(
            GngPLC.TPlcActionEventDataRecord* e
        )
    {
        // Zeroes every byte from 4 to 151 except 24 to 31. The write order does not change the
        // result.
        byte* p = (byte*)e;
        *(long*)(p + 16) = 0L;
        *(long*)(p + 8) = 0L;
        *(int*)(p + 4) = 0;
        *(int*)(p + 44) = 0;
        *(int*)(p + 40) = 0;
        *(int*)(p + 36) = 0;
        *(int*)(p + 32) = 0;
        *(int*)(p + 60) = 0;
        *(int*)(p + 56) = 0;
        *(int*)(p + 52) = 0;
        *(int*)(p + 48) = 0;
        *(int*)(p + 68) = 0;
        *(int*)(p + 64) = 0;
        *(int*)(p + 76) = 0;
        *(int*)(p + 72) = 0;
        *(int*)(p + 104) = 0;
        *(int*)(p + 96) = 0;
        *(int*)(p + 88) = 0;
        *(int*)(p + 80) = 0;
        *(int*)(p + 108) = 0;
        *(int*)(p + 100) = 0;
        *(int*)(p + 92) = 0;
        *(int*)(p + 84) = 0;
        *(int*)(p + 112) = 0;
        *(int*)(p + 116) = 0;
        *(int*)(p + 144) = 0;
        *(int*)(p + 136) = 0;
        *(int*)(p + 128) = 0;
        *(int*)(p + 120) = 0;
        *(int*)(p + 148) = 0;
        *(int*)(p + 140) = 0;
        *(int*)(p + 132) = 0;
        *(int*)(p + 124) = 0;
    }

    internal static
        Gng.TGngServerInfo*
        ServerInfoCtor(
            Gng.TGngServerInfo* e
        )
    {
        // Only RecordSize is set; all other fields are left as found.
        e->RecordSize = 512;
        return e;
    }

    internal static
        Gng.TConnectResultEx*
        ConnectResultExCtor(
            Gng.TConnectResultEx* e
        )
    {
        e->RecordSize = 32;
        e->ResultFlags = 0;
        // ReturnCode starts at int.MaxValue rather than 0. Every other field starts at zero.
        e->ReturnCode = int.MaxValue;
        e->StatusCode = 0;
        e->ResultNo = 0L;
        e->Default = 0;
        return e;
    }

    internal static
        Gng.TGngFetchExtension*
        FetchExtensionCtor(
            Gng.TGngFetchExtension* e,
            uint AMaxRecordCount,
            uint AMaxTransferSize
        )
    {
        e->RecordSize = 32;
        // The uint arguments are cast to int, so a value such as 4294967295 is stored as -1.
        e->MaxRecordCount = (int)AMaxRecordCount;
        e->MaxTransferSize = (int)AMaxTransferSize;
        *(int*)((byte*)e + 12) = 0;
        *(int*)((byte*)e + 16) = 0;
        *(int*)((byte*)e + 20) = 0;
        *(int*)((byte*)e + 24) = 0;
        // Bytes 12 to 27 are cleared above, and full metadata is requested by default.
        e->ReturnFullMetaData = 1;
        return e;
    }

    /// <summary>
    /// Passes the address of aug to _atexit_m.
    /// </summary>
    internal static
        void
        RegisterAtExit()
    { _atexit_m(&aug); }

    internal static
        Gng.TVCARectFloat*
        VCARectFloatCtor(
            Gng.TVCARectFloat* e
        )
    {
        // NaN compares unequal to every value, itself included, so ordinary comparisons on an
        // unset rectangle are all false.
        e->Right = QuietNaN();
        e->Bottom = QuietNaN();
        e->Left = QuietNaN();
        e->Top = QuietNaN();
        return e;
    }

    internal static
        Gng.TMetaDataMOSXMLValueFilter*
        MOSXMLValueFilterCtor(
            Gng.TMetaDataMOSXMLValueFilter* e,
            char* aName,
            char* aValue,
            [MarshalAs(UnmanagedType.U1)] bool aPartialCompare
        )
    {
        // Name and Value store the caller's pointers, not copies of the text, so those strings
        // must outlive the filter.
        e->Name = aName;
        e->Value = aValue;
        e->PartialCompare = aPartialCompare;
        e->Field9 = 0;
        e->Field10 = 0;
        e->Field12 = 0;
        e->Reserved = 0;
        return e;
    }

    internal static
        uint
        PassSize(
            uint Size
        )
    {
        return Size;
    }

    /// <summary>
    /// Sets the same defaults as PlcEventCommandResultCtor but returns nothing.
    /// </summary>
    internal static
        void
        InitPlcEventCommandResult(
            Gng.TGngPlcEventCommandResult* e
        )
    {
        e->RecordSize = 24;
        e->Flags = 0;
        e->aPlcDBHeaderVersion = 0L;
        e->aPlcDBTransactionID = 0L;
    }

    internal static
        Gng.TGngPlcEventCommandResult*
        PlcEventCommandResultCtor(
            Gng.TGngPlcEventCommandResult* e
        )
    {
        e->RecordSize = 24;
        e->Flags = 0;
        e->aPlcDBHeaderVersion = 0L;
        e->aPlcDBTransactionID = 0L;
        return e;
    }

    internal static
        void
        CheckDbiResult(
            [MarshalAs(UnmanagedType.U1)] bool DBIResult
        )
    {
        // A false result is the only case that reaches eby.
        if (!DBIResult)
        { eby(); }
    }

    internal static
        void
        ReleaseReference(
            void* DataPtr
        )
    {
        // Passes DataPtr to GngDBI_ReleaseReference and calls eby if it returns false.
        if (!GngDBI_ReleaseReference(DataPtr))
        { eby(); }
    }

    internal static
        void
        UpdateDeviceBrowser()
    {
        if (!GngDBI_UpdateDeviceBrowser())
        { eby(); }
    }

    /// <summary>
    /// Casts the untyped pointer back to a server and destroys it. The export's result is not
    /// checked here.
    /// </summary>
    internal static
        void
        DestroyServer(
            void* Ptr
        )
    { GngServer_Destroy((Gng.TGngServer*)Ptr); }

    internal static
        void
        SetConnectParams(
            Gng.TGngServer* e,
            Gng.TGngServerConnectParams* ConnectParams
        )
    {
        if (!GngServer_SetConnectParams(e, ConnectParams))
        { eby(); }
    }

    internal static
        void
        SendDirectImageFeedPicture(
            Gng.TGngServer* e,
            void* Data,
            uint Size,
            long MediaChannel,
            Gng.TSendDirectImageFeedPictureReturnValue* Result,
            Gng.TDirectImageFeedType Type,
            uint Flags
        )
    {
        // The arguments are passed through in the export's own order.
        if (!GngServer_SendDirectImageFeedPicture(e, Data, Size, MediaChannel, Result, Type, Flags))
        { eby(); }
    }

    internal static
        void
        SetFileParams(
            Gng.TGngServer* e,
            Gng.TGngServerFileParams* FileParams
        )
    {
        if (!GngServer_SetFileParams(e, FileParams))
        { eby(); }
    }

    internal static
        Gng.TConnectResultEx*
        GetConnectResultEx(
            Gng.TGngServer* e,
            Gng.TConnectResultEx* i,
            uint WaitTime,
            double* Progress
        )
    {
        // Resets i to the same defaults as ConnectResultExCtor, so the export always starts from
        // them whatever i held before.
        i->RecordSize = 32;
        i->ResultFlags = 0;
        i->ReturnCode = int.MaxValue;
        i->StatusCode = 0;
        i->ResultNo = 0L;
        i->Default = 0;
        if (!GngServer_GetConnectResultEx(e, i, WaitTime, Progress))
        { eby(); }
        // Returns the same pointer it was given, now filled by the export.
        return i;
    }

    internal static
        void
        Disconnect(
            Gng.TGngServer* e,
            uint TimeoutInMs
        )
    {
        if (!GngServer_Disconnect(e, TimeoutInMs))
        { eby(); }
    }

    internal static
        void
        Ping(
            Gng.TGngServer* e,
            uint BytesToSend
        )
    {
        if (!GngServer_Ping(e, BytesToSend))
        { eby(); }
    }

    internal static
        Gng.TGngServerInfo*
        GetServerInfo(
            Gng.TGngServer* e,
            Gng.TGngServerInfo* i
        )
    {
        // Only RecordSize is stamped before the export fills the record.
        i->RecordSize = 512;
        if (!GngServer_GetServerInfo(e, i))
        { eby(); }
        return i;
    }

    internal static
        Gng.TGngLicenceInfo*
        GetLicenceInfo(
            Gng.TGngServer* e,
            Gng.TGngLicenceInfo* i,
            uint Reserved
        )
    {
        // atm prepares flags and size in i before the call.
        atm(i, Gng.InitObjectWithDefaultValuesEnum.SetFlagsAndSize);
        // The export takes Reserved before the info pointer, which is the reverse of this method's
        // parameter order.
        if (!GngServer_GetLicenceInfo(e, Reserved, i))
        { eby(); }
        return i;
    }

    internal static
        void
        ReleaseLicence(
            Gng.TGngServer* e,
            uint LicenceType,
            _GUID* Resource
        )
    {
        if (!GngServer_ReleaseLicence(e, LicenceType, Resource))
        { eby(); }
    }

    internal static
        void
        DbeFileOperation(
            Gng.TGngServer* e,
            Gng.TDbeFileOperationResult* OperationResult,
            Gng.TDbeFileOperation Operation,
            char* VolumeRoot,
            long FileSize
        )
    {
        // Every other export parameter is passed as 0. Only OperationResult, Operation, VolumeRoot
        // and FileSize come from the caller.
        if (!GngServer_DbeFileOperation(e, OperationResult, 0, 0, Operation, 0, VolumeRoot, FileSize, 0, 0))
        { eby(); }
    }

    internal static
        void
        WriteTemplates(
            Gng.TGngServer* e,
            Gng.TTemplateCommand* Commands,
            uint CommandCount
        )
    {
        // CommandCount tells the export how many entries Commands holds.
        if (!GngServer_WriteTemplates(e, Commands, CommandCount))
        { eby(); }
    }

    internal static
        void
        ReadMetaData(
            Gng.TGngServer* e,
            uint Reserved,
            uint* MetaDataSize,
            void** MetaData,
            _GUID* MetaDataKind,
            bool* ChecksumValid
        )
    {
        // All four output pointers go straight to the export, which fills them. A false result
        // raises through eby.
        if (!GngServer_ReadMetaData(e, Reserved, MetaDataSize, MetaData, MetaDataKind, ChecksumValid))
        { eby(); }
    }
}
