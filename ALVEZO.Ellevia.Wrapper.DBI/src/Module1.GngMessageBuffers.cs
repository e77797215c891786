/*
 * Connects the native message objects (CGngMessage, TGngMessage, CGngMatchAction) to raw,
 * container-shaped memory. It creates messages from binary or wide-text buffers, and serializes
 * messages into byte, char and wide-char vectors, into fixed buffers that have inline storage, and
 * into narrow and wide strings. Every layout is read through 32-bit int offsets, so pointers here
 * are 4 bytes: vectors keep first/last/end at offsets 0/4/8, fixed buffers keep pointer/capacity
 * at 0/4 with inline space at 8, and strings keep size/capacity at 16/20. Callers reserve or
 * resize the target first, then call a Store method, which passes the target's current size or
 * capacity as the limit together with Written.
 */
using System.Runtime.InteropServices;

internal partial class Module1
{
    /// <summary>
    /// Reads the data pointer (offset 0) and character count (offset 4) from the wide text record,
    /// then builds a match action of class GngMessageNormal. The created object goes into *Message.
    /// </summary>
    internal static unsafe GngPLC.CGngMatchAction** CreateMatchActionFromWideText(GngPLC.aac* Buffer, GngPLC.CGngMatchAction** Message)
    {
        char* text;
        // Offset 4 holds the length in characters, the same field WideTextLength reads.
        uint length = (uint)(*(int*)((byte*)Buffer + 4));
        text = (char*)(*(int*)Buffer);
        *Message = (GngPLC.CGngMatchAction*)GngAct_CreateFromTextBufferW(text, length, GngPLC.GngMessageClass.GngMessageNormal, false, 0);
        // Returns the caller's slot rather than the object, so the call can be chained. Any
        // failure result from the native create call is stored into *Message unchanged.
        return Message;
    }

    /// <summary>
    /// The three binary factories differ only in the message class they pass: GngUndefinedMessage
    /// here, GngMessageAction for actions, and GngMessageNormal for match actions. The class given
    /// to GngAct_CreateFromBinBuffer must match the pointer type the caller expects.
    /// </summary>
    internal static unsafe GngPLC.CGngMessage** CreateMessageFromBinary(byte* BufferPtr, uint BufferSize, GngPLC.CGngMessage** Message)
    {
        *Message = GngAct_CreateFromBinBuffer(BufferPtr, BufferSize, GngPLC.GngMessageClass.GngUndefinedMessage, 0);
        return Message;
    }

    internal static unsafe GngPLC.CGngAction** CreateActionFromBinary(byte* BufferPtr, uint BufferSize, GngPLC.CGngAction** Message)
    {
        *Message = (GngPLC.CGngAction*)GngAct_CreateFromBinBuffer(BufferPtr, BufferSize, GngPLC.GngMessageClass.GngMessageAction, 0);
        return Message;
    }

    internal static unsafe GngPLC.CGngMatchAction** CreateMatchActionFromBinary(byte* BufferPtr, uint BufferSize, GngPLC.CGngMatchAction** Message)
    {
        *Message = (GngPLC.CGngMatchAction*)GngAct_CreateFromBinBuffer(BufferPtr, BufferSize, GngPLC.GngMessageClass.GngMessageNormal, 0);
        return Message;
    }

    /// <summary>
    /// Identity forwarder: hands back the same pointer, so call sites can keep a uniform forwarding
    /// shape.
    /// </summary>
    internal static unsafe std.er* ForwardWString(std.er* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Builds the wide string at _Ptr from value through euy. WStringVectorEmplaceLast uses the
    /// same call for in-place construction.
    /// </summary>
    internal static unsafe void ConstructWString(std.qu* allocator, std.er* _Ptr, std.er* value)
    {
        euy(_Ptr, value);
    }

    internal static unsafe std.se* ForwardValue(std.se* _Val)
    {
        return _Val;
    }

    /// <summary>
    /// Same record layout that CreateMatchActionFromWideText reads: the count is at offset 4 and
    /// the pointer at offset 0.
    /// </summary>
    internal static unsafe uint WideTextLength(GngPLC.aac* self)
    {
        return (uint)(*(int*)((byte*)self + 4));
    }

    internal static unsafe char* WideTextData(GngPLC.aac* self)
    {
        return (char*)(*(int*)self);
    }

    /// <summary>
    /// Narrow counterpart with the identical layout; only the element type of the data pointer
    /// differs.
    /// </summary>
    internal static unsafe uint NarrowTextLength(GngPLC.aab* self)
    {
        return (uint)(*(int*)((byte*)self + 4));
    }

    internal static unsafe sbyte* NarrowTextData(GngPLC.aab* self)
    {
        return (sbyte*)(*(int*)self);
    }

    /// <summary>
    /// Computes the next capacity, counted in 24-byte elements, for a vector of wide strings that
    /// must hold at least _Newsize elements. It grows by half the current capacity, but never
    /// returns less than _Newsize.
    /// </summary>
    internal static unsafe uint WStringVectorGrowTo(std.qt* self, uint _Newsize)
    {
        // Capacity comes from the end-of-storage pointer (offset 8) minus first (offset 0), in
        // bytes, divided by the 24-byte element size.
        uint capacity = (uint)((*(int*)((byte*)self + 8) - *(int*)self) / 24);
        uint half = capacity >> 1;
        // Guards against capacity + half passing the element limit. In that case the plain request
        // is returned instead of the 1.5x growth.
        if (capacity > 178956970u - half)
        {
            return _Newsize;
        }
        uint grown = half + capacity;
        // Example: capacity 10 gives half 5 and grown 15. A request for 12 yields 15, and a
        // request for 20 yields 20.
        return (grown >= _Newsize) ? grown : _Newsize;
    }

    /// <summary>
    /// Moves the wide-string range [_First, _Last) to _Dest through egt, passing the vector itself
    /// as the allocator argument.
    /// </summary>
    internal static unsafe void WStringVectorMove(std.qt* self, std.er* _First, std.er* _Last, std.er* _Dest)
    {
        egt(_First, _Last, _Dest, (std.qu*)self);
    }

    /// <summary>
    /// Same as WStringVectorMove, but returns egt's result to the caller.
    /// </summary>
    internal static unsafe std.er* WStringVectorMoveTo(std.qt* self, std.er* _First, std.er* _Last, std.er* _Dest)
    {
        return egt(_First, _Last, _Dest, (std.qu*)self);
    }

    /// <summary>
    /// Size uses the last pointer at offset 4, whereas capacity uses the end pointer at offset 8.
    /// Example: a span of 72 bytes is 3 elements.
    /// </summary>
    internal static unsafe uint WStringVectorSize(std.qt* self)
    {
        return (uint)((*(int*)((byte*)self + 4) - *(int*)self) / 24);
    }

    internal static unsafe void WStringVectorMoveTagged(std.qt* self, std.er* _First, std.er* _Last, std.er* _Dest, std.ci tag)
    {
        egt(_First, _Last, _Dest, (std.qu*)self);
    }

    /// <summary>
    /// Serializes a message into the bytes between the vector's first (offset 0) and last (offset
    /// 4) pointers. Only the existing size is usable, so the vector must already be resized before
    /// this call.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool StoreToByteVector(GngPLC.CGngMessage* Message, std.os* Buffer, uint* Written, byte tag)
    {
        uint first = (uint)(*(int*)Buffer);
        byte* data;
        // Size in bytes is last minus first. An empty vector gives 0, and the native store
        // receives no room.
        uint size = (uint)(*(int*)((byte*)Buffer + 4)) - first;
        data = (byte*)first;
        return GngAct_StoreToBinBuffer(Message, data, size, Written);
    }

    /// <summary>
    /// TGngMessage variant: identical buffer handling, but it routes through
    /// GCore_Action_StoreToBinBuffer instead of the GngAct entry point.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool StoreToByteVector(GngPLC.TGngMessage* Message, std.os* Buffer, uint* Written, byte tag)
    {
        uint first = (uint)(*(int*)Buffer);
        byte* data;
        uint size = (uint)(*(int*)((byte*)Buffer + 4)) - first;
        data = (byte*)first;
        return GCore_Action_StoreToBinBuffer(Message, data, size, Written);
    }

    /// <summary>
    /// The overload taking sbyte* tag passes true as the first flag to the text store, while the
    /// sbyte tag overload passes false. That is the only difference between each pair.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool StoreToCharVector(GngPLC.CGngMessage* Message, std.zx* Buffer, uint* Written, sbyte* tag)
    {
        uint first = (uint)(*(int*)Buffer);
        sbyte* data;
        // Byte count equals character count for narrow text, so last minus first is used directly.
        uint size = (uint)(*(int*)((byte*)Buffer + 4)) - first;
        data = (sbyte*)first;
        return GngAct_StoreToTextBufferA(Message, data, size, true, false, Written);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool StoreToCharVector(GngPLC.CGngMessage* Message, std.zx* Buffer, uint* Written, sbyte tag)
    {
        uint first = (uint)(*(int*)Buffer);
        sbyte* data;
        uint size = (uint)(*(int*)((byte*)Buffer + 4)) - first;
        data = (sbyte*)first;
        return GngAct_StoreToTextBufferA(Message, data, size, false, false, Written);
    }

    /// <summary>
    /// TGngMessage counterparts of the char-vector stores; the same true/false flag split applies
    /// by tag type.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool StoreToCharVector(GngPLC.TGngMessage* Message, std.zx* Buffer, uint* Written, sbyte* tag)
    {
        uint first = (uint)(*(int*)Buffer);
        sbyte* data;
        uint size = (uint)(*(int*)((byte*)Buffer + 4)) - first;
        data = (sbyte*)first;
        return GCore_Action_StoreToTextBufferA(Message, data, size, true, false, Written);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool StoreToCharVector(GngPLC.TGngMessage* Message, std.zx* Buffer, uint* Written, sbyte tag)
    {
        uint first = (uint)(*(int*)Buffer);
        sbyte* data;
        uint size = (uint)(*(int*)((byte*)Buffer + 4)) - first;
        data = (sbyte*)first;
        return GCore_Action_StoreToTextBufferA(Message, data, size, false, false, Written);
    }

    /// <summary>
    /// Wide vector store: the limit handed to the native call is a count of chars, not bytes.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool StoreToWCharVector(GngPLC.CGngMessage* Message, std.zy* Buffer, uint* Written, sbyte* tag)
    {
        int first = *(int*)Buffer;
        char* data;
        // Subtraction binds before the shift. Example: first 0x1000 and last 0x1010 give 16 bytes
        // >> 1 = 8 chars.
        uint length = (uint)(*(int*)((byte*)Buffer + 4) - first >> 1);
        data = (char*)first;
        return GngAct_StoreToTextBufferW(Message, data, length, true, false, Written);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool StoreToWCharVector(GngPLC.CGngMessage* Message, std.zy* Buffer, uint* Written, sbyte tag)
    {
        int first = *(int*)Buffer;
        char* data;
        uint length = (uint)(*(int*)((byte*)Buffer + 4) - first >> 1);
        data = (char*)first;
        return GngAct_StoreToTextBufferW(Message, data, length, false, false, Written);
    }

    /// <summary>
    /// TGngMessage wide-vector stores, dispatching to GCore_Action_StoreToTextBufferW with the same
    /// flag split.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool StoreToWCharVector(GngPLC.TGngMessage* Message, std.zy* Buffer, uint* Written, sbyte* tag)
    {
        int first = *(int*)Buffer;
        char* data;
        uint length = (uint)(*(int*)((byte*)Buffer + 4) - first >> 1);
        data = (char*)first;
        return GCore_Action_StoreToTextBufferW(Message, data, length, true, false, Written);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool StoreToWCharVector(GngPLC.TGngMessage* Message, std.zy* Buffer, uint* Written, sbyte tag)
    {
        int first = *(int*)Buffer;
        char* data;
        uint length = (uint)(*(int*)((byte*)Buffer + 4) - first >> 1);
        data = (char*)first;
        return GCore_Action_StoreToTextBufferW(Message, data, length, false, false, Written);
    }

    /// <summary>
    /// Ensures the fixed byte buffer holds at least Size bytes. The layout is pointer at 0,
    /// capacity at 4 and inline storage starting at 8, and nothing happens when capacity already
    /// suffices.
    /// </summary>
    internal static unsafe void ReserveByteBuffer(GngPLC.pn* Buffer, uint Size)
    {
        if ((uint)(*(int*)((byte*)Buffer + 4)) < Size)
        {
            uint data = (uint)(*(int*)Buffer);
            // Only a pointer that differs from the inline area at offset 8 is handed to emw. The
            // inline area is part of the buffer object itself.
            if ((int)data != (int)((byte*)Buffer + 8))
            {
                emw(data);
            }
            *(int*)Buffer = eng(Size);
            *(int*)((byte*)Buffer + 4) = (int)Size;
        }
    }

    /// <summary>
    /// Uses the capacity at offset 4 as the limit, so a prior ReserveByteBuffer call determines how
    /// much the native store may write. The actual count comes back through Written.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool StoreToByteBuffer(GngPLC.CGngMessage* Message, GngPLC.pn* Buffer, uint* Written, byte tag)
    {
        byte* ptr;
        uint size = (uint)(*(int*)((byte*)Buffer + 4));
        ptr = (byte*)(*(int*)Buffer);
        return GngAct_StoreToBinBuffer(Message, ptr, size, Written);
    }

    /// <summary>
    /// TGngMessage variant with the same capacity-as-limit rule.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool StoreToByteBuffer(GngPLC.TGngMessage* Message, GngPLC.pn* Buffer, uint* Written, byte tag)
    {
        byte* ptr;
        uint size = (uint)(*(int*)((byte*)Buffer + 4));
        ptr = (byte*)(*(int*)Buffer);
        return GCore_Action_StoreToBinBuffer(Message, ptr, size, Written);
    }

    /// <summary>
    /// Same reserve logic as ReserveByteBuffer; for narrow chars the sizes are byte counts.
    /// </summary>
    internal static unsafe void ReserveCharBuffer(GngPLC.zz* Buffer, uint Size)
    {
        if ((uint)(*(int*)((byte*)Buffer + 4)) < Size)
        {
            uint data = (uint)(*(int*)Buffer);
            if ((int)data != (int)((byte*)Buffer + 8))
            {
                emw(data);
            }
            *(int*)Buffer = eng(Size);
            *(int*)((byte*)Buffer + 4) = (int)Size;
        }
    }

    /// <summary>
    /// Char buffer stores pass the capacity at offset 4 as the limit. The pointer-tag overloads
    /// pass true and the value-tag overloads pass false as the first flag.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool StoreToCharBuffer(GngPLC.CGngMessage* Message, GngPLC.zz* Buffer, uint* Written, sbyte* tag)
    {
        sbyte* ptr;
        uint size = (uint)(*(int*)((byte*)Buffer + 4));
        ptr = (sbyte*)(*(int*)Buffer);
        return GngAct_StoreToTextBufferA(Message, ptr, size, true, false, Written);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool StoreToCharBuffer(GngPLC.CGngMessage* Message, GngPLC.zz* Buffer, uint* Written, sbyte tag)
    {
        sbyte* ptr;
        uint size = (uint)(*(int*)((byte*)Buffer + 4));
        ptr = (sbyte*)(*(int*)Buffer);
        return GngAct_StoreToTextBufferA(Message, ptr, size, false, false, Written);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool StoreToCharBuffer(GngPLC.TGngMessage* Message, GngPLC.zz* Buffer, uint* Written, sbyte* tag)
    {
        sbyte* ptr;
        uint size = (uint)(*(int*)((byte*)Buffer + 4));
        ptr = (sbyte*)(*(int*)Buffer);
        return GCore_Action_StoreToTextBufferA(Message, ptr, size, true, false, Written);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool StoreToCharBuffer(GngPLC.TGngMessage* Message, GngPLC.zz* Buffer, uint* Written, sbyte tag)
    {
        sbyte* ptr;
        uint size = (uint)(*(int*)((byte*)Buffer + 4));
        ptr = (sbyte*)(*(int*)Buffer);
        return GCore_Action_StoreToTextBufferA(Message, ptr, size, false, false, Written);
    }

    /// <summary>
    /// Checks the capacity, then hands off to ReallocWideBuffer, which repeats the check and
    /// converts the char count to bytes.
    /// </summary>
    internal static unsafe void ReserveWideBuffer(GngPLC.aaa* Buffer, uint Size)
    {
        if ((uint)(*(int*)((byte*)Buffer + 4)) < Size)
        {
            ReallocWideBuffer(Buffer, Size);
        }
    }

    /// <summary>
    /// The capacity at offset 4 is a char count, and it is passed unchanged as the wide-text limit.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool StoreToWideBuffer(GngPLC.CGngMessage* Message, GngPLC.aaa* Buffer, uint* Written, sbyte* tag)
    {
        char* ptr;
        uint length = (uint)(*(int*)((byte*)Buffer + 4));
        ptr = (char*)(*(int*)Buffer);
        return GngAct_StoreToTextBufferW(Message, ptr, length, true, false, Written);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool StoreToWideBuffer(GngPLC.CGngMessage* Message, GngPLC.aaa* Buffer, uint* Written, sbyte tag)
    {
        char* ptr;
        uint length = (uint)(*(int*)((byte*)Buffer + 4));
        ptr = (char*)(*(int*)Buffer);
        return GngAct_StoreToTextBufferW(Message, ptr, length, false, false, Written);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool StoreToWideBuffer(GngPLC.TGngMessage* Message, GngPLC.aaa* Buffer, uint* Written, sbyte* tag)
    {
        char* ptr;
        uint length = (uint)(*(int*)((byte*)Buffer + 4));
        ptr = (char*)(*(int*)Buffer);
        return GCore_Action_StoreToTextBufferW(Message, ptr, length, true, false, Written);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool StoreToWideBuffer(GngPLC.TGngMessage* Message, GngPLC.aaa* Buffer, uint* Written, sbyte tag)
    {
        char* ptr;
        uint length = (uint)(*(int*)((byte*)Buffer + 4));
        ptr = (char*)(*(int*)Buffer);
        return GCore_Action_StoreToTextBufferW(Message, ptr, length, false, false, Written);
    }

    /// <summary>
    /// Only grows the string. Current size is read from offset 16, and when Size is not larger
    /// nothing changes.
    /// </summary>
    internal static unsafe void ResizeString(std.eg* Buffer, uint Size)
    {
        uint current = (uint)(*(int*)((byte*)Buffer + 16));
        if (current < Size)
        {
            if (Size <= current)
            {
                czk(Buffer, Size);
            }
            else
            {
                // Example: size 10 and Size 16 pass a shortfall of 6 with 0 to czm.
                czm(Buffer, Size - current, 0);
            }
        }
    }

    /// <summary>
    /// Locates the narrow string's characters. They are inline from offset 0 while the capacity at
    /// offset 20 is below 16, and otherwise reached through the heap pointer stored at offset 0.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool StoreToString(GngPLC.CGngMessage* Message, std.eg* Buffer, uint* Written, sbyte* tag)
    {
        sbyte* ptr;
        // The limit is the current size at offset 16, so the string must already be sized (for
        // example with ResizeString) to leave room.
        uint length = (uint)(*(int*)((byte*)Buffer + 16));
        ptr = (sbyte*)Buffer;
        // Threshold 16 applies to narrow strings. Example: capacity 15 reads inline characters,
        // and capacity 31 follows the pointer.
        if ((uint)(*(int*)((byte*)Buffer + 20)) >= 16u)
        {
            ptr = (sbyte*)(*(int*)Buffer);
        }
        return GngAct_StoreToTextBufferA(Message, ptr, length, true, false, Written);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool StoreToString(GngPLC.CGngMessage* Message, std.eg* Buffer, uint* Written, sbyte tag)
    {
        sbyte* ptr;
        uint length = (uint)(*(int*)((byte*)Buffer + 16));
        ptr = (sbyte*)Buffer;
        if ((uint)(*(int*)((byte*)Buffer + 20)) >= 16u)
        {
            ptr = (sbyte*)(*(int*)Buffer);
        }
        return GngAct_StoreToTextBufferA(Message, ptr, length, false, false, Written);
    }

    /// <summary>
    /// TGngMessage variants repeat the same inline-or-heap lookup before calling
    /// GCore_Action_StoreToTextBufferA.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool StoreToString(GngPLC.TGngMessage* Message, std.eg* Buffer, uint* Written, sbyte* tag)
    {
        sbyte* ptr;
        uint length = (uint)(*(int*)((byte*)Buffer + 16));
        ptr = (sbyte*)Buffer;
        if ((uint)(*(int*)((byte*)Buffer + 20)) >= 16u)
        {
            ptr = (sbyte*)(*(int*)Buffer);
        }
        return GCore_Action_StoreToTextBufferA(Message, ptr, length, true, false, Written);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool StoreToString(GngPLC.TGngMessage* Message, std.eg* Buffer, uint* Written, sbyte tag)
    {
        sbyte* ptr;
        uint length = (uint)(*(int*)((byte*)Buffer + 16));
        ptr = (sbyte*)Buffer;
        if ((uint)(*(int*)((byte*)Buffer + 20)) >= 16u)
        {
            ptr = (sbyte*)(*(int*)Buffer);
        }
        return GCore_Action_StoreToTextBufferA(Message, ptr, length, false, false, Written);
    }

    /// <summary>
    /// Wide counterpart of ResizeString: it only grows, and compares against the size at offset 16.
    /// </summary>
    internal static unsafe void ResizeWString(std.er* Buffer, uint Size)
    {
        uint current = (uint)(*(int*)((byte*)Buffer + 16));
        if (current < Size)
        {
            if (Size <= current)
            {
                ebh(Buffer, Size);
            }
            else
            {
                // Example: size 4 and Size 9 pass 5 and '\0' to ebj.
                ebj(Buffer, Size - current, '\0');
            }
        }
    }

    /// <summary>
    /// Wide strings switch to the heap pointer at capacity 8 rather than 16, because each char is
    /// two bytes. The length at offset 16 is in chars.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool StoreToWString(GngPLC.CGngMessage* Message, std.er* Buffer, uint* Written, sbyte* tag)
    {
        char* ptr;
        uint length = (uint)(*(int*)((byte*)Buffer + 16));
        ptr = (char*)Buffer;
        if ((uint)(*(int*)((byte*)Buffer + 20)) >= 8u)
        {
            ptr = (char*)(*(int*)Buffer);
        }
        return GngAct_StoreToTextBufferW(Message, ptr, length, true, false, Written);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool StoreToWString(GngPLC.CGngMessage* Message, std.er* Buffer, uint* Written, sbyte tag)
    {
        char* ptr;
        uint length = (uint)(*(int*)((byte*)Buffer + 16));
        ptr = (char*)Buffer;
        if ((uint)(*(int*)((byte*)Buffer + 20)) >= 8u)
        {
            ptr = (char*)(*(int*)Buffer);
        }
        return GngAct_StoreToTextBufferW(Message, ptr, length, false, false, Written);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool StoreToWString(GngPLC.TGngMessage* Message, std.er* Buffer, uint* Written, sbyte* tag)
    {
        char* ptr;
        uint length = (uint)(*(int*)((byte*)Buffer + 16));
        ptr = (char*)Buffer;
        if ((uint)(*(int*)((byte*)Buffer + 20)) >= 8u)
        {
            ptr = (char*)(*(int*)Buffer);
        }
        return GCore_Action_StoreToTextBufferW(Message, ptr, length, true, false, Written);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool StoreToWString(GngPLC.TGngMessage* Message, std.er* Buffer, uint* Written, sbyte tag)
    {
        char* ptr;
        uint length = (uint)(*(int*)((byte*)Buffer + 16));
        ptr = (char*)Buffer;
        if ((uint)(*(int*)((byte*)Buffer + 20)) >= 8u)
        {
            ptr = (char*)(*(int*)Buffer);
        }
        return GCore_Action_StoreToTextBufferW(Message, ptr, length, false, false, Written);
    }

    /// <summary>
    /// Returns the element count between two wide-string pointers. Example: addresses 0x100 and
    /// 0x148 differ by 72 bytes, which gives 3.
    /// </summary>
    internal static unsafe int WStringDistance(std.er** _First, std.er** _Last)
    {
        return (*(int*)_Last - *(int*)_First) / 24;
    }

    /// <summary>
    /// Grows a fixed wide buffer. The capacity at offset 4 counts chars, while the block requested
    /// from eng is sized in bytes.
    /// </summary>
    internal static unsafe void ReallocWideBuffer(GngPLC.aaa* self, uint newsize)
    {
        if ((uint)(*(int*)((byte*)self + 4)) < newsize)
        {
            uint bytes;
            uint value = (uint)(*(int*)self);
            if ((int)value != (int)((byte*)self + 8))
            {
                emw(value);
            }
            // Doubling a count above int.MaxValue would overflow 32 bits, so the byte size
            // saturates to uint.MaxValue instead. Example: newsize 100 requests 200 bytes.
            if (newsize <= 2147483647u)
            {
                bytes = newsize << 1;
            }
            else
            {
                bytes = uint.MaxValue;
            }
            *(int*)self = eng(bytes);
            *(int*)((byte*)self + 4) = (int)newsize;
        }
    }

    internal static unsafe uint WideBufferCapacity(GngPLC.aaa* self)
    {
        return (uint)(*(int*)((byte*)self + 4));
    }

    /// <summary>
    /// Address of char i: base plus i*2 bytes, with no bounds check. Example: i = 3 is 6 bytes past
    /// the base.
    /// </summary>
    internal static unsafe char* WideBufferAt(GngPLC.aaa* self, uint i)
    {
        return (char*)((int)(i * 2u) + *(int*)self);
    }

    /// <summary>
    /// Same shape as ReallocWideBuffer but without byte conversion, since narrow sizes already
    /// equal byte counts.
    /// </summary>
    internal static unsafe void ReallocCharBuffer(GngPLC.zz* self, uint newsize)
    {
        if ((uint)(*(int*)((byte*)self + 4)) < newsize)
        {
            uint value = (uint)(*(int*)self);
            if ((int)value != (int)((byte*)self + 8))
            {
                emw(value);
            }
            *(int*)self = eng(newsize);
            *(int*)((byte*)self + 4) = (int)newsize;
        }
    }

    internal static unsafe uint CharBufferCapacity(GngPLC.zz* self)
    {
        return (uint)(*(int*)((byte*)self + 4));
    }

    /// <summary>
    /// Address of byte i from the base pointer, unchecked against the capacity.
    /// </summary>
    internal static unsafe sbyte* CharBufferAt(GngPLC.zz* self, uint i)
    {
        return (sbyte*)(*(int*)self + (int)i);
    }

    internal static unsafe char* WCharVectorAt(std.zy* self, uint _Pos)
    {
        return (char*)((int)(_Pos * 2u) + *(int*)self);
    }

    /// <summary>
    /// Element count is (last - first) &gt;&gt; 1, because each element is a two-byte char.
    /// </summary>
    internal static unsafe uint WCharVectorSize(std.zy* self)
    {
        return (uint)(*(int*)((byte*)self + 4) - *(int*)self >> 1);
    }

    /// <summary>
    /// Stores the vector's address in the reference object's first slot and returns that object.
    /// </summary>
    internal static unsafe std.ad.__l2.zs* InitWCharVectorRef(std.ad.__l2.zs* self, std.zy* _This)
    {
        *(std.zy**)self = _This;
        return self;
    }

    internal static unsafe sbyte* CharVectorAt(std.zx* self, uint _Pos)
    {
        return (sbyte*)(*(int*)self + (int)_Pos);
    }

    internal static unsafe uint CharVectorSize(std.zx* self)
    {
        return (uint)(*(int*)((byte*)self + 4) - *(int*)self);
    }

    internal static unsafe std.ab.__l2.zt* InitCharVectorRef(std.ab.__l2.zt* self, std.zx* _This)
    {
        *(std.zx**)self = _This;
        return self;
    }

    /// <summary>
    /// Byte-buffer counterpart of ReallocCharBuffer with the same inline-storage check at offset 8.
    /// </summary>
    internal static unsafe void ReallocByteBuffer(GngPLC.pn* self, uint newsize)
    {
        if ((uint)(*(int*)((byte*)self + 4)) < newsize)
        {
            uint value = (uint)(*(int*)self);
            if ((int)value != (int)((byte*)self + 8))
            {
                emw(value);
            }
            *(int*)self = eng(newsize);
            *(int*)((byte*)self + 4) = (int)newsize;
        }
    }

    internal static unsafe uint ByteBufferCapacity(GngPLC.pn* self)
    {
        return (uint)(*(int*)((byte*)self + 4));
    }

    internal static unsafe byte* ByteBufferAt(GngPLC.pn* self, uint i)
    {
        return (byte*)(*(int*)self + (int)i);
    }

    internal static unsafe std.ac.__l2.zu* InitByteVectorRef(std.ac.__l2.zu* self, std.os* _This)
    {
        *(std.os**)self = _This;
        return self;
    }

    /// <summary>
    /// Vector slot accessors: first is at offset 0, last at 4 and end of storage at 8. The Ref
    /// variants return the same addresses.
    /// </summary>
    internal static unsafe char** WVecLast(std.aag* self)
    {
        return (char**)((byte*)self + 4);
    }

    internal static unsafe char** WVecFirst(std.aag* self)
    {
        return (char**)self;
    }

    internal static unsafe char** WVecFirstRef(std.aag* self)
    {
        return (char**)self;
    }

    /// <summary>
    /// Narrow vector accessors with the same 0/4/8 slot layout.
    /// </summary>
    internal static unsafe sbyte** CVecLast(std.aah* self)
    {
        return (sbyte**)((byte*)self + 4);
    }

    internal static unsafe sbyte** CVecFirst(std.aah* self)
    {
        return (sbyte**)self;
    }

    internal static unsafe sbyte** CVecFirstRef(std.aah* self)
    {
        return (sbyte**)self;
    }

    /// <summary>
    /// The value and allocator accessors reinterpret the object's own address, so they all point at
    /// offset 0.
    /// </summary>
    internal static unsafe std.aai* WVecValue(std.aag* self)
    {
        return (std.aai*)self;
    }

    internal static unsafe std.aai* WVecValueRef(std.aag* self)
    {
        return (std.aai*)self;
    }

    internal static unsafe std.hf* WVecAllocator(std.aag* self)
    {
        return (std.hf*)self;
    }

    internal static unsafe std.aaj* CVecValue(std.aah* self)
    {
        return (std.aaj*)self;
    }

    internal static unsafe std.aaj* CVecValueRef(std.aah* self)
    {
        return (std.aaj*)self;
    }

    internal static unsafe std.hk* CVecAllocator(std.aah* self)
    {
        return (std.hk*)self;
    }

    /// <summary>
    /// Pair accessors also return the object's own address under another type.
    /// </summary>
    internal static unsafe std.aai* WPairValue(std.aak* self)
    {
        return (std.aai*)self;
    }

    internal static unsafe std.aai* WPairValueRef(std.aak* self)
    {
        return (std.aai*)self;
    }

    internal static unsafe std.hf* WPairAllocator(std.aak* self)
    {
        return (std.hf*)self;
    }

    internal static unsafe std.aaj* CPairValue(std.aal* self)
    {
        return (std.aaj*)self;
    }

    internal static unsafe std.aaj* CPairValueRef(std.aal* self)
    {
        return (std.aaj*)self;
    }

    internal static unsafe std.hk* CPairAllocator(std.aal* self)
    {
        return (std.hk*)self;
    }

    internal static unsafe std.er* UnwrapWString(std.er* _Ptr)
    {
        return _Ptr;
    }

    /// <summary>
    /// Same 24-byte element arithmetic as WStringDistance; the tag only selects this overload.
    /// </summary>
    internal static unsafe int WStringDistanceTagged(std.er** _First, std.er** _Last, std.random_access_iterator_tag tag)
    {
        return (*(int*)_Last - *(int*)_First) / 24;
    }

    /// <summary>
    /// Returns _Src unchanged; offset does not enter the result.
    /// </summary>
    internal static unsafe std.er* RewrapWString(std.er* _Src, int offset)
    {
        return _Src;
    }

    /// <summary>
    /// Moves the iterator by overwriting it with the unwrapped pointer.
    /// </summary>
    internal static unsafe void SeekWStringIterator(std.er** _It, std.er* _UIt)
    {
        *_It = _UIt;
    }

    internal static unsafe char** WVecLastRef(std.aag* self)
    {
        return (char**)((byte*)self + 4);
    }

    internal static unsafe sbyte** CVecLastRef(std.aah* self)
    {
        return (sbyte**)((byte*)self + 4);
    }

    internal static unsafe void WCharVectorConstructRange(std.zy* self, char* first, char* last)
    {
    }

    /// <summary>
    /// Same 1.5x growth rule as WStringVectorGrowTo, measured in chars. The limit is int.MaxValue,
    /// matching WCharVectorMaxSize.
    /// </summary>
    internal static unsafe uint WCharVectorGrowTo(std.zy* self, uint _Newsize)
    {
        // Example: end minus first of 40 bytes is capacity 20, half 10 and grown 30. A request for
        // 25 yields 30.
        uint capacity = (uint)(*(int*)((byte*)self + 8) - *(int*)self >> 1);
        uint half = capacity >> 1;
        if (capacity > 2147483647u - half)
        {
            return _Newsize;
        }
        uint grown = half + capacity;
        return (grown >= _Newsize) ? grown : _Newsize;
    }

    internal static unsafe void WCharVectorAssignRange(std.zy* self, char* _First, char* _Last)
    {
    }

    /// <summary>
    /// Moves chars through CopyWChars, which uses memmove, so overlapping ranges are handled.
    /// </summary>
    internal static unsafe void WCharVectorMove(std.zy* self, char* _First, char* _Last, char* _Dest)
    {
        CopyWChars(_First, _Last, _Dest, (std.hf*)self);
    }

    internal static unsafe uint WCharVectorCapacity(std.zy* self)
    {
        return (uint)(*(int*)((byte*)self + 8) - *(int*)self >> 1);
    }

    /// <summary>
    /// Fixed maximum element count, the same value used by WCharVectorGrowTo's overflow guard.
    /// </summary>
    internal static unsafe uint WCharVectorMaxSize(std.zy* self)
    {
        return 2147483647u;
    }

    internal static unsafe void CharVectorConstructRange(std.zx* self, sbyte* first, sbyte* last)
    {
    }

    /// <summary>
    /// Byte-sized variant of the growth rule. Example: capacity 7 gives half 3 and grown 10, so a
    /// request for 8 yields 10.
    /// </summary>
    internal static unsafe uint CharVectorGrowTo(std.zx* self, uint _Newsize)
    {
        uint capacity = (uint)(*(int*)((byte*)self + 8) - *(int*)self);
        uint half = capacity >> 1;
        if (capacity > 2147483647u - half)
        {
            return _Newsize;
        }
        uint grown = half + capacity;
        return (grown >= _Newsize) ? grown : _Newsize;
    }

    internal static unsafe void CharVectorAssignRange(std.zx* self, sbyte* _First, sbyte* _Last)
    {
    }

    internal static unsafe void CharVectorMove(std.zx* self, sbyte* _First, sbyte* _Last, sbyte* _Dest)
    {
        CopyChars(_First, _Last, _Dest, (std.hk*)self);
    }

    internal static unsafe uint CharVectorCapacity(std.zx* self)
    {
        return (uint)(*(int*)((byte*)self + 8) - *(int*)self);
    }

    internal static unsafe uint CharVectorMaxSize(std.zx* self)
    {
        return 2147483647u;
    }

    /// <summary>
    /// End-of-storage slot at offset 8; capacity computations subtract first from this value.
    /// </summary>
    internal static unsafe char** WVecEnd(std.aag* self)
    {
        return (char**)((byte*)self + 8);
    }

    internal static unsafe char** WVecEndRef(std.aag* self)
    {
        return (char**)((byte*)self + 8);
    }

    internal static unsafe std.hf* WVecAllocatorRef(std.aag* self)
    {
        return (std.hf*)self;
    }

    internal static unsafe void WVecOrphanAll(std.aag* self)
    {
    }

    internal static unsafe sbyte** CVecEnd(std.aah* self)
    {
        return (sbyte**)((byte*)self + 8);
    }

    internal static unsafe sbyte** CVecEndRef(std.aah* self)
    {
        return (sbyte**)((byte*)self + 8);
    }

    internal static unsafe std.hk* CVecAllocatorRef(std.aah* self)
    {
        return (std.hk*)self;
    }

    internal static unsafe void CVecOrphanAll(std.aah* self)
    {
    }

    /// <summary>
    /// Tagged moves behave exactly like their untagged forms.
    /// </summary>
    internal static unsafe void WCharVectorMoveTagged(std.zy* self, char* _First, char* _Last, char* _Dest, std.ci tag)
    {
        CopyWChars(_First, _Last, _Dest, (std.hf*)self);
    }

    internal static unsafe void CharVectorMoveTagged(std.zx* self, sbyte* _First, sbyte* _Last, sbyte* _Dest, std.ci tag)
    {
        CopyChars(_First, _Last, _Dest, (std.hk*)self);
    }

    internal static unsafe std.hf* WPairAllocatorRef(std.aak* self)
    {
        return (std.hf*)self;
    }

    internal static unsafe std.hk* CPairAllocatorRef(std.aal* self)
    {
        return (std.hk*)self;
    }

    /// <summary>
    /// Constructs a wide string at the last pointer (offset 4), then advances last by one 24-byte
    /// element. The caller must already have capacity beyond last.
    /// </summary>
    internal static unsafe void WStringVectorEmplaceLast(std.vb* self, std.er* value)
    {
        euy((std.er*)(*(int*)((byte*)self + 4)), value);
        *(int*)((byte*)self + 4) = *(int*)((byte*)self + 4) + 24;
    }

    internal static unsafe void DestroyWCharRange(char* _First, char* _Last, std.hf* _Al)
    {
    }

    internal static unsafe void DestroyCharRange(sbyte* _First, sbyte* _Last, std.hk* _Al)
    {
    }

    /// <summary>
    /// Copies [_First, _Last) to _Dest with memmove and returns the position just past the copied
    /// data.
    /// </summary>
    internal static unsafe char* CopyWChars(char* _First, char* _Last, char* _Dest, std.hf* _Al)
    {
        // The count is in bytes, not chars. Example: 3 chars are 6 bytes, so the result is _Dest +
        // 3 chars.
        uint count = (uint)((byte*)_Last - (byte*)_First);
        memmove(_Dest, _First, count);
        return (char*)((byte*)_Dest + (int)count);
    }

    /// <summary>
    /// Narrow version: the byte count equals the char count, and the result is _Dest + count.
    /// </summary>
    internal static unsafe sbyte* CopyChars(sbyte* _First, sbyte* _Last, sbyte* _Dest, std.hk* _Al)
    {
        uint count = (uint)((byte*)_Last - (byte*)_First);
        memmove(_Dest, _First, count);
        return (sbyte*)((byte*)_Dest + (int)count);
    }

    internal static unsafe void DestroyWCharRangeTagged(char* first, char* last, std.hf* allocator, std.ci tag)
    {
    }

    internal static unsafe void DestroyCharRangeTagged(sbyte* first, sbyte* last, std.hk* allocator, std.ci tag)
    {
    }

    internal static unsafe char* RewrapWChars(char* _Src, int offset)
    {
        return _Src;
    }

    /// <summary>
    /// Returns self; the category object carries no data read here.
    /// </summary>
    internal static unsafe std._Really_trivial_ptr_iterator_tag* PtrCategoryW(std._Really_trivial_ptr_iterator_tag* self, char** first, char** last)
    {
        return self;
    }

    /// <summary>
    /// Same memmove copy as CopyWChars; the category and tag parameters only select this overload.
    /// </summary>
    internal static unsafe char* CopyWCharsTagged(char* _First, char* _Last, char* _Dest, std.hf* allocator, std._Really_trivial_ptr_iterator_tag category, std.ci tag)
    {
        uint count = (uint)((byte*)_Last - (byte*)_First);
        memmove(_Dest, _First, count);
        return (char*)((byte*)_Dest + (int)count);
    }

    /// <summary>
    /// Overwrites the char iterator with the unwrapped pointer.
    /// </summary>
    internal static unsafe void SeekWCharIterator(char** _It, char* _UIt)
    {
        *_It = _UIt;
    }

    /// <summary>
    /// Narrow rewrap: returns _Src unchanged, as RewrapWChars does.
    /// </summary>
    internal static unsafe sbyte* RewrapChars(sbyte* _Src, int offset)
    {
        return _Src;
    }

    /// <summary>
    /// Narrow counterpart of PtrCategoryW: returns self.
    /// </summary>
    internal static unsafe std._Really_trivial_ptr_iterator_tag* PtrCategoryA(std._Really_trivial_ptr_iterator_tag* self, sbyte** first, sbyte** last)
    {
        return self;
    }
}
