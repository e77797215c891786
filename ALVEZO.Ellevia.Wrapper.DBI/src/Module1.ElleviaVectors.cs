/*
 * Gives pointer-range helpers for contiguous arrays of registry pointers, PLC notification
 * pointers, uints, longs, failover host states, media channel states, ring buffer statistics,
 * search results, server volume infos, GUIDs, char pointers and bytes. Distance helpers divide a
 * byte difference by the element size. Advance helpers add offset times that size to a pointer
 * stored in a slot, reading and writing the slot as a 32-bit int. Copy and move helpers pass the
 * whole byte span to memmove and return the destination end. Search results and ring buffer
 * statistics are instead built one at a time through cvg, cvh, fag, fah, cbi and cbm, and media
 * channel states go to cwh for uninitialized copying.
 */
using System;

internal partial class Module1
{
    /// <summary>
    /// Binds to the C runtime memmove. p0 is the destination, p1 the source, and p2 a byte count
    /// rather than an element count. Source and destination may overlap, so the move helpers below
    /// can slide elements within one buffer.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("msvcrt.dll", EntryPoint = "memmove", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    internal static extern unsafe void* memmove(void* p0, void* p1, uint p2);

    /// <summary>
    /// Returns its argument unchanged. The caller gets back the same pointer, so the state object
    /// is neither copied nor handed over.
    /// </summary>
    internal static unsafe Ellevia.TElleviaMediaChannelState* ForwardMediaChannelState1(Ellevia.TElleviaMediaChannelState* _Arg)
    {
        return _Arg;
    }

    internal static unsafe Ellevia.TDbeRingBufferStatistics* ForwardRingBufferStatistics1(Ellevia.TDbeRingBufferStatistics* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Counts registry pointers by shifting the byte difference right by 2, treating each slot as 4
    /// bytes. A span of 16 bytes gives 16 &gt;&gt; 2 = 4. The tag argument is not read.
    /// </summary>
    internal static unsafe int RegistryPtrDistanceRandomAccess(Ellevia.TElleviaRegistry** _First, Ellevia.TElleviaRegistry** _Last, std.random_access_iterator_tag __unnamed002)
    {
        return (int)((nint)_Last - (nint)_First >> 2);
    }

    /// <summary>
    /// Copies the pointer values in [_First, _Last) to _Dest with a single memmove and returns the
    /// slot just past the last one written. _Al is not read. With 3 entries, Count is 12 and the
    /// result is _Dest plus 12 bytes. An empty range copies nothing and returns _Dest.
    /// </summary>
    internal static unsafe Ellevia.TElleviaRegistry** UninitializedCopyRegistryPtrs(Ellevia.TElleviaRegistry** _First, Ellevia.TElleviaRegistry** _Last, Ellevia.TElleviaRegistry** _Dest, std.tc* _Al)
    {
        // Count is in bytes because memmove works in bytes; it stays a byte count through to the
        // return.
        uint Count = (uint)((nint)_Last - (nint)_First);
        memmove(_Dest, _First, Count);
        // Adding the byte count puts the result one element past the copied block, ready to serve
        // as the new end of the destination.
        return (Ellevia.TElleviaRegistry**)((int)Count + (nint)_Dest);
    }

    /// <summary>
    /// Both arguments point to slots that hold pointers. The slot contents are read as 32-bit ints
    /// and their difference is shifted right by 2, so the result counts elements between the stored
    /// positions, not between the slots.
    /// </summary>
    internal static unsafe int WrappedRegistryPtrDistance(Ellevia.TElleviaRegistry*** _First, Ellevia.TElleviaRegistry*** _Last)
    {
        return *(int*)_Last - *(int*)_First >> 2;
    }

    /// <summary>
    /// Moves the pointer held in *_Where by _Off elements, updating the slot in place. _Off
    /// &lt;&lt; 2 scales elements to bytes, so _Off = 5 adds 20 and _Off = -2 subtracts 8.
    /// </summary>
    internal static unsafe void AdvanceWrappedRegistryPtr(Ellevia.TElleviaRegistry*** _Where, int _Off)
    {
        *(int*)_Where = *(int*)_Where + (_Off << 2);
    }

    /// <summary>
    /// Returns result untouched and ignores both slot arguments; only the type of the returned
    /// pointer carries information.
    /// </summary>
    internal static unsafe std._Really_trivial_ptr_iterator_tag* GetRegistryPtrMoveCategory(std._Really_trivial_ptr_iterator_tag* result, Ellevia.TElleviaRegistry*** _0, Ellevia.TElleviaRegistry*** _1)
    {
        return result;
    }

    /// <summary>
    /// Performs the same bytewise copy as UninitializedCopyRegistryPtrs, reached with the
    /// trivially-copyable tag instead of an allocator. The tag is not read.
    /// </summary>
    internal static unsafe Ellevia.TElleviaRegistry** CopyRegistryPtrsTrivial(Ellevia.TElleviaRegistry** _First, Ellevia.TElleviaRegistry** _Last, Ellevia.TElleviaRegistry** _Dest, std._Trivially_copyable_ptr_iterator_tag __unnamed003)
    {
        uint Count = (uint)((nint)_Last - (nint)_First);
        memmove(_Dest, _First, Count);
        return (Ellevia.TElleviaRegistry**)((int)Count + (nint)_Dest);
    }

    /// <summary>
    /// Search results are stepped in 72-byte units, so the byte difference is divided by 72; a
    /// 216-byte span gives 3. Division is used because 72 is not a power of two and cannot be
    /// reduced to a shift.
    /// </summary>
    internal static unsafe int SearchResultDistanceRandomAccess(Ellevia.TConcurrentSearchResult* _First, Ellevia.TConcurrentSearchResult* _Last, std.random_access_iterator_tag __unnamed002)
    {
        return (int)(((nint)_Last - (nint)_First) / 72);
    }

    /// <summary>
    /// Reads both slots as 32-bit ints and divides their byte difference by 72, matching the step
    /// that AdvanceWrappedSearchResult applies.
    /// </summary>
    internal static unsafe int WrappedSearchResultDistance(Ellevia.TConcurrentSearchResult** _First, Ellevia.TConcurrentSearchResult** _Last)
    {
        return (*(int*)_Last - *(int*)_First) / 72;
    }

    /// <summary>
    /// Adds _Off * 72 bytes to the pointer stored at *_Where; _Off = 2 moves it by 144. The slot is
    /// changed in place and nothing is returned.
    /// </summary>
    internal static unsafe void AdvanceWrappedSearchResult(Ellevia.TConcurrentSearchResult** _Where, int _Off)
    {
        *(int*)_Where = *(int*)_Where + _Off * 72;
    }

    /// <summary>
    /// Builds search results one by one in raw storage and returns the address just past the last
    /// one built. The leading check stops the do-while from running once on an empty range, in
    /// which case _Dest comes back unchanged.
    /// </summary>
    internal static unsafe Ellevia.TConcurrentSearchResult* UninitializedCopySearchResults(Ellevia.TConcurrentSearchResult* _First, Ellevia.TConcurrentSearchResult* _Last, Ellevia.TConcurrentSearchResult* _Dest, std._General_ptr_iterator_tag __unnamed003)
    {
        if (_First != _Last)
        {
            do
            {
                // cvg receives the destination before the source. Both pointers advance only after
                // it returns, so they always refer to the same element index.
                cvg(_Dest, _First);
                _Dest = (Ellevia.TConcurrentSearchResult*)((nint)_Dest + 72);
                _First = (Ellevia.TConcurrentSearchResult*)((nint)_First + 72);
            }
            while (_First != _Last);
        }
        return _Dest;
    }

    /// <summary>
    /// Uses the same 4-byte-slot count as the registry version, applied to PLC notification
    /// pointers; a span of 8 bytes means 2 elements.
    /// </summary>
    internal static unsafe int PlcNotificationPtrDistanceRandomAccess(Ellevia.TElleviaPlcNotification** _First, Ellevia.TElleviaPlcNotification** _Last, std.random_access_iterator_tag __unnamed002)
    {
        return (int)((nint)_Last - (nint)_First >> 2);
    }

    /// <summary>
    /// Copies PLC notification pointers as raw bytes and returns _Dest advanced by that byte count.
    /// _Al is not read, and an empty range returns _Dest.
    /// </summary>
    internal static unsafe Ellevia.TElleviaPlcNotification** UninitializedCopyPlcNotificationPtrs(Ellevia.TElleviaPlcNotification** _First, Ellevia.TElleviaPlcNotification** _Last, Ellevia.TElleviaPlcNotification** _Dest, std.ss* _Al)
    {
        uint Count = (uint)((nint)_Last - (nint)_First);
        memmove(_Dest, _First, Count);
        return (Ellevia.TElleviaPlcNotification**)((int)Count + (nint)_Dest);
    }

    /// <summary>
    /// Subtracts the two stored pointers as 32-bit ints and shifts right by 2 to get an element
    /// count.
    /// </summary>
    internal static unsafe int WrappedPlcNotificationPtrDistance(Ellevia.TElleviaPlcNotification*** _First, Ellevia.TElleviaPlcNotification*** _Last)
    {
        return *(int*)_Last - *(int*)_First >> 2;
    }

    /// <summary>
    /// Advances the stored PLC notification pointer by _Off slots of 4 bytes each, in place.
    /// </summary>
    internal static unsafe void AdvanceWrappedPlcNotificationPtr(Ellevia.TElleviaPlcNotification*** _Where, int _Off)
    {
        *(int*)_Where = *(int*)_Where + (_Off << 2);
    }

    /// <summary>
    /// Returns result as given; the slot arguments are not read.
    /// </summary>
    internal static unsafe std._Really_trivial_ptr_iterator_tag* GetPlcNotificationPtrMoveCategory(std._Really_trivial_ptr_iterator_tag* result, Ellevia.TElleviaPlcNotification*** _0, Ellevia.TElleviaPlcNotification*** _1)
    {
        return result;
    }

    /// <summary>
    /// Does a memmove of the whole byte span and returns the end of the written block; an empty
    /// range returns _Dest.
    /// </summary>
    internal static unsafe Ellevia.TElleviaPlcNotification** CopyPlcNotificationPtrsTrivial(Ellevia.TElleviaPlcNotification** _First, Ellevia.TElleviaPlcNotification** _Last, Ellevia.TElleviaPlcNotification** _Dest, std._Trivially_copyable_ptr_iterator_tag __unnamed003)
    {
        uint Count = (uint)((nint)_Last - (nint)_First);
        memmove(_Dest, _First, Count);
        return (Ellevia.TElleviaPlcNotification**)((int)Count + (nint)_Dest);
    }

    /// <summary>
    /// Each uint takes 4 bytes, so the shift by 2 turns bytes into elements; 40 bytes apart gives
    /// 10.
    /// </summary>
    internal static unsafe int UIntDistanceRandomAccess(uint* _First, uint* _Last, std.random_access_iterator_tag __unnamed002)
    {
        return (int)((nint)_Last - (nint)_First >> 2);
    }

    /// <summary>
    /// Copies the uint block with memmove and returns the position after it; _Al is not read.
    /// </summary>
    internal static unsafe uint* UninitializedCopyUInts(uint* _First, uint* _Last, uint* _Dest, std.qe* _Al)
    {
        uint Count = (uint)((nint)_Last - (nint)_First);
        memmove(_Dest, _First, Count);
        return (uint*)((int)Count + (nint)_Dest);
    }

    /// <summary>
    /// Reads the two stored uint pointers as ints and converts their byte gap to a uint count.
    /// </summary>
    internal static unsafe int WrappedUIntDistance(uint** _First, uint** _Last)
    {
        return *(int*)_Last - *(int*)_First >> 2;
    }

    /// <summary>
    /// Moves the stored uint pointer by _Off elements; _Off = 3 adds 12 bytes.
    /// </summary>
    internal static unsafe void AdvanceWrappedUInt(uint** _Where, int _Off)
    {
        *(int*)_Where = *(int*)_Where + (_Off << 2);
    }

    /// <summary>
    /// Returns result unchanged.
    /// </summary>
    internal static unsafe std._Really_trivial_ptr_iterator_tag* GetUIntMoveCategory(std._Really_trivial_ptr_iterator_tag* result, uint** _0, uint** _1)
    {
        return result;
    }

    /// <summary>
    /// Copies uints bytewise and returns _Dest plus the span length in bytes.
    /// </summary>
    internal static unsafe uint* CopyUIntsTrivial(uint* _First, uint* _Last, uint* _Dest, std._Trivially_copyable_ptr_iterator_tag __unnamed003)
    {
        uint Count = (uint)((nint)_Last - (nint)_First);
        memmove(_Dest, _First, Count);
        return (uint*)((int)Count + (nint)_Dest);
    }

    /// <summary>
    /// long elements are 8 bytes, hence the shift by 3; a 24-byte span is 3 elements.
    /// </summary>
    internal static unsafe int Int64DistanceRandomAccess(long* _First, long* _Last, std.random_access_iterator_tag __unnamed002)
    {
        return (int)((nint)_Last - (nint)_First >> 3);
    }

    /// <summary>
    /// Copies the long block with one memmove; the returned pointer is _Dest plus Count bytes,
    /// which is one past the last long.
    /// </summary>
    internal static unsafe long* UninitializedCopyInt64s(long* _First, long* _Last, long* _Dest, std.qg* _Al)
    {
        uint Count = (uint)((nint)_Last - (nint)_First);
        memmove(_Dest, _First, Count);
        return (long*)((int)Count + (nint)_Dest);
    }

    /// <summary>
    /// Takes the difference of the two stored long pointers and shifts right by 3 to count 8-byte
    /// elements.
    /// </summary>
    internal static unsafe int WrappedInt64Distance(long** _First, long** _Last)
    {
        return *(int*)_Last - *(int*)_First >> 3;
    }

    /// <summary>
    /// _Off &lt;&lt; 3 scales by 8 bytes per long, so _Off = 4 moves the stored pointer by 32.
    /// </summary>
    internal static unsafe void AdvanceWrappedInt64(long** _Where, int _Off)
    {
        *(int*)_Where = *(int*)_Where + (_Off << 3);
    }

    /// <summary>
    /// Returns result untouched.
    /// </summary>
    internal static unsafe std._Really_trivial_ptr_iterator_tag* GetInt64MoveCategory(std._Really_trivial_ptr_iterator_tag* result, long** _0, long** _1)
    {
        return result;
    }

    /// <summary>
    /// Copies longs bytewise; the source and destination may overlap.
    /// </summary>
    internal static unsafe long* CopyInt64sTrivial(long* _First, long* _Last, long* _Dest, std._Trivially_copyable_ptr_iterator_tag __unnamed003)
    {
        uint Count = (uint)((nint)_Last - (nint)_First);
        memmove(_Dest, _First, Count);
        return (long*)((int)Count + (nint)_Dest);
    }

    /// <summary>
    /// Failover host states are stepped in 32-byte units, so the byte difference is shifted right
    /// by 5; 96 bytes gives 3.
    /// </summary>
    internal static unsafe int FailoverHostStateDistanceRandomAccess(Ellevia.TDbeGTectFailoverHostState* _First, Ellevia.TDbeGTectFailoverHostState* _Last, std.random_access_iterator_tag __unnamed002)
    {
        return (int)((nint)_Last - (nint)_First >> 5);
    }

    /// <summary>
    /// Copies failover host states as raw bytes; _Al is not read.
    /// </summary>
    internal static unsafe Ellevia.TDbeGTectFailoverHostState* UninitializedCopyFailoverHostStates(Ellevia.TDbeGTectFailoverHostState* _First, Ellevia.TDbeGTectFailoverHostState* _Last, Ellevia.TDbeGTectFailoverHostState* _Dest, std.sw* _Al)
    {
        uint Count = (uint)((nint)_Last - (nint)_First);
        memmove(_Dest, _First, Count);
        return (Ellevia.TDbeGTectFailoverHostState*)((int)Count + (nint)_Dest);
    }

    /// <summary>
    /// Counts 32-byte failover host states between the two stored pointers.
    /// </summary>
    internal static unsafe int WrappedFailoverHostStateDistance(Ellevia.TDbeGTectFailoverHostState** _First, Ellevia.TDbeGTectFailoverHostState** _Last)
    {
        return *(int*)_Last - *(int*)_First >> 5;
    }

    /// <summary>
    /// Multiplies by 32 where the distance helper shifts by 5. Both scale by the same element size,
    /// so advancing by 3 and then measuring gives 3 back.
    /// </summary>
    internal static unsafe void AdvanceWrappedFailoverHostState(Ellevia.TDbeGTectFailoverHostState** _Where, int _Off)
    {
        *(int*)_Where = *(int*)_Where + _Off * 32;
    }

    /// <summary>
    /// Returns result as passed.
    /// </summary>
    internal static unsafe std._Really_trivial_ptr_iterator_tag* GetFailoverHostStateMoveCategory(std._Really_trivial_ptr_iterator_tag* result, Ellevia.TDbeGTectFailoverHostState** _0, Ellevia.TDbeGTectFailoverHostState** _1)
    {
        return result;
    }

    /// <summary>
    /// Copies with a single memmove and returns the end of the copied block.
    /// </summary>
    internal static unsafe Ellevia.TDbeGTectFailoverHostState* CopyFailoverHostStatesTrivial(Ellevia.TDbeGTectFailoverHostState* _First, Ellevia.TDbeGTectFailoverHostState* _Last, Ellevia.TDbeGTectFailoverHostState* _Dest, std._Trivially_copyable_ptr_iterator_tag __unnamed003)
    {
        uint Count = (uint)((nint)_Last - (nint)_First);
        memmove(_Dest, _First, Count);
        return (Ellevia.TDbeGTectFailoverHostState*)((int)Count + (nint)_Dest);
    }

    /// <summary>
    /// Media channel states are 48-byte units here; a 144-byte span gives 3.
    /// </summary>
    internal static unsafe int MediaChannelStateDistanceRandomAccess(Ellevia.TElleviaMediaChannelState* _First, Ellevia.TElleviaMediaChannelState* _Last, std.random_access_iterator_tag __unnamed002)
    {
        return (int)(((nint)_Last - (nint)_First) / 48);
    }

    /// <summary>
    /// Unlike the memmove copies above, this passes the range, destination and _Al to cwh together
    /// with two tag locals, and returns whatever cwh returns.
    /// </summary>
    internal static unsafe Ellevia.TElleviaMediaChannelState* UninitializedCopyMediaChannelStates(Ellevia.TElleviaMediaChannelState* _First, Ellevia.TElleviaMediaChannelState* _Last, Ellevia.TElleviaMediaChannelState* _Dest, std.su* _Al)
    {
        std._Unused_parameter __unnamed00;
        std._General_ptr_iterator_tag __unnamed01;
        return cwh(_First, _Last, _Dest, _Al, __unnamed01, __unnamed00);
    }

    /// <summary>
    /// Divides the byte gap between the two stored pointers by 48.
    /// </summary>
    internal static unsafe int WrappedMediaChannelStateDistance(Ellevia.TElleviaMediaChannelState** _First, Ellevia.TElleviaMediaChannelState** _Last)
    {
        return (*(int*)_Last - *(int*)_First) / 48;
    }

    /// <summary>
    /// Adds _Off * 48 bytes to the stored pointer; _Off = 2 adds 96.
    /// </summary>
    internal static unsafe void AdvanceWrappedMediaChannelState(Ellevia.TElleviaMediaChannelState** _Where, int _Off)
    {
        *(int*)_Where = *(int*)_Where + _Off * 48;
    }

    /// <summary>
    /// Returns the trivially-copyable tag pointer unchanged, whereas the other category getters
    /// here deal in the really-trivial tag.
    /// </summary>
    internal static unsafe std._Trivially_copyable_ptr_iterator_tag* GetMediaChannelStateCopyCategory(std._Trivially_copyable_ptr_iterator_tag* result, Ellevia.TElleviaMediaChannelState** _0, Ellevia.TElleviaMediaChannelState** _1)
    {
        return result;
    }

    /// <summary>
    /// Uses a plain memmove copy for media channel states, reached through the trivially-copyable
    /// tag, while uninitialized copying of the same type goes through cwh.
    /// </summary>
    internal static unsafe Ellevia.TElleviaMediaChannelState* CopyMediaChannelStatesTrivial(Ellevia.TElleviaMediaChannelState* _First, Ellevia.TElleviaMediaChannelState* _Last, Ellevia.TElleviaMediaChannelState* _Dest, std._Trivially_copyable_ptr_iterator_tag __unnamed003)
    {
        uint Count = (uint)((nint)_Last - (nint)_First);
        memmove(_Dest, _First, Count);
        return (Ellevia.TElleviaMediaChannelState*)((int)Count + (nint)_Dest);
    }

    /// <summary>
    /// Ring buffer statistics are stepped in 24 bytes; a 72-byte span is 3 elements.
    /// </summary>
    internal static unsafe int RingBufferStatisticsDistanceRandomAccess(Ellevia.TDbeRingBufferStatistics* _First, Ellevia.TDbeRingBufferStatistics* _Last, std.random_access_iterator_tag __unnamed002)
    {
        return (int)(((nint)_Last - (nint)_First) / 24);
    }

    /// <summary>
    /// Divides the byte gap between the stored pointers by 24.
    /// </summary>
    internal static unsafe int WrappedRingBufferStatisticsDistance(Ellevia.TDbeRingBufferStatistics** _First, Ellevia.TDbeRingBufferStatistics** _Last)
    {
        return (*(int*)_Last - *(int*)_First) / 24;
    }

    /// <summary>
    /// Advances the stored pointer by _Off * 24 bytes.
    /// </summary>
    internal static unsafe void AdvanceWrappedRingBufferStatistics(Ellevia.TDbeRingBufferStatistics** _Where, int _Off)
    {
        *(int*)_Where = *(int*)_Where + _Off * 24;
    }

    /// <summary>
    /// Builds ring buffer statistics one at a time through cvh, stepping both pointers by 24, and
    /// returns the end of the built range. An empty range returns _Dest.
    /// </summary>
    internal static unsafe Ellevia.TDbeRingBufferStatistics* UninitializedCopyRingBufferStatistics(Ellevia.TDbeRingBufferStatistics* _First, Ellevia.TDbeRingBufferStatistics* _Last, Ellevia.TDbeRingBufferStatistics* _Dest, std._General_ptr_iterator_tag __unnamed003)
    {
        if (_First != _Last)
        {
            do
            {
                // cvh takes the destination first and the source second, as cvg does in the
                // search-result loop.
                cvh(_Dest, _First);
                _Dest = (Ellevia.TDbeRingBufferStatistics*)((nint)_Dest + 24);
                _First = (Ellevia.TDbeRingBufferStatistics*)((nint)_First + 24);
            }
            while (_First != _Last);
        }
        return _Dest;
    }

    /// <summary>
    /// Server volume infos are 3704-byte units; a span of 7408 bytes gives 2.
    /// </summary>
    internal static unsafe int ServerVolumeInfoDistanceRandomAccess(Ellevia.TElleviaServerVolumeInfo* _First, Ellevia.TElleviaServerVolumeInfo* _Last, std.random_access_iterator_tag __unnamed002)
    {
        return (int)(((nint)_Last - (nint)_First) / 3704);
    }

    /// <summary>
    /// Copies server volume infos bytewise; two elements make a 7408-byte memmove.
    /// </summary>
    internal static unsafe Ellevia.TElleviaServerVolumeInfo* UninitializedCopyServerVolumeInfos(Ellevia.TElleviaServerVolumeInfo* _First, Ellevia.TElleviaServerVolumeInfo* _Last, Ellevia.TElleviaServerVolumeInfo* _Dest, std.tp* _Al)
    {
        uint Count = (uint)((nint)_Last - (nint)_First);
        memmove(_Dest, _First, Count);
        return (Ellevia.TElleviaServerVolumeInfo*)((int)Count + (nint)_Dest);
    }

    /// <summary>
    /// Divides the stored pointers' byte gap by 3704 to count server volume infos.
    /// </summary>
    internal static unsafe int WrappedServerVolumeInfoDistance(Ellevia.TElleviaServerVolumeInfo** _First, Ellevia.TElleviaServerVolumeInfo** _Last)
    {
        return (*(int*)_Last - *(int*)_First) / 3704;
    }

    /// <summary>
    /// Moves the stored pointer by _Off * 3704 bytes.
    /// </summary>
    internal static unsafe void AdvanceWrappedServerVolumeInfo(Ellevia.TElleviaServerVolumeInfo** _Where, int _Off)
    {
        *(int*)_Where = *(int*)_Where + _Off * 3704;
    }

    /// <summary>
    /// Returns result unchanged.
    /// </summary>
    internal static unsafe std._Really_trivial_ptr_iterator_tag* GetServerVolumeInfoMoveCategory(std._Really_trivial_ptr_iterator_tag* result, Ellevia.TElleviaServerVolumeInfo** _0, Ellevia.TElleviaServerVolumeInfo** _1)
    {
        return result;
    }

    /// <summary>
    /// Copies with memmove and returns _Dest plus the byte span.
    /// </summary>
    internal static unsafe Ellevia.TElleviaServerVolumeInfo* CopyServerVolumeInfosTrivial(Ellevia.TElleviaServerVolumeInfo* _First, Ellevia.TElleviaServerVolumeInfo* _Last, Ellevia.TElleviaServerVolumeInfo* _Dest, std._Trivially_copyable_ptr_iterator_tag __unnamed003)
    {
        uint Count = (uint)((nint)_Last - (nint)_First);
        memmove(_Dest, _First, Count);
        return (Ellevia.TElleviaServerVolumeInfo*)((int)Count + (nint)_Dest);
    }

    /// <summary>
    /// Returns _Arg as is.
    /// </summary>
    internal static unsafe Ellevia.TVCADataInW* ForwardVcaDataInW(Ellevia.TVCADataInW* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Constructs a TVCADataInW at _Ptr from _Val. aur receives both pointers viewed as
    /// TVCADataInBase, and the int at byte offset 120 is then copied on its own. The first
    /// parameter is not read.
    /// </summary>
    internal static unsafe void ConstructVcaDataInW(std.ph* __unnamed000, Ellevia.TVCADataInW* _Ptr, Ellevia.TVCADataInW* _Val)
    {
        aur((Ellevia.TVCADataInBase*)_Ptr, (Ellevia.TVCADataInBase*)_Val);
        *(int*)((nint)_Ptr + 120) = *(int*)((nint)_Val + 120);
    }

    /// <summary>
    /// Passes the string object at _Ptr to aod; the first parameter is ignored.
    /// </summary>
    internal static unsafe void DestroyWString(std.qu* __unnamed000, std.er* _Ptr)
    {
        aod(_Ptr);
    }

    /// <summary>
    /// Moves char pointers with memmove, so the range may slide within one buffer in either
    /// direction; returns _Dest plus the byte length.
    /// </summary>
    internal static unsafe char** MoveWCharPtrs(char** _First, char** _Last, char** _Dest)
    {
        uint Count = (uint)((nint)_Last - (nint)_First);
        memmove(_Dest, _First, Count);
        return (char**)((int)Count + (nint)_Dest);
    }

    /// <summary>
    /// The byte span covers whole _GUID values, so the returned _GUID pointer lands just past the
    /// last moved GUID.
    /// </summary>
    internal static unsafe _GUID* MoveGuids(_GUID* _First, _GUID* _Last, _GUID* _Dest)
    {
        uint Count = (uint)((nint)_Last - (nint)_First);
        memmove(_Dest, _First, Count);
        return (_GUID*)((int)Count + (nint)_Dest);
    }

    /// <summary>
    /// Moves registry pointers bytewise and returns the new end.
    /// </summary>
    internal static unsafe Ellevia.TElleviaRegistry** MoveRegistryPtrs(Ellevia.TElleviaRegistry** _First, Ellevia.TElleviaRegistry** _Last, Ellevia.TElleviaRegistry** _Dest)
    {
        uint Count = (uint)((nint)_Last - (nint)_First);
        memmove(_Dest, _First, Count);
        return (Ellevia.TElleviaRegistry**)((int)Count + (nint)_Dest);
    }

    /// <summary>
    /// Appends a search result. The int at byte offset 4 of _This is used as the end pointer, fag
    /// constructs the element there from _Src, and the end is then bumped by 72 bytes. Nothing here
    /// checks capacity, so the caller must ensure there is room for one more element. Because the
    /// bump follows fag, an exception from fag leaves the end unchanged.
    /// </summary>
    internal static unsafe void SearchResultVectorEmplaceLast1(std.vh* _This, Ellevia.TConcurrentSearchResult* _Src)
    {
        fag(*(int*)((nint)_This + 4), _Src);
        *(int*)((nint)_This + 4) = *(int*)((nint)_This + 4) + 72;
    }

    /// <summary>
    /// Moves PLC notification pointers bytewise, allowing overlap.
    /// </summary>
    internal static unsafe Ellevia.TElleviaPlcNotification** MovePlcNotificationPtrs(Ellevia.TElleviaPlcNotification** _First, Ellevia.TElleviaPlcNotification** _Last, Ellevia.TElleviaPlcNotification** _Dest)
    {
        uint Count = (uint)((nint)_Last - (nint)_First);
        memmove(_Dest, _First, Count);
        return (Ellevia.TElleviaPlcNotification**)((int)Count + (nint)_Dest);
    }

    /// <summary>
    /// Moves uints bytewise and returns the end of the moved block.
    /// </summary>
    internal static unsafe uint* MoveUInts(uint* _First, uint* _Last, uint* _Dest)
    {
        uint Count = (uint)((nint)_Last - (nint)_First);
        memmove(_Dest, _First, Count);
        return (uint*)((int)Count + (nint)_Dest);
    }

    /// <summary>
    /// Moves longs bytewise; 3 longs make a 24-byte memmove.
    /// </summary>
    internal static unsafe long* MoveInt64s(long* _First, long* _Last, long* _Dest)
    {
        uint Count = (uint)((nint)_Last - (nint)_First);
        memmove(_Dest, _First, Count);
        return (long*)((int)Count + (nint)_Dest);
    }

    /// <summary>
    /// Moves failover host states with a single memmove.
    /// </summary>
    internal static unsafe Ellevia.TDbeGTectFailoverHostState* MoveFailoverHostStates(Ellevia.TDbeGTectFailoverHostState* _First, Ellevia.TDbeGTectFailoverHostState* _Last, Ellevia.TDbeGTectFailoverHostState* _Dest)
    {
        uint Count = (uint)((nint)_Last - (nint)_First);
        memmove(_Dest, _First, Count);
        return (Ellevia.TDbeGTectFailoverHostState*)((int)Count + (nint)_Dest);
    }

    /// <summary>
    /// Appends ring buffer statistics: fah builds the element at the end pointer stored at offset
    /// 4, then that end moves by 24 bytes. The caller must supply spare capacity.
    /// </summary>
    internal static unsafe void RingBufferStatisticsVectorEmplaceLast1(std.vd* _This, Ellevia.TDbeRingBufferStatistics* _Src)
    {
        fah(*(int*)((nint)_This + 4), _Src);
        *(int*)((nint)_This + 4) = *(int*)((nint)_This + 4) + 24;
    }

    /// <summary>
    /// Moves server volume infos bytewise.
    /// </summary>
    internal static unsafe Ellevia.TElleviaServerVolumeInfo* MoveServerVolumeInfos(Ellevia.TElleviaServerVolumeInfo* _First, Ellevia.TElleviaServerVolumeInfo* _Last, Ellevia.TElleviaServerVolumeInfo* _Dest)
    {
        uint Count = (uint)((nint)_Last - (nint)_First);
        memmove(_Dest, _First, Count);
        return (Ellevia.TElleviaServerVolumeInfo*)((int)Count + (nint)_Dest);
    }

    /// <summary>
    /// For bytes the element count equals the byte count, so a 10-byte range moves 10 and returns
    /// _Dest + 10.
    /// </summary>
    internal static unsafe byte* MoveBytes(byte* _First, byte* _Last, byte* _Dest)
    {
        uint Count = (uint)((nint)_Last - (nint)_First);
        memmove(_Dest, _First, Count);
        return (byte*)((int)Count + (nint)_Dest);
    }

    /// <summary>
    /// Works like SearchResultVectorEmplaceLast1 but constructs through cbi instead of fag.
    /// </summary>
    internal static unsafe void SearchResultVectorEmplaceLast2(std.vh* _This, Ellevia.TConcurrentSearchResult* _Src)
    {
        cbi(*(int*)((nint)_This + 4), _Src);
        *(int*)((nint)_This + 4) = *(int*)((nint)_This + 4) + 72;
    }

    /// <summary>
    /// Works like RingBufferStatisticsVectorEmplaceLast1 but constructs through cbm instead of fah.
    /// </summary>
    internal static unsafe void RingBufferStatisticsVectorEmplaceLast2(std.vd* _This, Ellevia.TDbeRingBufferStatistics* _Src)
    {
        cbm(*(int*)((nint)_This + 4), _Src);
        *(int*)((nint)_This + 4) = *(int*)((nint)_This + 4) + 24;
    }

    /// <summary>
    /// Assigns _Val into the existing object at _This with the same two steps as
    /// ConstructVcaDataInW. It returns _This so the result can be used as an lvalue chain.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName()]
    internal static unsafe Ellevia.TVCADataInW* AssignVcaDataInW(Ellevia.TVCADataInW* _This, Ellevia.TVCADataInW* _Val)
    {
        aur((Ellevia.TVCADataInBase*)_This, (Ellevia.TVCADataInBase*)_Val);
        *(int*)((nint)_This + 120) = *(int*)((nint)_Val + 120);
        return _This;
    }

    /// <summary>
    /// Returns _Ptr unchanged.
    /// </summary>
    internal static unsafe Ellevia.PluginSettingsResolution* UnfancyPluginSettingsResolution(Ellevia.PluginSettingsResolution* _Ptr)
    {
        return _Ptr;
    }

    /// <summary>
    /// Reads two stored registry pointers as ints and shifts their difference by 2; the tag is not
    /// read.
    /// </summary>
    internal static unsafe int WrappedRegistryPtrDistanceRandomAccess(Ellevia.TElleviaRegistry*** _First, Ellevia.TElleviaRegistry*** _Last, std.random_access_iterator_tag __unnamed002)
    {
        return *(int*)_Last - *(int*)_First >> 2;
    }

    /// <summary>
    /// None of the allocator, tag and std.ci parameters is read. The copy is one memmove of the
    /// byte span.
    /// </summary>
    internal static unsafe Ellevia.TElleviaRegistry** UninitializedCopyRegistryPtrsTrivial(Ellevia.TElleviaRegistry** _First, Ellevia.TElleviaRegistry** _Last, Ellevia.TElleviaRegistry** _Dest, std.tc* __unnamed003, std._Really_trivial_ptr_iterator_tag __unnamed004, std.ci __unnamed005)
    {
        uint Count = (uint)((nint)_Last - (nint)_First);
        memmove(_Dest, _First, Count);
        return (Ellevia.TElleviaRegistry**)((int)Count + (nint)_Dest);
    }

    /// <summary>
    /// Advances the stored registry pointer by _Off four-byte slots.
    /// </summary>
    internal static unsafe void AdvanceWrappedRegistryPtrRandomAccess(Ellevia.TElleviaRegistry*** _Where, int _Off, std.random_access_iterator_tag __unnamed002)
    {
        *(int*)_Where = *(int*)_Where + (_Off << 2);
    }

    /// <summary>
    /// Copies registry pointers bytewise and returns the end of the destination block.
    /// </summary>
    internal static unsafe Ellevia.TElleviaRegistry** CopyRegistryPtrsUnchecked(Ellevia.TElleviaRegistry** _First, Ellevia.TElleviaRegistry** _Last, Ellevia.TElleviaRegistry** _Dest)
    {
        uint Count = (uint)((nint)_Last - (nint)_First);
        memmove(_Dest, _First, Count);
        return (Ellevia.TElleviaRegistry**)((int)Count + (nint)_Dest);
    }

    /// <summary>
    /// Divides the stored pointers' gap by 72.
    /// </summary>
    internal static unsafe int WrappedSearchResultDistanceRandomAccess(Ellevia.TConcurrentSearchResult** _First, Ellevia.TConcurrentSearchResult** _Last, std.random_access_iterator_tag __unnamed002)
    {
        return (*(int*)_Last - *(int*)_First) / 72;
    }

    /// <summary>
    /// Adds _Off * 72 bytes to the stored search-result pointer.
    /// </summary>
    internal static unsafe void AdvanceWrappedSearchResultRandomAccess(Ellevia.TConcurrentSearchResult** _Where, int _Off, std.random_access_iterator_tag __unnamed002)
    {
        *(int*)_Where = *(int*)_Where + _Off * 72;
    }

    /// <summary>
    /// Counts PLC notification slots between the two stored pointers.
    /// </summary>
    internal static unsafe int WrappedPlcNotificationPtrDistanceRandomAccess(Ellevia.TElleviaPlcNotification*** _First, Ellevia.TElleviaPlcNotification*** _Last, std.random_access_iterator_tag __unnamed002)
    {
        return *(int*)_Last - *(int*)_First >> 2;
    }

    /// <summary>
    /// Copies bytewise, ignoring the extra parameters.
    /// </summary>
    internal static unsafe Ellevia.TElleviaPlcNotification** UninitializedCopyPlcNotificationPtrsTrivial(Ellevia.TElleviaPlcNotification** _First, Ellevia.TElleviaPlcNotification** _Last, Ellevia.TElleviaPlcNotification** _Dest, std.ss* __unnamed003, std._Really_trivial_ptr_iterator_tag __unnamed004, std.ci __unnamed005)
    {
        uint Count = (uint)((nint)_Last - (nint)_First);
        memmove(_Dest, _First, Count);
        return (Ellevia.TElleviaPlcNotification**)((int)Count + (nint)_Dest);
    }

    /// <summary>
    /// Advances by _Off four-byte slots.
    /// </summary>
    internal static unsafe void AdvanceWrappedPlcNotificationPtrRandomAccess(Ellevia.TElleviaPlcNotification*** _Where, int _Off, std.random_access_iterator_tag __unnamed002)
    {
        *(int*)_Where = *(int*)_Where + (_Off << 2);
    }

    /// <summary>
    /// Copies PLC notification pointers with memmove.
    /// </summary>
    internal static unsafe Ellevia.TElleviaPlcNotification** CopyPlcNotificationPtrsUnchecked(Ellevia.TElleviaPlcNotification** _First, Ellevia.TElleviaPlcNotification** _Last, Ellevia.TElleviaPlcNotification** _Dest)
    {
        uint Count = (uint)((nint)_Last - (nint)_First);
        memmove(_Dest, _First, Count);
        return (Ellevia.TElleviaPlcNotification**)((int)Count + (nint)_Dest);
    }

    /// <summary>
    /// Shifts the stored uint pointers' difference by 2.
    /// </summary>
    internal static unsafe int WrappedUIntDistanceRandomAccess(uint** _First, uint** _Last, std.random_access_iterator_tag __unnamed002)
    {
        return *(int*)_Last - *(int*)_First >> 2;
    }

    /// <summary>
    /// Copies uints bytewise, ignoring the extra parameters.
    /// </summary>
    internal static unsafe uint* UninitializedCopyUIntsTrivial(uint* _First, uint* _Last, uint* _Dest, std.qe* __unnamed003, std._Really_trivial_ptr_iterator_tag __unnamed004, std.ci __unnamed005)
    {
        uint Count = (uint)((nint)_Last - (nint)_First);
        memmove(_Dest, _First, Count);
        return (uint*)((int)Count + (nint)_Dest);
    }

    /// <summary>
    /// Moves the stored uint pointer by _Off * 4 bytes.
    /// </summary>
    internal static unsafe void AdvanceWrappedUIntRandomAccess(uint** _Where, int _Off, std.random_access_iterator_tag __unnamed002)
    {
        *(int*)_Where = *(int*)_Where + (_Off << 2);
    }

    /// <summary>
    /// Copies uints with one memmove.
    /// </summary>
    internal static unsafe uint* CopyUIntsUnchecked(uint* _First, uint* _Last, uint* _Dest)
    {
        uint Count = (uint)((nint)_Last - (nint)_First);
        memmove(_Dest, _First, Count);
        return (uint*)((int)Count + (nint)_Dest);
    }

    /// <summary>
    /// Shifts by 3 to count 8-byte longs.
    /// </summary>
    internal static unsafe int WrappedInt64DistanceRandomAccess(long** _First, long** _Last, std.random_access_iterator_tag __unnamed002)
    {
        return *(int*)_Last - *(int*)_First >> 3;
    }

    /// <summary>
    /// Copies longs bytewise.
    /// </summary>
    internal static unsafe long* UninitializedCopyInt64sTrivial(long* _First, long* _Last, long* _Dest, std.qg* __unnamed003, std._Really_trivial_ptr_iterator_tag __unnamed004, std.ci __unnamed005)
    {
        uint Count = (uint)((nint)_Last - (nint)_First);
        memmove(_Dest, _First, Count);
        return (long*)((int)Count + (nint)_Dest);
    }

    /// <summary>
    /// Moves the stored pointer by _Off * 8 bytes.
    /// </summary>
    internal static unsafe void AdvanceWrappedInt64RandomAccess(long** _Where, int _Off, std.random_access_iterator_tag __unnamed002)
    {
        *(int*)_Where = *(int*)_Where + (_Off << 3);
    }

    /// <summary>
    /// Copies longs and returns the end.
    /// </summary>
    internal static unsafe long* CopyInt64sUnchecked(long* _First, long* _Last, long* _Dest)
    {
        uint Count = (uint)((nint)_Last - (nint)_First);
        memmove(_Dest, _First, Count);
        return (long*)((int)Count + (nint)_Dest);
    }

    /// <summary>
    /// Shifts by 5 to count 32-byte failover host states.
    /// </summary>
    internal static unsafe int WrappedFailoverHostStateDistanceRandomAccess(Ellevia.TDbeGTectFailoverHostState** _First, Ellevia.TDbeGTectFailoverHostState** _Last, std.random_access_iterator_tag __unnamed002)
    {
        return *(int*)_Last - *(int*)_First >> 5;
    }

    /// <summary>
    /// Copies failover host states bytewise.
    /// </summary>
    internal static unsafe Ellevia.TDbeGTectFailoverHostState* UninitializedCopyFailoverHostStatesTrivial(Ellevia.TDbeGTectFailoverHostState* _First, Ellevia.TDbeGTectFailoverHostState* _Last, Ellevia.TDbeGTectFailoverHostState* _Dest, std.sw* __unnamed003, std._Really_trivial_ptr_iterator_tag __unnamed004, std.ci __unnamed005)
    {
        uint Count = (uint)((nint)_Last - (nint)_First);
        memmove(_Dest, _First, Count);
        return (Ellevia.TDbeGTectFailoverHostState*)((int)Count + (nint)_Dest);
    }

    /// <summary>
    /// Advances by _Off * 32 bytes.
    /// </summary>
    internal static unsafe void AdvanceWrappedFailoverHostStateRandomAccess(Ellevia.TDbeGTectFailoverHostState** _Where, int _Off, std.random_access_iterator_tag __unnamed002)
    {
        *(int*)_Where = *(int*)_Where + _Off * 32;
    }

    /// <summary>
    /// Copies failover host states with memmove.
    /// </summary>
    internal static unsafe Ellevia.TDbeGTectFailoverHostState* CopyFailoverHostStatesUnchecked(Ellevia.TDbeGTectFailoverHostState* _First, Ellevia.TDbeGTectFailoverHostState* _Last, Ellevia.TDbeGTectFailoverHostState* _Dest)
    {
        uint Count = (uint)((nint)_Last - (nint)_First);
        memmove(_Dest, _First, Count);
        return (Ellevia.TDbeGTectFailoverHostState*)((int)Count + (nint)_Dest);
    }

    /// <summary>
    /// Divides the byte gap by 48.
    /// </summary>
    internal static unsafe int WrappedMediaChannelStateDistanceRandomAccess(Ellevia.TElleviaMediaChannelState** _First, Ellevia.TElleviaMediaChannelState** _Last, std.random_access_iterator_tag __unnamed002)
    {
        return (*(int*)_Last - *(int*)_First) / 48;
    }

    /// <summary>
    /// Advances by _Off * 48 bytes.
    /// </summary>
    internal static unsafe void AdvanceWrappedMediaChannelStateRandomAccess(Ellevia.TElleviaMediaChannelState** _Where, int _Off, std.random_access_iterator_tag __unnamed002)
    {
        *(int*)_Where = *(int*)_Where + _Off * 48;
    }

    /// <summary>
    /// Copies media channel states bytewise, unlike the cwh path used for uninitialized copying.
    /// </summary>
    internal static unsafe Ellevia.TElleviaMediaChannelState* CopyMediaChannelStatesUnchecked(Ellevia.TElleviaMediaChannelState* _First, Ellevia.TElleviaMediaChannelState* _Last, Ellevia.TElleviaMediaChannelState* _Dest)
    {
        uint Count = (uint)((nint)_Last - (nint)_First);
        memmove(_Dest, _First, Count);
        return (Ellevia.TElleviaMediaChannelState*)((int)Count + (nint)_Dest);
    }

    /// <summary>
    /// Divides the byte gap by 24.
    /// </summary>
    internal static unsafe int WrappedRingBufferStatisticsDistanceRandomAccess(Ellevia.TDbeRingBufferStatistics** _First, Ellevia.TDbeRingBufferStatistics** _Last, std.random_access_iterator_tag __unnamed002)
    {
        return (*(int*)_Last - *(int*)_First) / 24;
    }

    /// <summary>
    /// Advances by _Off * 24 bytes.
    /// </summary>
    internal static unsafe void AdvanceWrappedRingBufferStatisticsRandomAccess(Ellevia.TDbeRingBufferStatistics** _Where, int _Off, std.random_access_iterator_tag __unnamed002)
    {
        *(int*)_Where = *(int*)_Where + _Off * 24;
    }

    /// <summary>
    /// Divides the byte gap by 3704.
    /// </summary>
    internal static unsafe int WrappedServerVolumeInfoDistanceRandomAccess(Ellevia.TElleviaServerVolumeInfo** _First, Ellevia.TElleviaServerVolumeInfo** _Last, std.random_access_iterator_tag __unnamed002)
    {
        return (*(int*)_Last - *(int*)_First) / 3704;
    }

    /// <summary>
    /// Copies server volume infos bytewise, ignoring the extra parameters.
    /// </summary>
    internal static unsafe Ellevia.TElleviaServerVolumeInfo* UninitializedCopyServerVolumeInfosTrivial(Ellevia.TElleviaServerVolumeInfo* _First, Ellevia.TElleviaServerVolumeInfo* _Last, Ellevia.TElleviaServerVolumeInfo* _Dest, std.tp* __unnamed003, std._Really_trivial_ptr_iterator_tag __unnamed004, std.ci __unnamed005)
    {
        uint Count = (uint)((nint)_Last - (nint)_First);
        memmove(_Dest, _First, Count);
        return (Ellevia.TElleviaServerVolumeInfo*)((int)Count + (nint)_Dest);
    }

    /// <summary>
    /// Advances by _Off * 3704 bytes.
    /// </summary>
    internal static unsafe void AdvanceWrappedServerVolumeInfoRandomAccess(Ellevia.TElleviaServerVolumeInfo** _Where, int _Off, std.random_access_iterator_tag __unnamed002)
    {
        *(int*)_Where = *(int*)_Where + _Off * 3704;
    }

    /// <summary>
    /// Copies server volume infos with memmove.
    /// </summary>
    internal static unsafe Ellevia.TElleviaServerVolumeInfo* CopyServerVolumeInfosUnchecked(Ellevia.TElleviaServerVolumeInfo* _First, Ellevia.TElleviaServerVolumeInfo* _Last, Ellevia.TElleviaServerVolumeInfo* _Dest)
    {
        uint Count = (uint)((nint)_Last - (nint)_First);
        memmove(_Dest, _First, Count);
        return (Ellevia.TElleviaServerVolumeInfo*)((int)Count + (nint)_Dest);
    }

    /// <summary>
    /// Returns _Arg unchanged.
    /// </summary>
    internal static unsafe Ellevia.PluginSettingsResolution* ForwardPluginSettingsResolution(Ellevia.PluginSettingsResolution* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Returns _Arg unchanged.
    /// </summary>
    internal static unsafe Ellevia.TMetaDataMOSXMLValueFilter* ForwardMOSXMLValueFilter(Ellevia.TMetaDataMOSXMLValueFilter* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Returns _Arg unchanged.
    /// </summary>
    internal static unsafe Ellevia.TConcurrentSearchResult* ForwardSearchResult1(Ellevia.TConcurrentSearchResult* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Builds a search result at _Ptr from _Val through fag; the first parameter is not read.
    /// </summary>
    internal static unsafe void ConstructSearchResult1(std.so* __unnamed000, Ellevia.TConcurrentSearchResult* _Ptr, Ellevia.TConcurrentSearchResult* _Val)
    {
        fag(_Ptr, _Val);
    }

    internal static unsafe Ellevia.TElleviaMediaChannelState* ForwardMediaChannelState2(Ellevia.TElleviaMediaChannelState* _Arg)
    {
        return _Arg;
    }

    internal static unsafe Ellevia.TDbeRingBufferStatistics* ForwardRingBufferStatistics2(Ellevia.TDbeRingBufferStatistics* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Builds ring buffer statistics at _Ptr from _Val through fah; the first parameter is not
    /// read.
    /// </summary>
    internal static unsafe void ConstructRingBufferStatistics1(std.te* __unnamed000, Ellevia.TDbeRingBufferStatistics* _Ptr, Ellevia.TDbeRingBufferStatistics* _Val)
    {
        fah(_Ptr, _Val);
    }

    internal static unsafe Ellevia.TConcurrentSearchResult* ForwardSearchResult2(Ellevia.TConcurrentSearchResult* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Builds a search result through cbi instead of fag.
    /// </summary>
    internal static unsafe void ConstructSearchResult2(std.so* __unnamed000, Ellevia.TConcurrentSearchResult* _Ptr, Ellevia.TConcurrentSearchResult* _Val)
    {
        cbi(_Ptr, _Val);
    }

    internal static unsafe Ellevia.TDbeRingBufferStatistics* ForwardRingBufferStatistics3(Ellevia.TDbeRingBufferStatistics* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Builds ring buffer statistics through cbm instead of fah.
    /// </summary>
    internal static unsafe void ConstructRingBufferStatistics2(std.te* __unnamed000, Ellevia.TDbeRingBufferStatistics* _Ptr, Ellevia.TDbeRingBufferStatistics* _Val)
    {
        cbm(_Ptr, _Val);
    }

    /// <summary>
    /// Constructs through cbi at the stored end, then advances that end by 72 bytes; capacity must
    /// already exist.
    /// </summary>
    internal static unsafe void SearchResultVectorEmplaceLast3(std.vh* _This, Ellevia.TConcurrentSearchResult* _Src)
    {
        cbi(*(int*)((nint)_This + 4), _Src);
        *(int*)((nint)_This + 4) = *(int*)((nint)_This + 4) + 72;
    }

    /// <summary>
    /// Constructs through cbm at the stored end, then advances it by 24 bytes.
    /// </summary>
    internal static unsafe void RingBufferStatisticsVectorEmplaceLast3(std.vd* _This, Ellevia.TDbeRingBufferStatistics* _Src)
    {
        cbm(*(int*)((nint)_This + 4), _Src);
        *(int*)((nint)_This + 4) = *(int*)((nint)_This + 4) + 24;
    }

    /// <summary>
    /// Copies the value of ahu into ahs.
    /// </summary>
    internal static unsafe void InitializeStateE()
    {
        ahs = ahu;
    }

    /// <summary>
    /// Copies the value of ahx into ahw.
    /// </summary>
    internal static unsafe void InitializeStateF()
    {
        ahw = ahx;
    }

    internal static unsafe void ReplaceWideAllocator(std.gs* _This, std.hf* _Al)
    {
    }

    internal static unsafe void ReplaceNarrowAllocator(std.gt* _This, std.hk* _Al)
    {
    }

    /// <summary>
    /// Returns the string pointer unchanged.
    /// </summary>
    internal static unsafe std.er* ForwardWideStringValue(std.er* _Val)
    {
        return _Val;
    }

    internal static unsafe std.hb* ForwardNarrowVal(std.hb* _Val)
    {
        return _Val;
    }

    internal static unsafe std.eg* ForwardNarrowStringValue(std.eg* _Val)
    {
        return _Val;
    }

    internal static unsafe std.eg* ForwardNarrowString(std.eg* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Returns the allocator pointer unchanged.
    /// </summary>
    internal static unsafe std.hk* MoveNarrowAllocator(std.hk* _Arg)
    {
        return _Arg;
    }
}
