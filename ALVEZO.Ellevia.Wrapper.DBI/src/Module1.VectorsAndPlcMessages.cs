/*
 * Static helpers that work on raw native memory at fixed byte offsets, and thin forwarders to
 * native PLC message functions. Most pointer helpers treat contiguous arrays as start/end
 * addresses: 16-byte GUIDs, 2-byte wide characters or 24-byte string objects. They turn byte
 * differences into element counts and copy whole ranges with one memmove. The wide-string helpers
 * read the size at offset 16 and the capacity at offset 20, and they find the character buffer
 * from that capacity. The string backout helpers only work in order: init, then emplace, then
 * release.
 */
using System;
using System.Runtime.InteropServices;

internal partial class Module1
{
	/// <summary>
	/// Sets up a wide-char vector as three 32-bit slots: start at 0, current end at 4 and capacity
	/// end at 8. All three are zeroed first, so a zero request returns false with an empty vector.
	/// Otherwise the start and current end both point at the new buffer, and the capacity end sits
	/// _Newcapacity*2 bytes past it; a request for 10 characters gives buffer+20. Requests above
	/// 2147483647 call dpr before the allocation.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool WCharVectorBuy(std.oz* vector, uint _Newcapacity)
	{
		*(int*)vector = 0;
		*(int*)((nint)vector + 4) = 0;
		*(int*)((nint)vector + 8) = 0;
		if (_Newcapacity == 0u)
		{
			return false;
		}
		if (_Newcapacity > 2147483647u)
		{
			Module1.dpr();
		}
		ushort* buffer = Module1.dsd((std.tg*)vector, _Newcapacity);
		*(int*)vector = (int)buffer;
		*(int*)((nint)vector + 4) = (int)buffer;
		*(int*)((nint)vector + 8) = (int)((int)_Newcapacity * 2 + (nint)buffer);
		return true;
	}

	/// <summary>
	/// The body is empty, so the range and allocator are left exactly as they were.
	/// </summary>
	internal static unsafe void DestroyGuidRange(_GUID** first, _GUID** last, std.de allocator)
	{
	}

	/// <summary>
	/// The byte difference shifted right by 4 divides by the 16-byte GUID size; addresses 48 bytes
	/// apart give 3.
	/// </summary>
	internal static unsafe int GuidDistance(_GUID* _First, _GUID* _Last)
	{
		return (int)((nint)_Last - (nint)_First >> 4);
	}

	/// <summary>
	/// Forwards to UninitializedCopyGuids, reinterpreting the vector pointer as its allocator
	/// argument; the result is one past the last GUID written.
	/// </summary>
	internal static unsafe _GUID* GuidVectorUninitializedCopy(std.ow* vector, _GUID* _First, _GUID* _Last, _GUID* _Dest)
	{
		return Module1.UninitializedCopyGuids(_First, _Last, _Dest, (std.ru*)vector);
	}

	/// <summary>
	/// Moves forward by _Off whole GUIDs (16 bytes each); a negative _Off moves back.
	/// </summary>
	internal static unsafe _GUID* AdvanceGuidPointer(_GUID* _First, int _Off)
	{
		return (_GUID*)(_Off * 16 + (nint)_First);
	}

	/// <summary>
	/// count is in bytes, not elements, and memmove tolerates overlapping ranges. Copying 3 GUIDs
	/// moves 48 bytes and returns _Dest+48, the slot just past the copy.
	/// </summary>
	internal static unsafe _GUID* CopyGuids(_GUID* _First, _GUID* _Last, _GUID* _Dest)
	{
		uint count = (uint)((nint)_Last - (nint)_First);
		Module1.memmove(_Dest, _First, count);
		return (_GUID*)((int)count + (nint)_Dest);
	}

	/// <summary>
	/// Halves the byte difference to count 2-byte characters; 10 bytes apart gives 5.
	/// </summary>
	internal static unsafe int WCharDistance(ushort* _First, ushort* _Last)
	{
		return (int)((nint)_Last - (nint)_First >> 1);
	}

	/// <summary>
	/// Same pattern as the GUID version: forwards to UninitializedCopyWChars and returns the end of
	/// the written range.
	/// </summary>
	internal static unsafe ushort* WCharVectorUninitializedCopy(std.oz* vector, ushort* _First, ushort* _Last, ushort* _Dest)
	{
		return Module1.UninitializedCopyWChars(_First, _Last, _Dest, (std.tg*)vector);
	}

	/// <summary>
	/// Offsets by _Off characters, i.e. _Off*2 bytes.
	/// </summary>
	internal static unsafe ushort* AdvanceWCharPointer(ushort* _First, int _Off)
	{
		return (ushort*)(_Off * 2 + (nint)_First);
	}

	/// <summary>
	/// Byte-count copy via memmove; returns the address just past the last character written in
	/// _Dest.
	/// </summary>
	internal static unsafe ushort* CopyWChars(ushort* _First, ushort* _Last, ushort* _Dest)
	{
		uint count = (uint)((nint)_Last - (nint)_First);
		Module1.memmove(_Dest, _First, count);
		return (ushort*)((int)count + (nint)_Dest);
	}

	/// <summary>
	/// Identical to CopyWChars; because memmove is used, source and destination may overlap.
	/// </summary>
	internal static unsafe ushort* MoveWChars(ushort* _First, ushort* _Last, ushort* _Dest)
	{
		uint count = (uint)((nint)_Last - (nint)_First);
		Module1.memmove(_Dest, _First, count);
		return (ushort*)((int)count + (nint)_Dest);
	}

	/// <summary>
	/// Identity: the plain pointer is returned as is.
	/// </summary>
	internal static unsafe Gng.TGngArchiveLevelClassic* UnfancyArchiveLevelClassic(Gng.TGngArchiveLevelClassic* _Ptr)
	{
		return _Ptr;
	}

	/// <summary>
	/// Reads the stored addresses out of both wrapped pointers and shifts their difference right by
	/// 4.
	/// </summary>
	internal static unsafe int ArchiveLevelClassicDistance(Gng.TGngArchiveLevelClassic** _First, Gng.TGngArchiveLevelClassic** _Last, std.random_access_iterator_tag tag)
	{
		return *(int*)_Last - *(int*)_First >> 4;
	}

	internal static unsafe Gng.TGngArchiveLevelClassic* SeekArchiveLevelClassic(Gng.TGngArchiveLevelClassic* _Src, int offset)
	{
		return _Src;
	}

	/// <summary>
	/// Returns the category tag it was given; first and dest are ignored.
	/// </summary>
	internal static unsafe std._Trivially_copyable_ptr_iterator_tag* GetArchiveLevelClassicCopyCategory(std._Trivially_copyable_ptr_iterator_tag* category, Gng.TGngArchiveLevelClassic** first, Gng.TGngArchiveLevelClassic** dest)
	{
		return category;
	}

	/// <summary>
	/// Writes the raw address _UIt back into the wrapped iterator slot at *_It.
	/// </summary>
	internal static unsafe void SeekArchiveLevelClassicWrapped(Gng.TGngArchiveLevelClassic** _It, Gng.TGngArchiveLevelClassic* _UIt)
	{
		*(int*)_It = (int)_UIt;
	}

	/// <summary>
	/// Identity for the string element pointer.
	/// </summary>
	internal static unsafe std.eg* UnfancyStringPointer(std.eg* _Ptr)
	{
		return _Ptr;
	}

	/// <summary>
	/// String elements are 24 bytes each, so the byte gap is divided by 24; 72 bytes apart gives 3.
	/// </summary>
	internal static unsafe int StringPointerDistance(std.eg** _First, std.eg** _Last, std.random_access_iterator_tag tag)
	{
		return (*(int*)_Last - *(int*)_First) / 24;
	}

	internal static unsafe std.eg* SeekStringPointer(std.eg* _Src, int offset)
	{
		return _Src;
	}

	/// <summary>
	/// Stores _UIt into the wrapped iterator slot.
	/// </summary>
	internal static unsafe void SeekStringPointerWrapped(std.eg** _It, std.eg* _UIt)
	{
		*(int*)_It = (int)_UIt;
	}

	/// <summary>
	/// Copies the current end (slot 4) into the start slot (slot 0) and returns it. The two slots
	/// are then equal, so the recorded range is empty and the constructed elements stay with the
	/// caller.
	/// </summary>
	internal static unsafe std.eg* ReleaseStringBackout(std.ym* backout)
	{
		int last = *(int*)((nint)backout + 4);
		*(int*)backout = last;
		return (std.eg*)last;
	}

	/// <summary>
	/// Starts a backout record with start and end both at _Dest (an empty range) and keeps the
	/// allocator in slot 8. EmplaceStringBackout then grows the end one 24-byte element at a time.
	/// </summary>
	internal static unsafe std.ym* InitStringBackout(std.ym* backout, std.eg* _Dest, std.xg* _Al_)
	{
		*(int*)backout = (int)_Dest;
		*(int*)((nint)backout + 4) = (int)_Dest;
		*(int*)((nint)backout + 8) = (int)_Al_;
		return backout;
	}

	/// <summary>
	/// Identity conversions for several native record types follow; each returns its argument.
	/// </summary>
	internal static unsafe Gng.TGngArchiveLevelFLTM* UnfancyArchiveLevelFLTM(Gng.TGngArchiveLevelFLTM* _Ptr)
	{
		return _Ptr;
	}

	internal static unsafe Gng.TGngSetupWriteRequest* UnfancySetupWriteRequest(Gng.TGngSetupWriteRequest* _Ptr)
	{
		return _Ptr;
	}

	internal static unsafe Gng.TGngSetupReadRequest* UnfancySetupReadRequest(Gng.TGngSetupReadRequest* _Ptr)
	{
		return _Ptr;
	}

	/// <summary>
	/// Returns the argument unchanged.
	/// </summary>
	internal static unsafe Gng.TGngArchiveLevelClassic* ForwardArchiveLevelClassic(Gng.TGngArchiveLevelClassic* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Same 16-byte division as GuidDistance; the tag only selects this overload.
	/// </summary>
	internal static unsafe int GuidDistanceRandomAccess(_GUID* _First, _GUID* _Last, std.random_access_iterator_tag tag)
	{
		return (int)((nint)_Last - (nint)_First >> 4);
	}

	/// <summary>
	/// Copies the GUIDs with one memmove; _Al is not used. Returns _Dest plus the byte count.
	/// </summary>
	internal static unsafe _GUID* UninitializedCopyGuids(_GUID* _First, _GUID* _Last, _GUID* _Dest, std.ru* _Al)
	{
		uint count = (uint)((nint)_Last - (nint)_First);
		Module1.memmove(_Dest, _First, count);
		return (_GUID*)((int)count + (nint)_Dest);
	}

	/// <summary>
	/// Operates on pointers to pointers: it dereferences both, then divides the byte gap by 16.
	/// </summary>
	internal static unsafe int WrappedGuidDistance(_GUID** _First, _GUID** _Last)
	{
		return *(int*)_Last - *(int*)_First >> 4;
	}

	/// <summary>
	/// Advances the stored pointer in place by _Off*16 bytes; _Off=2 moves it 32 bytes.
	/// </summary>
	internal static unsafe void AdvanceWrappedGuid(_GUID** _Where, int _Off)
	{
		*(int*)_Where += _Off * 16;
	}

	/// <summary>
	/// Returns the tag passed in; the iterator arguments are unused.
	/// </summary>
	internal static unsafe std._Really_trivial_ptr_iterator_tag* GetGuidMoveCategory(std._Really_trivial_ptr_iterator_tag* category, _GUID** first, _GUID** dest)
	{
		return category;
	}

	/// <summary>
	/// Byte-wise memmove of the GUID range; the tag only picks the overload.
	/// </summary>
	internal static unsafe _GUID* CopyGuidsTrivial(_GUID* _First, _GUID* _Last, _GUID* _Dest, std._Trivially_copyable_ptr_iterator_tag tag)
	{
		uint count = (uint)((nint)_Last - (nint)_First);
		Module1.memmove(_Dest, _First, count);
		return (_GUID*)((int)count + (nint)_Dest);
	}

	/// <summary>
	/// Byte gap shifted right by 1 to count 2-byte characters.
	/// </summary>
	internal static unsafe int WCharDistanceRandomAccess(ushort* _First, ushort* _Last, std.random_access_iterator_tag tag)
	{
		return (int)((nint)_Last - (nint)_First >> 1);
	}

	/// <summary>
	/// Bulk copy of the character range with memmove; the allocator argument is unused.
	/// </summary>
	internal static unsafe ushort* UninitializedCopyWChars(ushort* _First, ushort* _Last, ushort* _Dest, std.tg* _Al)
	{
		uint count = (uint)((nint)_Last - (nint)_First);
		Module1.memmove(_Dest, _First, count);
		return (ushort*)((int)count + (nint)_Dest);
	}

	/// <summary>
	/// Dereferences both wrapped pointers and halves the byte difference.
	/// </summary>
	internal static unsafe int WrappedWCharDistance(ushort** _First, ushort** _Last)
	{
		return *(int*)_Last - *(int*)_First >> 1;
	}

	/// <summary>
	/// Shifts _Off left by 1 to turn characters into bytes, then adds the result to the stored
	/// pointer.
	/// </summary>
	internal static unsafe void AdvanceWrappedWChar(ushort** _Where, int _Off)
	{
		*(int*)_Where += _Off << 1;
	}

	/// <summary>
	/// Returns the tag argument unchanged.
	/// </summary>
	internal static unsafe std._Really_trivial_ptr_iterator_tag* GetWCharMoveCategory(std._Really_trivial_ptr_iterator_tag* category, ushort** first, ushort** dest)
	{
		return category;
	}

	/// <summary>
	/// memmove-based copy; returns the end of the destination range.
	/// </summary>
	internal static unsafe ushort* CopyWCharsTrivial(ushort* _First, ushort* _Last, ushort* _Dest, std._Trivially_copyable_ptr_iterator_tag tag)
	{
		uint count = (uint)((nint)_Last - (nint)_First);
		Module1.memmove(_Dest, _First, count);
		return (ushort*)((int)count + (nint)_Dest);
	}

	/// <summary>
	/// Constructs a string at the current end of the backout range using euz and value, then moves
	/// the end forward 24 bytes. The end moves only after euz has returned.
	/// </summary>
	internal static unsafe void EmplaceStringBackout(std.ym* backout, std.eg* value)
	{
		Module1.euz((std.eg*)*(int*)((nint)backout + 4), value);
		*(int*)((nint)backout + 4) = *(int*)((nint)backout + 4) + 24;
	}

	/// <summary>
	/// Wrapped GUID distance, the same 16-byte division as WrappedGuidDistance.
	/// </summary>
	internal static unsafe int WrappedGuidDistanceRandomAccess(_GUID** _First, _GUID** _Last, std.random_access_iterator_tag tag)
	{
		return *(int*)_Last - *(int*)_First >> 4;
	}

	/// <summary>
	/// Only _First, _Last and _Dest are used; the bytes are moved in one memmove.
	/// </summary>
	internal static unsafe _GUID* UninitializedCopyGuidsTrivial(_GUID* _First, _GUID* _Last, _GUID* _Dest, std.ru* allocator, std._Really_trivial_ptr_iterator_tag category, std.ci tag)
	{
		uint count = (uint)((nint)_Last - (nint)_First);
		Module1.memmove(_Dest, _First, count);
		return (_GUID*)((int)count + (nint)_Dest);
	}

	/// <summary>
	/// Moves the stored GUID pointer by _Off elements of 16 bytes.
	/// </summary>
	internal static unsafe void AdvanceWrappedGuidRandomAccess(_GUID** _Where, int _Off, std.random_access_iterator_tag tag)
	{
		*(int*)_Where += _Off * 16;
	}

	/// <summary>
	/// Same memmove copy as CopyGuids, returning _Dest advanced by the byte count.
	/// </summary>
	internal static unsafe _GUID* CopyGuidsUnchecked(_GUID* _First, _GUID* _Last, _GUID* _Dest)
	{
		uint count = (uint)((nint)_Last - (nint)_First);
		Module1.memmove(_Dest, _First, count);
		return (_GUID*)((int)count + (nint)_Dest);
	}

	/// <summary>
	/// Halves the gap between the two stored character pointers.
	/// </summary>
	internal static unsafe int WrappedWCharDistanceRandomAccess(ushort** _First, ushort** _Last, std.random_access_iterator_tag tag)
	{
		return *(int*)_Last - *(int*)_First >> 1;
	}

	/// <summary>
	/// One memmove for the whole character range; allocator and tags are ignored.
	/// </summary>
	internal static unsafe ushort* UninitializedCopyWCharsTrivial(ushort* _First, ushort* _Last, ushort* _Dest, std.tg* allocator, std._Really_trivial_ptr_iterator_tag category, std.ci tag)
	{
		uint count = (uint)((nint)_Last - (nint)_First);
		Module1.memmove(_Dest, _First, count);
		return (ushort*)((int)count + (nint)_Dest);
	}

	/// <summary>
	/// Adds _Off&lt;&lt;1 bytes to the stored character pointer.
	/// </summary>
	internal static unsafe void AdvanceWrappedWCharRandomAccess(ushort** _Where, int _Off, std.random_access_iterator_tag tag)
	{
		*(int*)_Where += _Off << 1;
	}

	/// <summary>
	/// Copies the characters with memmove and returns the end of the copy.
	/// </summary>
	internal static unsafe ushort* CopyWCharsUnchecked(ushort* _First, ushort* _Last, ushort* _Dest)
	{
		uint count = (uint)((nint)_Last - (nint)_First);
		Module1.memmove(_Dest, _First, count);
		return (ushort*)((int)count + (nint)_Dest);
	}

	/// <summary>
	/// Returns its argument unchanged.
	/// </summary>
	internal static unsafe Gng.TGngArchiveLevelClassic* MoveArchiveLevelClassic(Gng.TGngArchiveLevelClassic* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Copies the static aix into aiv.
	/// </summary>
	internal static unsafe void InitializeGuidCopy1()
	{
		Module1.aiv = Module1.aix;
	}

	/// <summary>
	/// Copies the static aja into aiz.
	/// </summary>
	internal static unsafe void InitializeGuidCopy2()
	{
		Module1.aiz = Module1.aja;
	}

	/// <summary>
	/// The first int is set to 24, which matches the bytes this method writes (offsets 0 through
	/// 23). The three ints and the long after it are zeroed.
	/// </summary>
	internal static unsafe Gng.TLiveStreamDescriptor* InitLiveStreamDescriptor(Gng.TLiveStreamDescriptor* descriptor)
	{
		*(int*)descriptor = 24;
		*(int*)((nint)descriptor + 4) = 0;
		*(int*)((nint)descriptor + 8) = 0;
		*(int*)((nint)descriptor + 12) = 0;
		*(long*)((nint)descriptor + 16) = 0L;
		return descriptor;
	}

	/// <summary>
	/// Stamps 24 into the first int, matching the span written (offsets 0 through 23). The fields
	/// after it are zeroed at widths 4, 4, 4, 1, 1, 2 and 4 bytes.
	/// </summary>
	internal static unsafe Gng.TLiveStreamParameter* InitLiveStreamParameter(Gng.TLiveStreamParameter* parameter)
	{
		*(int*)parameter = 24;
		*(int*)((nint)parameter + 4) = 0;
		*(int*)((nint)parameter + 8) = 0;
		*(int*)((nint)parameter + 12) = 0;
		*(sbyte*)((nint)parameter + 16) = 0;
		*(sbyte*)((nint)parameter + 17) = 0;
		*(short*)((nint)parameter + 18) = 0;
		*(int*)((nint)parameter + 20) = 0;
		return parameter;
	}

	/// <summary>
	/// True only for the values 4, 9 and 11.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsVscInFirstGroup(byte VSC)
	{
		if (VSC != 4 && VSC != 9 && VSC != 11)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// True only for the values 7, 8 and 10; it shares no value with IsVscInFirstGroup.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsVscInSecondGroup(byte VSC)
	{
		if (VSC != 7 && VSC != 8 && VSC != 10)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Registers eab with _atexit_m so that it runs at exit.
	/// </summary>
	internal static unsafe void RegisterFirstExitHandler()
	{
		Module1._atexit_m(&Module1.eab);
	}

	/// <summary>
	/// All four doubles (offsets 0, 8, 16, 24) get the same value, built from one fixed 64-bit
	/// pattern. The fields are written last to first.
	/// </summary>
	internal static unsafe void InitRectFloat(Gng.TVCARectFloat* rect)
	{
		*(double*)((nint)rect + 24) = System.BitConverter.Int64BitsToDouble(9221120237041090560L);
		*(double*)((nint)rect + 16) = System.BitConverter.Int64BitsToDouble(9221120237041090560L);
		*(double*)((nint)rect + 8) = System.BitConverter.Int64BitsToDouble(9221120237041090560L);
		*(double*)rect = System.BitConverter.Int64BitsToDouble(9221120237041090560L);
	}

	/// <summary>
	/// Field order is left, top, right, bottom at offsets 0, 8, 16, 24.
	/// </summary>
	internal static unsafe void InitRectFloatWithBounds(Gng.TVCARectFloat* rect, double ALeft, double ATop, double ARight, double ABottom)
	{
		*(double*)rect = ALeft;
		*(double*)((nint)rect + 8) = ATop;
		*(double*)((nint)rect + 16) = ARight;
		*(double*)((nint)rect + 24) = ABottom;
	}

	/// <summary>
	/// Writes 16, the span set here (offsets 0 through 15), into the first int and zeroes the other
	/// three.
	/// </summary>
	internal static unsafe void InitPlcActionData(Gng.TGngPlcActionData* data)
	{
		*(int*)data = 16;
		*(int*)((nint)data + 4) = 0;
		*(int*)((nint)data + 8) = 0;
		*(int*)((nint)data + 12) = 0;
	}

	/// <summary>
	/// Same writes as InitPlcActionData, but it returns the pointer so the call can be chained.
	/// </summary>
	internal static unsafe Gng.TGngPlcActionData* ConstructPlcActionData(Gng.TGngPlcActionData* data)
	{
		*(int*)data = 16;
		*(int*)((nint)data + 4) = 0;
		*(int*)((nint)data + 8) = 0;
		*(int*)((nint)data + 12) = 0;
		return data;
	}

	/// <summary>
	/// Casts the untyped pointer to a notification and passes it to the native destroy call.
	/// </summary>
	internal static unsafe void DestroyPlcNotification(void* Ptr)
	{
		Module1.GngPLC_Notification_Destroy((Gng.TGngPlcNotification*)Ptr);
	}

	/// <summary>
	/// A false result from the native getter calls eby; no status is returned to the caller. The
	/// five getters that follow use the same pattern.
	/// </summary>
	internal static unsafe void GetPlcActionData(Gng.TGngPlcNotification* notification, Gng.TGngPlcActionData* Data)
	{
		if (!Module1.GngPLC_Notification_GetActionData(notification, Data))
		{
			Module1.eby();
		}
	}

	internal static unsafe void GetPlcEventData(Gng.TGngPlcNotification* notification, Gng.TGngPlcEventData* Data)
	{
		if (!Module1.GngPLC_Notification_GetEventData(notification, Data))
		{
			Module1.eby();
		}
	}

	internal static unsafe void GetPlcBlockingFilterData(Gng.TGngPlcNotification* notification, Gng.TGngPlcBlockingFilterData* Data)
	{
		if (!Module1.GngPLC_Notification_GetBlockingFilterData(notification, Data))
		{
			Module1.eby();
		}
	}

	internal static unsafe void GetPlcTourData(Gng.TGngPlcNotification* notification, Gng.TGngPlcTourData* Data)
	{
		if (!Module1.GngPLC_Notification_GetTourData(notification, Data))
		{
			Module1.eby();
		}
	}

	internal static unsafe void GetPlcCycleData(Gng.TGngPlcNotification* notification, Gng.TGngPlcCycleData* Data)
	{
		if (!Module1.GngPLC_Notification_GetCycleData(notification, Data))
		{
			Module1.eby();
		}
	}

	internal static unsafe void GetPlcTimerData(Gng.TGngPlcNotification* notification, Gng.TGngPlcTimerData* Data)
	{
		if (!Module1.GngPLC_Notification_GetTimerData(notification, Data))
		{
			Module1.eby();
		}
	}

	/// <summary>
	/// Copies the two leading ints and the 8 bytes at offset 8 field by field. The header at offset
	/// 16 is assigned through eap and the data set at offset 64 through auo, rather than copied as
	/// raw bytes.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal static unsafe Gng.TGngPlcEventData* AssignPlcEventData(Gng.TGngPlcEventData* target, Gng.TGngPlcEventData* source)
	{
		*(int*)target = *(int*)source;
		*(int*)((nint)target + 4) = *(int*)((nint)source + 4);
		*(byte*)((nint)target + 8) = *(byte*)((nint)source + 8);
		*(long*)((nint)target + 8) = *(long*)((nint)source + 8);
		Module1.eap((Gng.TGngPlcEventHeader*)((nint)target + 16), (Gng.TGngPlcEventHeader*)((nint)source + 16));
		Module1.auo((Gng.TGngPlcEventDataSet*)((nint)target + 64), (Gng.TGngPlcEventDataSet*)((nint)source + 64));
		return target;
	}

	/// <summary>
	/// The shared base part goes through faj, then the int at offset 120 is copied on its own.
	/// </summary>
	internal static unsafe Gng.TVCADataInW* AssignVcaDataInW(Gng.TVCADataInW* target, Gng.TVCADataInW* source)
	{
		Module1.faj((Gng.TVCADataInBase*)target, (Gng.TVCADataInBase*)source);
		*(int*)((nint)target + 120) = *(int*)((nint)source + 120);
		return target;
	}

	/// <summary>
	/// Writes _C into _N consecutive 2-byte slots and returns the original start. When _N is 0,
	/// nothing is written.
	/// </summary>
	internal unsafe static char* wmemset(char* _S, [MarshalAs(UnmanagedType.U2)] char _C, uint _N)
	{
		char* ptr = _S;
		if (_N > 0u)
		{
			do
			{
				*(ushort*)ptr = _C;
				ptr = (char*)((nint)ptr + 2);
				_N--;
			}
			while (_N > 0u);
		}
		return _S;
	}

	/// <summary>
	/// Copies the static ajk into aji.
	/// </summary>
	internal static unsafe void InitializeGuidCopy3()
	{
		Module1.aji = Module1.ajk;
	}

	/// <summary>
	/// Copies the static ajn into ajm.
	/// </summary>
	internal static unsafe void InitializeGuidCopy4()
	{
		Module1.ajm = Module1.ajn;
	}

	/// <summary>
	/// The wide string's length lives at offset 16; zero means empty.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool WStringIsEmpty(std.er* str)
	{
		return *(int*)((nint)str + 16) == 0;
	}

	/// <summary>
	/// Shrinking or keeping the same size goes through WStringSetSize. Growing asks ebj for the
	/// missing count of _Ch, so length 5 resized to 8 calls ebj with 3.
	/// </summary>
	internal static unsafe void WStringResize(std.er* str, uint _Newsize, [MarshalAs(UnmanagedType.U2)] char _Ch)
	{
		uint length = (uint)(*(int*)((nint)str + 16));
		if (_Newsize <= length)
		{
			Module1.WStringSetSize(str, _Newsize);
		}
		else
		{
			Module1.ebj(str, _Newsize - length, _Ch);
		}
	}

	/// <summary>
	/// When the capacity at offset 20 is 8 or more, the characters are on the heap at the pointer
	/// in the first slot. Otherwise they sit inline at the start of the object. The returned
	/// address is data+_Off*2, and _Off is not compared with the length.
	/// </summary>
	internal static unsafe char* WStringAt(std.er* str, uint _Off)
	{
		char* data = (char*)str;
		if (8u <= (uint)(*(int*)((nint)str + 20)))
		{
			data = (char*)*(int*)str;
		}
		return (char*)((int)(_Off * 2u) + (nint)data);
	}

	/// <summary>
	/// Sets the length to 0, which also writes a terminating zero at index 0.
	/// </summary>
	internal static unsafe void WStringClear(std.er* str)
	{
		Module1.WStringSetSize(str, 0u);
	}

	/// <summary>
	/// Stores the new length, then finds the data the same way as WStringAt and writes a 0
	/// character at index _Newsize. _Newsize must not exceed the capacity, so that slot is inside
	/// the buffer.
	/// </summary>
	internal static unsafe void WStringSetSize(std.er* str, uint _Newsize)
	{
		*(int*)((nint)str + 16) = (int)_Newsize;
		char* data = (char*)str;
		if (8u <= (uint)(*(int*)((nint)str + 20)))
		{
			data = (char*)*(int*)str;
		}
		*(short*)((int)(_Newsize * 2u) + (nint)data) = 0;
	}

	/// <summary>
	/// Reads the length at offset 16.
	/// </summary>
	internal static unsafe uint WStringLength(std.er* str)
	{
		return (uint)(*(int*)((nint)str + 16));
	}

	/// <summary>
	/// Fills _Count characters with _Ch starting at _First and returns _First; a zero count writes
	/// nothing.
	/// </summary>
	internal static unsafe char* AssignWChars(char* _First, uint _Count, [MarshalAs(UnmanagedType.U2)] char _Ch)
	{
		uint remaining = _Count;
		char* ptr = _First;
		if (0u < _Count)
		{
			do
			{
				*(ushort*)ptr = _Ch;
				ptr = (char*)((nint)ptr + 2);
				remaining--;
			}
			while (remaining > 0u);
		}
		return _First;
	}

	/// <summary>
	/// Dereferences both stored char pointers and halves the byte gap.
	/// </summary>
	internal static unsafe int WrappedCharDistance(char** _First, char** _Last)
	{
		return *(int*)_Last - *(int*)_First >> 1;
	}

	/// <summary>
	/// Elements are 1 byte, so the raw address difference is already the count.
	/// </summary>
	internal static unsafe int WrappedSByteDistance(sbyte** _First, sbyte** _Last)
	{
		return *(int*)_Last - *(int*)_First;
	}

	internal static unsafe char* UnfancyCharPointer(char* _Ptr)
	{
		return _Ptr;
	}

	/// <summary>
	/// Tag overload of WrappedCharDistance with the same halving.
	/// </summary>
	internal static unsafe int WrappedCharDistanceRandomAccess(char** _First, char** _Last, std.random_access_iterator_tag tag)
	{
		return *(int*)_Last - *(int*)_First >> 1;
	}

	internal static unsafe sbyte* UnfancySBytePointer(sbyte* _Ptr)
	{
		return _Ptr;
	}

	/// <summary>
	/// Tag overload of WrappedSByteDistance, an unscaled difference.
	/// </summary>
	internal static unsafe int WrappedSByteDistanceRandomAccess(sbyte** _First, sbyte** _Last, std.random_access_iterator_tag tag)
	{
		return *(int*)_Last - *(int*)_First;
	}

	/// <summary>
	/// Registers ebt with _atexit_m for exit-time execution.
	/// </summary>
	internal static unsafe void RegisterSecondExitHandler()
	{
		Module1._atexit_m(&Module1.ebt);
	}

	/// <summary>
	/// Turns the pointer and length into the half-open range [BookmarkData,
	/// BookmarkData+BookmarkLength) and hands it to cyl.
	/// </summary>
	internal static unsafe void AssignBookmark(std.os* Bookmark, byte* BookmarkData, uint BookmarkLength)
	{
		Module1.cyl(Bookmark, BookmarkData, (byte*)((nint)BookmarkData + (int)BookmarkLength), default(std.forward_iterator_tag));
	}

	/// <summary>
	/// Reinterprets the untyped object as a string and hands it the data and length through aof.
	/// </summary>
	internal static unsafe void AssignString(void* StringObject, sbyte* StringData, uint StringLength)
	{
		Module1.aof((std.eg*)StringObject, StringData, StringLength);
	}

	/// <summary>
	/// Passes the UTF-8 bytes and their length to eba, together with the fixed arguments 65001 and
	/// 0. The length is cast to int.
	/// </summary>
	internal static unsafe void AssignWStringFromUtf8(void* WStringObject, sbyte* UTF8String, uint UTF8StringLength)
	{
		Module1.eba((std.er*)WStringObject, 65001u, 0u, UTF8String, (int)UTF8StringLength);
	}

	/// <summary>
	/// Forwards the characters and count to asq on the wide string.
	/// </summary>
	internal static unsafe void AssignWString(std.er* WStringObject, char* StringData, uint StringLength)
	{
		Module1.asq(WStringObject, StringData, StringLength);
	}

	/// <summary>
	/// Direct pass-through to the native binary parser; the expected class and the ReadChars
	/// pointer go through unchanged.
	/// </summary>
	internal static unsafe GngPLC.CGngMessage* CreateMessageFromBinBuffer(void* Buffer, uint BufferSize, GngPLC.GngMessageClass ExpectedClass, uint* ReadChars)
	{
		return Module1.GngAct_CreateFromBinBuffer(Buffer, BufferSize, ExpectedClass, ReadChars);
	}

	/// <summary>
	/// Narrow-buffer (sbyte) overload that forwards to the A text parser.
	/// </summary>
	internal static unsafe GngPLC.CGngMessage* CreateMessageFromTextBuffer(sbyte* Buffer, uint BufferSize, GngPLC.GngMessageClass ExpectedClass, [MarshalAs(UnmanagedType.U1)] bool UseUTF8Encoding, uint* ReadChars)
	{
		return Module1.GngAct_CreateFromTextBufferA(Buffer, BufferSize, ExpectedClass, UseUTF8Encoding, ReadChars);
	}

	/// <summary>
	/// Wide-buffer (char) overload that forwards to the W text parser.
	/// </summary>
	internal static unsafe GngPLC.CGngMessage* CreateMessageFromTextBuffer(char* Buffer, uint BufferSize, GngPLC.GngMessageClass ExpectedClass, [MarshalAs(UnmanagedType.U1)] bool UseUTF8Encoding, uint* ReadChars)
	{
		return Module1.GngAct_CreateFromTextBufferW(Buffer, BufferSize, ExpectedClass, UseUTF8Encoding, ReadChars);
	}

	/// <summary>
	/// Returns the native success flag; BytesWritten is filled by the native call.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool StoreMessageToBinBuffer(GngPLC.CGngMessage* message, void* Buffer, uint BufferSize, uint* BytesWritten)
	{
		return Module1.GngAct_StoreToBinBuffer(message, Buffer, BufferSize, BytesWritten);
	}

	/// <summary>
	/// Narrow text serializer pass-through; the plain-text and UTF-8 switches go through unchanged.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool StoreMessageToTextBuffer(GngPLC.CGngMessage* message, sbyte* Buffer, uint BufferSize, [MarshalAs(UnmanagedType.U1)] bool OutputAsPlainText, [MarshalAs(UnmanagedType.U1)] bool UseUTF8Encoding, uint* CharsWritten)
	{
		return Module1.GngAct_StoreToTextBufferA(message, Buffer, BufferSize, OutputAsPlainText, UseUTF8Encoding, CharsWritten);
	}

	/// <summary>
	/// Wide text serializer pass-through.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool StoreMessageToTextBuffer(GngPLC.CGngMessage* message, char* Buffer, uint BufferSize, [MarshalAs(UnmanagedType.U1)] bool OutputAsPlainText, [MarshalAs(UnmanagedType.U1)] bool UseUTF8Encoding, uint* CharsWritten)
	{
		return Module1.GngAct_StoreToTextBufferW(message, Buffer, BufferSize, OutputAsPlainText, UseUTF8Encoding, CharsWritten);
	}

	/// <summary>
	/// Fixes the expected class to gmcAction and casts the result to the action type. The Action
	/// and MatchAction creators that follow repeat this with their own class value.
	/// </summary>
	internal static unsafe GngPLC.CGngAction* CreateActionFromBinBuffer(void* Buffer, uint BufferSize, uint* ReadChars)
	{
		return (GngPLC.CGngAction*)Module1.GngAct_CreateFromBinBuffer(Buffer, BufferSize, GngPLC.GngMessageClass.gmcAction, ReadChars);
	}

	internal static unsafe GngPLC.CGngAction* CreateActionFromTextBuffer(sbyte* Buffer, uint BufferSize, [MarshalAs(UnmanagedType.U1)] bool UseUTF8Encoding, uint* ReadChars)
	{
		return (GngPLC.CGngAction*)Module1.GngAct_CreateFromTextBufferA(Buffer, BufferSize, GngPLC.GngMessageClass.gmcAction, UseUTF8Encoding, ReadChars);
	}

	internal static unsafe GngPLC.CGngAction* CreateActionFromTextBuffer(char* Buffer, uint BufferSize, [MarshalAs(UnmanagedType.U1)] bool UseUTF8Encoding, uint* ReadChars)
	{
		return (GngPLC.CGngAction*)Module1.GngAct_CreateFromTextBufferW(Buffer, BufferSize, GngPLC.GngMessageClass.gmcAction, UseUTF8Encoding, ReadChars);
	}

	/// <summary>
	/// Fixes the expected class to gmcMatch.
	/// </summary>
	internal static unsafe GngPLC.CGngMatchAction* CreateMatchActionFromBinBuffer(void* Buffer, uint BufferSize, uint* ReadChars)
	{
		return (GngPLC.CGngMatchAction*)Module1.GngAct_CreateFromBinBuffer(Buffer, BufferSize, GngPLC.GngMessageClass.gmcMatch, ReadChars);
	}

	internal static unsafe GngPLC.CGngMatchAction* CreateMatchActionFromTextBuffer(sbyte* Buffer, uint BufferSize, [MarshalAs(UnmanagedType.U1)] bool UseUTF8Encoding, uint* ReadChars)
	{
		return (GngPLC.CGngMatchAction*)Module1.GngAct_CreateFromTextBufferA(Buffer, BufferSize, GngPLC.GngMessageClass.gmcMatch, UseUTF8Encoding, ReadChars);
	}

	internal static unsafe GngPLC.CGngMatchAction* CreateMatchActionFromTextBuffer(char* Buffer, uint BufferSize, [MarshalAs(UnmanagedType.U1)] bool UseUTF8Encoding, uint* ReadChars)
	{
		return (GngPLC.CGngMatchAction*)Module1.GngAct_CreateFromTextBufferW(Buffer, BufferSize, GngPLC.GngMessageClass.gmcMatch, UseUTF8Encoding, ReadChars);
	}

	/// <summary>
	/// Core-layer counterpart that takes the expected class as a plain uint rather than the enum.
	/// </summary>
	internal static unsafe GngPLC.TGngMessage* CreateCoreMessageFromBinBuffer(void* Buffer, uint BufferSize, uint ExpectedClass, uint* ReadChars)
	{
		return Module1.GCore_Action_CreateFromBinBuffer(Buffer, BufferSize, ExpectedClass, ReadChars);
	}

	internal static unsafe GngPLC.TGngMessage* CreateCoreMessageFromTextBuffer(sbyte* Buffer, uint BufferSize, uint ExpectedClass, [MarshalAs(UnmanagedType.U1)] bool UseUTF8Encoding, uint* ReadChars)
	{
		return Module1.GCore_Action_CreateFromTextBufferA(Buffer, BufferSize, ExpectedClass, UseUTF8Encoding, ReadChars);
	}

	internal static unsafe GngPLC.TGngMessage* CreateCoreMessageFromTextBuffer(char* Buffer, uint BufferSize, uint ExpectedClass, [MarshalAs(UnmanagedType.U1)] bool UseUTF8Encoding, uint* ReadChars)
	{
		return Module1.GCore_Action_CreateFromTextBufferW(Buffer, BufferSize, ExpectedClass, UseUTF8Encoding, ReadChars);
	}

	/// <summary>
	/// Returns the native result of the core binary store.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool StoreCoreMessageToBinBuffer(GngPLC.TGngMessage* message, void* Buffer, uint BufferSize, uint* BytesWritten)
	{
		return Module1.GCore_Action_StoreToBinBuffer(message, Buffer, BufferSize, BytesWritten);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool StoreCoreMessageToTextBuffer(GngPLC.TGngMessage* message, sbyte* Buffer, uint BufferSize, [MarshalAs(UnmanagedType.U1)] bool OutputAsPlainText, [MarshalAs(UnmanagedType.U1)] bool UseUTF8Encoding, uint* CharsWritten)
	{
		return Module1.GCore_Action_StoreToTextBufferA(message, Buffer, BufferSize, OutputAsPlainText, UseUTF8Encoding, CharsWritten);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool StoreCoreMessageToTextBuffer(GngPLC.TGngMessage* message, char* Buffer, uint BufferSize, [MarshalAs(UnmanagedType.U1)] bool OutputAsPlainText, [MarshalAs(UnmanagedType.U1)] bool UseUTF8Encoding, uint* CharsWritten)
	{
		return Module1.GCore_Action_StoreToTextBufferW(message, Buffer, BufferSize, OutputAsPlainText, UseUTF8Encoding, CharsWritten);
	}

	/// <summary>
	/// Passes the fixed class code 3 and casts the result to the core action type.
	/// </summary>
	internal static unsafe GngPLC.TGngAction* CreateCoreActionFromBinBuffer(void* Buffer, uint BufferSize, uint* ReadChars)
	{
		return (GngPLC.TGngAction*)Module1.GCore_Action_CreateFromBinBuffer(Buffer, BufferSize, 3u, ReadChars);
	}

	internal static unsafe GngPLC.TGngAction* CreateCoreActionFromTextBuffer(sbyte* Buffer, uint BufferSize, [MarshalAs(UnmanagedType.U1)] bool UseUTF8Encoding, uint* ReadChars)
	{
		return (GngPLC.TGngAction*)Module1.GCore_Action_CreateFromTextBufferA(Buffer, BufferSize, 3u, UseUTF8Encoding, ReadChars);
	}

	internal static unsafe GngPLC.TGngAction* CreateCoreActionFromTextBuffer(char* Buffer, uint BufferSize, [MarshalAs(UnmanagedType.U1)] bool UseUTF8Encoding, uint* ReadChars)
	{
		return (GngPLC.TGngAction*)Module1.GCore_Action_CreateFromTextBufferW(Buffer, BufferSize, 3u, UseUTF8Encoding, ReadChars);
	}

	/// <summary>
	/// Passes the fixed class code 4 for the core match action.
	/// </summary>
	internal static unsafe GngPLC.TGngMatchAction* CreateCoreMatchActionFromBinBuffer(void* Buffer, uint BufferSize, uint* ReadChars)
	{
		return (GngPLC.TGngMatchAction*)Module1.GCore_Action_CreateFromBinBuffer(Buffer, BufferSize, 4u, ReadChars);
	}

	internal static unsafe GngPLC.TGngMatchAction* CreateCoreMatchActionFromTextBuffer(sbyte* Buffer, uint BufferSize, [MarshalAs(UnmanagedType.U1)] bool UseUTF8Encoding, uint* ReadChars)
	{
		return (GngPLC.TGngMatchAction*)Module1.GCore_Action_CreateFromTextBufferA(Buffer, BufferSize, 4u, UseUTF8Encoding, ReadChars);
	}

	internal static unsafe GngPLC.TGngMatchAction* CreateCoreMatchActionFromTextBuffer(char* Buffer, uint BufferSize, [MarshalAs(UnmanagedType.U1)] bool UseUTF8Encoding, uint* ReadChars)
	{
		return (GngPLC.TGngMatchAction*)Module1.GCore_Action_CreateFromTextBufferW(Buffer, BufferSize, 4u, UseUTF8Encoding, ReadChars);
	}

	/// <summary>
	/// Each StoreMessage overload passes the message, the buffer and a trailing 0 to its own native
	/// routine (edj, edk, edl, edm) and returns that routine's uint result.
	/// </summary>
	internal static unsafe uint StoreMessage(std.os* Buffer, GngPLC.TGngMessage* Message)
	{
		return Module1.edj(Message, Buffer, 0);
	}

	internal static unsafe uint StoreMessage(std.zx* Buffer, GngPLC.TGngMessage* Message)
	{
		return Module1.edk(Message, Buffer, 0);
	}

	internal static unsafe uint StoreMessage(std.zy* Buffer, GngPLC.TGngMessage* Message)
	{
		return Module1.edl(Message, Buffer, 0);
	}

	internal static unsafe uint StoreMessage(GngPLC.pn* Buffer, GngPLC.TGngMessage* Message)
	{
		return Module1.edm(Message, Buffer, 0);
	}
}
