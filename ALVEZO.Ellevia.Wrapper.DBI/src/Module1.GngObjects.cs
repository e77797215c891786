/*
 * Wraps native client routines for analytics storage, datasets, live streams, controller
 * subscriptions and commands, metadata and searches, giving managed callers one method per
 * operation. Most wrappers forward their arguments unchanged. When the native routine returns
 * false, they pass the failure to NotifyUninitializedGngException instead of returning it. Several
 * helpers read native memory directly by byte offset: vector begin and end pointers, wide-string
 * buffers, date fields, and callback wrappers that keep a managed delegate behind a handle. The
 * native callback entry points find that delegate through the wrapper passed as Instance, build
 * event arguments and invoke the delegate synchronously.
 */
using System;
using System.Runtime.InteropServices;
using ALVEZO.Ellevia.Wrapper.DBI;
using ALVEZO.Ellevia.Wrapper.Shared;
using GLib;
using Gng;
using GngPLC;

internal partial class Module1
{
    // from TGngServer

    internal static unsafe void GngServer_StoreVCAData(TGngServer* e, TVCADataInW* VCAData)
    {
        // This is the shortest overload: it stores a single record (count 1) and does not ask for
        // a data ID. The trailing constant 1 is the same in all four overloads.
        if (!GngServer_StoreVCAData(e, VCAData, 1u, false, 1))
            Module1.NotifyUninitializedGngException();
    }

    internal static unsafe void GngServer_StoreVCAData(TGngServer* e, TVCADataInW* VCAData, [MarshalAs(UnmanagedType.U1)] bool NeedDataID)
    {
        // Same single-record store, but the caller chooses whether the native side should produce
        // a data ID.
        if (!GngServer_StoreVCAData(e, VCAData, 1u, NeedDataID, 1))
            Module1.NotifyUninitializedGngException();
    }

    internal static unsafe void GngServer_StoreVCAData(TGngServer* e, TVCADataInW* VCAData, uint VCADataCount)
    {
        // VCAData must point at VCADataCount contiguous records. A count of zero is passed through
        // without any check here.
        if (!GngServer_StoreVCAData(e, VCAData, VCADataCount, false, 1))
            Module1.NotifyUninitializedGngException();
    }

    internal static unsafe void GngServer_StoreVCAData(
      TGngServer* e,
      TVCADataInW* VCAData,
      uint VCADataCount,
      [MarshalAs(UnmanagedType.U1)] bool NeedDataID)
    {
        // The full form that the other three overloads narrow. Each one passes the typed record
        // pointer as an untyped pointer.
        if (!GngServer_StoreVCAData(e, VCAData, VCADataCount, NeedDataID, 1))
            Module1.NotifyUninitializedGngException();
    }

    // from TGngSQLFieldDefs

    internal static unsafe TSQLFieldDef* TGngSQLFieldDefs_FindFieldByName(
      TGngSQLFieldDefs* e,
      TSQLFieldDef* i,
      sbyte* TableOrQualifiedFieldName,
      sbyte* FieldName)
    {
        // The native lookup writes into the caller-supplied i, and i is returned whether or not
        // the lookup succeeded. After a reported failure, its contents are whatever the native
        // call left there.
        if (!GngDataSet_FindField(e, i, TableOrQualifiedFieldName, FieldName, 0))
            Module1.NotifyUninitializedGngException();
        return i;
    }

    // from TGngDataSet

    internal static unsafe void TGngDataSet_Destroy(void* Ptr)
    {
        // The void pointer is cast without any type check, so the caller must pass a real
        // TGngDataSet. Unlike the operations below, no failure is reported here.
        GngDataSet_Destroy((TGngDataSet*)Ptr);
    }

    internal static unsafe void TGngDataSet_SetSQLStatementW(TGngDataSet* e, char* SQLStatement)
    {
        // The statement is a null-terminated wide string that stays owned by the caller. Only its
        // pointer is handed on.
        if (!GngDataSet_SetSQLStatementW(e, SQLStatement))
            Module1.NotifyUninitializedGngException();
    }

    internal static unsafe void TGngDataSet_Open(TGngDataSet* e, TDataSetOptions DataSetOptions)
    {
        // Opens whatever statement was set earlier through SetSQLStatementW. OpenSqlW below
        // combines both steps in one native call.
        if (!GngDataSet_Open(e, DataSetOptions))
            Module1.NotifyUninitializedGngException();
    }

    internal static unsafe void TGngDataSet_OpenSqlW(TGngDataSet* e, char* SQLStatement, TDataSetOptions DataSetOptions)
    {
        // Sets the statement and opens it in a single native call, so no separate SetSQLStatementW
        // step is needed.
        if (!GngDataSet_OpenSqlW(e, SQLStatement, DataSetOptions))
            Module1.NotifyUninitializedGngException();
    }

    internal static unsafe void TGngDataSet_Close(TGngDataSet* e)
    {
        // A failed close is reported like any other failure. Destroy remains a separate call on
        // the same object.
        if (!GngDataSet_Close(e))
            Module1.NotifyUninitializedGngException();
    }

    // from TGngDataPacket

    internal static unsafe void TGngDataPacket_Destroy(void* Ptr)
    {
        // The void pointer is cast without checking, so only a real TGngDataPacket may be passed.
        GngDataPacket_Destroy((TGngDataPacket*)Ptr);
    }

    // from TGngLiveStream

    internal static unsafe void TGngLiveStream_Destroy(void* Ptr)
    {
        // The void pointer is cast without checking, so the caller must pass a real
        // TGngLiveStream. No failure is reported.
        GngLiveStream_Destroy((TGngLiveStream*)Ptr);
    }

    internal static unsafe void TGngLiveStream_Open(
      TGngLiveStream* e,
      TLiveStreamDescriptor* Descriptor,
      TLiveStreamConnectionType ConnectionType,
      void** ReceiveNotification,
      TMediaTaskMode* TaskMode,
      TLiveStreamParameter* StreamParameter)
    {
        // ReceiveNotification, TaskMode and StreamParameter are passed as raw pointers. This
        // wrapper neither reads nor validates them.
        if (!GngLiveStream_Open(e, Descriptor, ConnectionType, ReceiveNotification, TaskMode, StreamParameter))
            Module1.NotifyUninitializedGngException();
    }

    internal static unsafe void TGngLiveStream_Start(TGngLiveStream* e)
    {
        // Start, Stop, PeekPicture and RestartStream all take only the stream and report a false
        // native result the same way.
        if (!GngLiveStream_Start(e))
            Module1.NotifyUninitializedGngException();
    }

    internal static unsafe void TGngLiveStream_Stop(TGngLiveStream* e)
    {
        if (!GngLiveStream_Stop(e))
            Module1.NotifyUninitializedGngException();
    }

    internal static unsafe void TGngLiveStream_Close(TGngLiveStream* e, [MarshalAs(UnmanagedType.U1)] bool Wait)
    {
        // Wait is marshalled as a one-byte bool and passed straight through. Whether Close blocks
        // is decided on the native side.
        if (!GngLiveStream_Close(e, Wait))
            Module1.NotifyUninitializedGngException();
    }

    internal static unsafe void TGngLiveStream_DoneData(
      TGngLiveStream* e,
      TLiveStreamData* StreamData,
      [MarshalAs(UnmanagedType.U1)] bool DoReleaseData,
      LiveStreamStatisticsMode StatisticsMode,
      uint AverageFrameDistanceInMs)
    {
        // DoReleaseData and the statistics settings go straight to the native routine.
        // AverageFrameDistanceInMs is a value in milliseconds.
        if (!GngLiveStream_DoneData(e, StreamData, DoReleaseData, StatisticsMode, AverageFrameDistanceInMs))
            Module1.NotifyUninitializedGngException();
    }

    internal static unsafe void TGngLiveStream_SendSynchDSPCommand(
      TGngLiveStream* e,
      void* RequestData,
      uint RequestSize,
      void** AnswerData,
      uint* AnswerDataSize)
    {
        // AnswerData and AnswerDataSize are passed as pointers for the reply buffer and its byte
        // length. This wrapper neither reads nor frees them.
        if (!GngLiveStream_SendSynchDSPCommand(e, RequestData, RequestSize, AnswerData, AnswerDataSize))
            Module1.NotifyUninitializedGngException();
    }

    internal static unsafe void TGngLiveStream_PeekPicture(TGngLiveStream* e)
    {
        if (!GngLiveStream_PeekPicture(e))
            Module1.NotifyUninitializedGngException();
    }

    internal static unsafe void TGngLiveStream_RestartStream(TGngLiveStream* e)
    {
        if (!GngLiveStream_RestartStream(e))
            Module1.NotifyUninitializedGngException();
    }

    // from TGngPLC

    internal static unsafe void TGngPLC_Destroy(void* Ptr)
    {
        // The void pointer is cast to TGngPLC without checking, and no failure is reported.
        GngPLC_Destroy((TGngPLC*)Ptr);
    }

    internal static unsafe void TGngPLC_CloseCallback(TGngPLC* e)
    {
        if (!GngPLC_CloseCallback(e))
            Module1.NotifyUninitializedGngException();
    }

    internal static unsafe void TGngPLC_SubscribeActionsAll(TGngPLC* e)
    {
        if (!GngPLC_SubscribeActionsAll(e))
            Module1.NotifyUninitializedGngException();
    }

    internal static unsafe void TGngPLC_SubscribeActionsByCode(TGngPLC* e, std.vector_unsigned_int_* Subscriptions)
    {
        // The vector is read as two 32-bit addresses, begin at offset 0 and end at offset 4, which
        // relies on a 32-bit process.
        uint first = *(uint*)Subscriptions;
        uint last = *(uint*)((byte*)Subscriptions + 4);
        // An empty vector, where begin equals end, is passed as a null pointer together with a
        // count of 0.
        uint* SubscriptionList = first == last ? null : (uint*)first;
        // The byte distance is shifted right by 2 because each uint takes 4 bytes. For example,
        // begin 0x1000 and end 0x100C give 12 bytes, so 3 action codes.
        uint SubscriptionCount = (uint)((int)(last - first) >> 2);
        if (!GngPLC_SubscribeActionsByCode(e, SubscriptionCount, SubscriptionList))
            Module1.NotifyUninitializedGngException();
    }

    internal static unsafe void TGngPLC_SubscribeEventsAll(TGngPLC* e)
    {
        if (!GngPLC_SubscribeEventsAll(e))
            Module1.NotifyUninitializedGngException();
    }

    internal static unsafe void TGngPLC_SubscribeEventsByID(TGngPLC* e, std.vector___int64_* Subscriptions)
    {
        uint first = *(uint*)Subscriptions;
        uint last = *(uint*)((byte*)Subscriptions + 4);
        long* SubscriptionList = first == last ? null : (long*)first;
        // The shift is 3 because each long ID takes 8 bytes, so 24 bytes between begin and end
        // give 3 event IDs.
        uint SubscriptionCount = (uint)((int)(last - first) >> 3);
        if (!GngPLC_SubscribeEventsByID(e, SubscriptionCount, SubscriptionList))
            Module1.NotifyUninitializedGngException();
    }

    internal static unsafe void TGngPLC_UnsubscribeAll(
      TGngPLC* e,
      [MarshalAs(UnmanagedType.U1)] bool UnsubscribeActions,
      [MarshalAs(UnmanagedType.U1)] bool UnsubscribeEvents)
    {
        // Either flag may be false, which leaves that kind of subscription untouched.
        if (!GngPLC_UnsubscribeAll(e, UnsubscribeActions, UnsubscribeEvents))
            Module1.NotifyUninitializedGngException();
    }

    internal static unsafe void TGngPLC_SendAction(TGngPLC* e, uint BufferSize, void* ActionBuffer)
    {
        // ActionBuffer must hold BufferSize bytes. Its layout is not checked here.
        if (!GngPLC_SendAction(e, BufferSize, ActionBuffer))
            Module1.NotifyUninitializedGngException();
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool TGngPLC_StartEventByTypeIDEx(
      TGngPLC* e,
      long* EventTypeID,
      TGngPlcEventDataSet* EventData,
      TGngPlcEventCommandResult* Result,
      long* ForeignKey)
    {
        // Result is caller-owned and is read after this call even if the native routine reported
        // failure. It must therefore point at valid memory in every case.
        if (!GngPLC_StartEventByTypeIDEx(e, EventTypeID, EventData, Result, ForeignKey))
            Module1.NotifyUninitializedGngException();

        // The returned bool comes from the 64-bit value at byte 8 of Result: nonzero gives true,
        // zero gives false. This is independent of the native routine's own return value.
        return *(long*)((byte*)Result + 8) != 0L;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool TGngPLC_StopEventByTypeID(
      TGngPLC* e,
      long* EventTypeID,
      TGngPlcEventDataSet* EventData,
      TGngPlcEventCommandResult* Result)
    {
        if (!GngPLC_StopEventByTypeID(e, EventTypeID, EventData, Result))
            Module1.NotifyUninitializedGngException();

        // Same outcome rule as StartEventByTypeIDEx, without a ForeignKey argument.
        return *(long*)((byte*)Result + 8) != 0L;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool TGngPLC_StopEventByName(
      TGngPLC* e,
      char* EventName,
      TGngPlcEventDataSet* EventData,
      TGngPlcEventCommandResult* Result)
    {
        if (!GngPLC_StopEventByName(e, EventName, EventData, Result))
            Module1.NotifyUninitializedGngException();

        // The event is chosen by a null-terminated wide name instead of an ID. The result is still
        // read from byte 8 of Result.
        return *(long*)((byte*)Result + 8) != 0L;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool TGngPLC_StopEventByID(
      TGngPLC* e,
      long* EventID,
      TGngPlcEventDataSet* EventData,
      TGngPlcEventCommandResult* Result)
    {
        if (!GngPLC_StopEventByID(e, EventID, EventData, Result))
            Module1.NotifyUninitializedGngException();

        // Same outcome rule, applied after stopping by event ID rather than by type ID.
        return *(long*)((byte*)Result + 8) != 0L;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool TGngPLC_StoreEventDataByTypeID(
      TGngPLC* e,
      long* EventTypeID,
      TGngPlcEventDataSet* EventData,
      TGngPlcEventCommandResult* Result)
    {
        if (!GngPLC_StoreEventDataByTypeID(e, EventTypeID, EventData, Result))
            Module1.NotifyUninitializedGngException();

        // Same outcome rule: true only when the 64-bit value at byte 8 of Result is nonzero.
        return *(long*)((byte*)Result + 8) != 0L;
    }

    internal static unsafe void TGngPLC_SubscribeBlockingFiltersAll(TGngPLC* e)
    {
        if (!GngPLC_SubscribeBlockingFiltersAll(e))
            Module1.NotifyUninitializedGngException();
    }

    internal static unsafe void TGngPLC_SubscribeBlockingFiltersByID(TGngPLC* e, std.vector__GUID_* Subcriptions)
    {
        uint first = *(uint*)Subcriptions;
        uint last = *(uint*)((byte*)Subcriptions + 4);
        _GUID* SubcriptionList = first == last ? null : (_GUID*)first;
        // Each GUID takes 16 bytes, so the distance is shifted by 4; 48 bytes give 3 filters. An
        // empty vector becomes null with count 0.
        uint SubcriptionCount = (uint)((int)(last - first) >> 4);
        if (!GngPLC_SubscribeBlockingFiltersByID(e, SubcriptionCount, SubcriptionList))
            Module1.NotifyUninitializedGngException();
    }

    internal static unsafe void TGngPLC_SubscribeBlockingFiltersByName(TGngPLC* e, std.vector_wchar_t_ptr_* Subscriptions)
    {
        uint first = *(uint*)Subscriptions;
        uint last = *(uint*)((byte*)Subscriptions + 4);
        char** Subcriptions = first == last ? null : (char**)first;
        // The elements are 4-byte string pointers in a 32-bit process. The strings themselves stay
        // owned by whoever owns the vector.
        uint SubcriptionCount = (uint)((int)(last - first) >> 2);
        if (!GngPLC_SubscribeBlockingFiltersByName(e, SubcriptionCount, Subcriptions))
            Module1.NotifyUninitializedGngException();
    }

    internal static unsafe void TGngPLC_SetBlockingFilterByID(
      TGngPLC* e,
      uint BFCount,
      TGngPlcBlockingFilterAsGuid* BFGuid)
    {
        // BFGuid must point at BFCount consecutive entries. The count is not checked against
        // anything here.
        if (!GngPLC_SetBlockingFilterByID(e, BFCount, BFGuid))
            Module1.NotifyUninitializedGngException();
    }

    internal static unsafe void TGngPLC_SetBlockingFilterByName(
      TGngPLC* e,
      uint BFCount,
      TGngPlcBlockingFilterAsString* BFName)
    {
        // BFName must point at BFCount consecutive entries, as in SetBlockingFilterByID.
        if (!GngPLC_SetBlockingFilterByName(e, BFCount, BFName))
            Module1.NotifyUninitializedGngException();
    }

    internal static unsafe void TGngPLC_StartTourByID(TGngPLC* e, int GlobalNo, int TourID)
    {
        // GlobalNo chooses where the tour runs. The same GlobalNo then addresses it in the pause,
        // resume, step and stop calls below.
        if (!GngPLC_StartTourByID(e, GlobalNo, TourID))
            Module1.NotifyUninitializedGngException();
    }

    internal static unsafe void TGngPLC_StartTourByName(TGngPLC* e, int GlobalNo, char* TourName)
    {
        // TourName is a null-terminated wide string passed by pointer, not copied.
        if (!GngPLC_StartTourByName(e, GlobalNo, TourName))
            Module1.NotifyUninitializedGngException();
    }

    internal static unsafe void TGngPLC_PauseTour(TGngPLC* e, int GlobalNo)
    {
        if (!GngPLC_PauseTour(e, GlobalNo))
            Module1.NotifyUninitializedGngException();
    }

    internal static unsafe void TGngPLC_ResumeTour(TGngPLC* e, int GlobalNo)
    {
        if (!GngPLC_ResumeTour(e, GlobalNo))
            Module1.NotifyUninitializedGngException();
    }

    internal static unsafe void TGngPLC_PrevTourPosition(TGngPLC* e, int GlobalNo)
    {
        if (!GngPLC_PrevTourPosition(e, GlobalNo))
            Module1.NotifyUninitializedGngException();
    }

    internal static unsafe void TGngPLC_NextTourPosition(TGngPLC* e, int GlobalNo)
    {
        if (!GngPLC_NextTourPosition(e, GlobalNo))
            Module1.NotifyUninitializedGngException();
    }

    internal static unsafe void TGngPLC_StopTour(TGngPLC* e, int GlobalNo)
    {
        if (!GngPLC_StopTour(e, GlobalNo))
            Module1.NotifyUninitializedGngException();
    }

    /// <summary>
    /// Cycles are addressed by ViewerID, and the pause, resume, channel-step and stop calls below
    /// use the same ViewerID.
    /// </summary>
    internal static unsafe void TGngPLC_StartCycleByID(TGngPLC* e, int ViewerID, int CycleID)
    {
        if (!GngPLC_StartCycleByID(e, ViewerID, CycleID))
            Module1.NotifyUninitializedGngException();
    }

    internal static unsafe void TGngPLC_StartCycleByName(TGngPLC* e, int ViewerID, char* CycleName)
    {
        if (!GngPLC_StartCycleByName(e, ViewerID, CycleName))
            Module1.NotifyUninitializedGngException();
    }

    internal static unsafe void TGngPLC_PauseCycle(TGngPLC* e, int ViewerID)
    {
        if (!GngPLC_PauseCycle(e, ViewerID))
            Module1.NotifyUninitializedGngException();
    }

    internal static unsafe void TGngPLC_ResumeCycle(TGngPLC* e, int ViewerID)
    {
        if (!GngPLC_ResumeCycle(e, ViewerID))
            Module1.NotifyUninitializedGngException();
    }

    internal static unsafe void TGngPLC_PrevCycleChannel(TGngPLC* e, int ViewerID)
    {
        if (!GngPLC_PrevCycleChannel(e, ViewerID))
            Module1.NotifyUninitializedGngException();
    }

    internal static unsafe void TGngPLC_NextCycleChannel(TGngPLC* e, int ViewerID)
    {
        if (!GngPLC_NextCycleChannel(e, ViewerID))
            Module1.NotifyUninitializedGngException();
    }

    internal static unsafe void TGngPLC_StopCycle(TGngPLC* e, int ViewerID)
    {
        if (!GngPLC_StopCycle(e, ViewerID))
            Module1.NotifyUninitializedGngException();
    }

    /// <summary>
    /// Timers take only an ID or a name, with no GlobalNo or ViewerID.
    /// </summary>
    internal static unsafe void TGngPLC_StartTimerByID(TGngPLC* e, int TimerID)
    {
        if (!GngPLC_StartTimerByID(e, TimerID))
            Module1.NotifyUninitializedGngException();
    }

    internal static unsafe void TGngPLC_StartTimerByName(TGngPLC* e, char* TimerName)
    {
        if (!GngPLC_StartTimerByName(e, TimerName))
            Module1.NotifyUninitializedGngException();
    }

    internal static unsafe void TGngPLC_StopTimerByID(TGngPLC* e, int TimerID)
    {
        if (!GngPLC_StopTimerByID(e, TimerID))
            Module1.NotifyUninitializedGngException();
    }

    internal static unsafe void TGngPLC_StopTimerByName(TGngPLC* e, char* TimerName)
    {
        if (!GngPLC_StopTimerByName(e, TimerName))
            Module1.NotifyUninitializedGngException();
    }

    internal static unsafe void TGngPLC_SubscribeToursAll(TGngPLC* e)
    {
        if (!GngPLC_SubscribeToursAll(e))
            Module1.NotifyUninitializedGngException();
    }

    internal static unsafe void TGngPLC_SubscribeToursByID(TGngPLC* e, std.vector_signed_int_* Subscriptions)
    {
        uint first = *(uint*)Subscriptions;
        uint last = *(uint*)((byte*)Subscriptions + 4);
        // Same 4-byte element layout as the action-code vector. An empty vector becomes a null
        // pointer with count 0.
        int* SubscriptionList = first == last ? null : (int*)first;
        uint SubscriptionCount = (uint)((int)(last - first) >> 2);
        if (!GngPLC_SubscribeToursByID(e, SubscriptionCount, SubscriptionList))
            Module1.NotifyUninitializedGngException();
    }

    internal static unsafe void TGngPLC_SubscribeToursByName(TGngPLC* e, std.vector_wchar_t_ptr_* Subscriptions)
    {
        uint first = *(uint*)Subscriptions;
        uint last = *(uint*)((byte*)Subscriptions + 4);
        // The names are 4-byte wide-string pointers, so 8 bytes between begin and end mean 2
        // names.
        char** SubscriptionList = first == last ? null : (char**)first;
        uint SubscriptionCount = (uint)((int)(last - first) >> 2);
        if (!GngPLC_SubscribeToursByName(e, SubscriptionCount, SubscriptionList))
            Module1.NotifyUninitializedGngException();
    }

    internal static unsafe void TGngPLC_SubscribeCyclesAll(TGngPLC* e)
    {
        if (!GngPLC_SubscribeCyclesAll(e))
            Module1.NotifyUninitializedGngException();
    }

    internal static unsafe void TGngPLC_SubscribeCyclesByID(TGngPLC* e, std.vector_signed_int_* Subscriptions)
    {
        uint first = *(uint*)Subscriptions;
        uint last = *(uint*)((byte*)Subscriptions + 4);
        // Reads the vector the same way as SubscribeToursByID; only the native target differs.
        int* SubscriptionList = first == last ? null : (int*)first;
        uint SubscriptionCount = (uint)((int)(last - first) >> 2);
        if (!GngPLC_SubscribeCyclesByID(e, SubscriptionCount, SubscriptionList))
            Module1.NotifyUninitializedGngException();
    }

    internal static unsafe void TGngPLC_SubscribeCyclesByName(TGngPLC* e, std.vector_wchar_t_ptr_* Subscriptions)
    {
        uint first = *(uint*)Subscriptions;
        uint last = *(uint*)((byte*)Subscriptions + 4);
        char** SubscriptionList = first == last ? null : (char**)first;
        uint SubscriptionCount = (uint)((int)(last - first) >> 2);
        if (!GngPLC_SubscribeCyclesByName(e, SubscriptionCount, SubscriptionList))
            Module1.NotifyUninitializedGngException();
    }

    internal static unsafe void TGngPLC_SubscribeTimersAll(TGngPLC* e)
    {
        if (!GngPLC_SubscribeTimersAll(e))
            Module1.NotifyUninitializedGngException();
    }

    internal static unsafe void TGngPLC_SubscribeTimersByID(TGngPLC* e, std.vector_signed_int_* Subscriptions)
    {
        uint first = *(uint*)Subscriptions;
        uint last = *(uint*)((byte*)Subscriptions + 4);
        // Same 4-byte int layout. For example, 16 bytes between begin and end give 4 timer IDs.
        int* SubscriptionList = first == last ? null : (int*)first;
        uint SubscriptionCount = (uint)((int)(last - first) >> 2);
        if (!GngPLC_SubscribeTimersByID(e, SubscriptionCount, SubscriptionList))
            Module1.NotifyUninitializedGngException();
    }

    internal static unsafe void TGngPLC_SubscribeTimersByName(TGngPLC* e, std.vector_wchar_t_ptr_* Subscriptions)
    {
        uint first = *(uint*)Subscriptions;
        uint last = *(uint*)((byte*)Subscriptions + 4);
        // Same pointer-vector layout as the tour and cycle name subscriptions.
        char** SubscriptionList = first == last ? null : (char**)first;
        uint SubscriptionCount = (uint)((int)(last - first) >> 2);
        if (!GngPLC_SubscribeTimersByName(e, SubscriptionCount, SubscriptionList))
            Module1.NotifyUninitializedGngException();
    }

    /// <summary>
    /// Removes tour subscriptions only. UnsubscribeAll covers actions and events instead.
    /// </summary>
    internal static unsafe void TGngPLC_UnsubscribeTours(TGngPLC* e)
    {
        if (!GngPLC_UnsubscribeTours(e))
            Module1.NotifyUninitializedGngException();
    }

    internal static unsafe void TGngPLC_UnsubscribeCycles(TGngPLC* e)
    {
        if (!GngPLC_UnsubscribeCycles(e))
            Module1.NotifyUninitializedGngException();
    }

    internal static unsafe void TGngPLC_UnsubscribeTimers(TGngPLC* e)
    {
        if (!GngPLC_UnsubscribeTimers(e))
            Module1.NotifyUninitializedGngException();
    }

    // from TMetaDataMOS

    internal static unsafe void TMetaDataMOS_Destroy(TMetaDataMOS* e)
    {
        // Metadata, search and filter-list Destroy calls, like this one, report no failure.
        MetaDataMOS_Destroy(e);
    }

    // from TCachedMetaDataMOS

    internal static unsafe void TCachedMetaDataMOS_Destroy(TCachedMetaDataMOS* e)
    {
        CachedMetaDataMOS_Destroy(e);
    }

    internal static unsafe void TCachedMetaDataMOS_Setup(
      TCachedMetaDataMOS* e,
      TGngServer* Server,
      TCachedMetaDataMOSFilter* Filter)
    {
        // Server and Filter are passed as raw pointers. A false native result is reported like the
        // other operations.
        if (!CachedMetaDataMOS_Setup(e, Server, Filter))
            Module1.NotifyUninitializedGngException();
    }

    // from TConcurrentSearch

    internal static unsafe void TConcurrentSearch_Destroy(TConcurrentSearch* e)
    {
        ConcurrentSearch_Destroy(e);
    }

    internal static unsafe void TConcurrentSearch_Clear(TConcurrentSearch* e)
    {
        // Clear and Abort both take only the search object, and each reports a false native
        // result.
        if (!ConcurrentSearch_Clear(e))
            Module1.NotifyUninitializedGngException();
    }

    internal static unsafe void TConcurrentSearch_Abort(TConcurrentSearch* e)
    {
        if (!ConcurrentSearch_Abort(e))
            Module1.NotifyUninitializedGngException();
    }

    // from TIPCFilterList

    internal static unsafe void TIPCFilterList_Destroy(TIPCFilterList* e)
    {
        IPCFilter_Destroy(e);
    }

    internal static unsafe void TIPCFilterList_Refresh(TIPCFilterList* e)
    {
        // A false native result from the refresh is reported through the usual notifier.
        if (!IPCFilter_Refresh(e))
            Module1.NotifyUninitializedGngException();
    }

    internal static unsafe TGLibDateTime* TGLibDateTime_AsDateTimeOffset(
      TGLibDateTime* dateTime,
      DateTimeOffset dateVal)
    {
        // ToFileTime gives the instant in UTC as a count of 100-nanosecond units.
        long fileTime = dateVal.ToFileTime();
        TimeSpan offset = dateVal.Offset;
        // The bias is the offset in minutes with its sign flipped: an offset of +02:00 gives -120,
        // and -05:00 gives 300.
        short bias = (short)(-Convert.ToInt16(offset.TotalMinutes));
        // Adding 5000 before dividing by 10000 rounds to the nearest millisecond, so 12,345,678
        // units become 1,235 ms rather than 1,234.
        TGLibDateTime_SetDateTime(dateTime, (fileTime + 5000L) / 10000L, bias);
        return dateTime;
    }

    internal static unsafe DateTimeOffset TGLibDateTime_AsDateTimeOffset(
      TGLibDateTime* dateTime)
    {
        // The offset is rebuilt from the 16-bit bias at byte 6, with its sign flipped back: a
        // stored -120 gives +02:00.
        TimeSpan offset = TimeSpan.FromMinutes(-*(short*)((byte*)dateTime + 6));
        // The low 48 bits of the first 8 bytes hold the millisecond count, because bytes 6 and 7
        // are the bias. Subtracting bias*60000 moves the UTC count to local clock time, which is
        // what DateTimeOffset takes with an offset; a bias of -120 adds 7,200,000 ms. Multiplying
        // by 10000 then turns milliseconds into 100-nanosecond ticks.
        return new DateTimeOffset(((*(long*)dateTime & 281474976710655L) - *(short*)((byte*)dateTime + 6) * 60000 + 50491123200000L) * 10000L, offset);
    }

    /// <summary>
    /// StringToHGlobalAnsi allocates an ANSI copy of s in unmanaged memory and stores its pointer
    /// in the first field; a null s stores a zero pointer. The copy lasts until
    /// StringToAnsiChar_Destroy frees it.
    /// </summary>
    internal static unsafe StringToAnsiChar* StringToAnsiChar_CreateFromString(
      StringToAnsiChar* stringToAnsiChar,
      string s)
    {
        *(IntPtr*)stringToAnsiChar = Marshal.StringToHGlobalAnsi(s);
        return stringToAnsiChar;
    }

    internal static unsafe void StringToAnsiChar_Destroy(StringToAnsiChar* ptr)
    {
        // Must run once per CreateFromString, because the stored pointer is left unchanged after
        // the block is freed.
        Marshal.FreeHGlobal(*(IntPtr*)ptr);
    }

    internal static unsafe sbyte* StringToAnsiChar_CastToSbytePtr(StringToAnsiChar* ptr)
    {
        // Returns the stored pointer itself, not a copy. The caller must not use it after Destroy.
        return *(sbyte**)ptr;
    }

    internal static unsafe sbyte* StringToAnsiChar_DereferenceAndCastToSbytePtr(StringToAnsiChar* ptr)
    {
        // Identical to CastToSbytePtr: it reads the same first field and applies the same lifetime
        // rule.
        return *(sbyte**)ptr;
    }

    internal static unsafe string StdWString_ToString(std.basic_string_wchar_t_* String)
    {
        char* chPtr = (char*)String;
        // When the value at byte 20 is 8 or more, the characters live in a separate buffer whose
        // address is at offset 0. Below 8, they sit inline at the start of the string object
        // itself.
        if (8U <= *(uint*)((byte*)String + 20))
            chPtr = *(char**)String;
        // The copy stops at the first null character, so an embedded null cuts the result short.
        return new string(chPtr);
    }

    internal static unsafe void* GngServerConnectProgressCallbackWrapper_Instance_get(
      GngServerConnectProgressCallbackWrapper* w)
    {
        // The wrapper stores the native instance pointer at byte 4 and the managed delegate handle
        // at byte 8. PLCCallbackWrapper uses the same layout.
        return *(void**)((byte*)w + 4);
    }

    internal static unsafe GngServerConnectProgressDelegate GngServerConnectProgressCallbackWrapper_Callback_get(
      GngServerConnectProgressCallbackWrapper* w)
    {
        // Looks up the delegate through the handle field at byte 8 rather than through the wrapper
        // start.
        return GngServerConnectProgressCallbackWrapper_GetDelegate((gcroot_GngServerConnectProgressDelegate_*)((byte*)w + 8));
    }

    internal static unsafe void* PLCCallbackWrapper_Instance_get(PLCCallbackWrapper* w)
    {
        return *(void**)((byte*)w + 4);
    }

    internal static unsafe PLCCallbackDelegate PLCCallbackWrapper_Callback_get(PLCCallbackWrapper* w)
    {
        // Same byte-8 handle lookup as the connect-progress wrapper.
        return PLCCallbackWrapper_GetDelegate((gcroot_PLCCallbackDelegate_*)((byte*)w + 8));
    }

    /// <summary>
    /// GCHandle.Alloc keeps the delegate reachable while native code holds the wrapper. The handle
    /// sits at offset 0 and stays allocated until Destroy or DeletingDestroy hands it to
    /// ReleaseDelegate.
    /// </summary>
    internal static unsafe GngDeviceBrowserCallbackWrapper* GngDeviceBrowserCallbackWrapper_Construct(
      GngDeviceBrowserCallbackWrapper* ccw,
      GngDeviceBrowserCallbackDelegate delegateInstance)
    {
        *(IntPtr*)ccw = (IntPtr)GCHandle.Alloc(delegateInstance);
        return ccw;
    }

    internal static unsafe GngDeviceBrowserCallbackDelegate GngDeviceBrowserCallbackWrapper_Callback_get(
      GngDeviceBrowserCallbackWrapper* w)
    {
        // Unlike the other two wrappers, the handle is at offset 0, so the wrapper pointer is used
        // directly.
        return GngDeviceBrowserCallbackWrapper_GetDelegate((gcroot_GngDeviceBrowserCallbackDelegate_*)w);
    }

    internal static long GngDeviceBrowserCallbackWrapper_GetFourCC(int ch0, int ch1, int ch2, int ch3)
    {
        // Packs four characters into one value with ch0 in the lowest byte, using only the low
        // byte of each argument. For example, 'a','b','c','d' (0x61 to 0x64) give 0x64636261.
        return (((byte)ch3 << 8 | (byte)ch2) << 8 | (byte)ch1) << 8 | (byte)ch0;
    }

    /// <summary>
    /// Allocates a new BSTR with the same byte length as source and stores it in cComBSTR. A null
    /// source produces a newly allocated empty BSTR, not null.
    /// </summary>
    internal static unsafe CComBSTR* CComBSTR_Copy(CComBSTR* cComBSTR, CComBSTR* source)
    {
        *(char**)cComBSTR = *(char**)source != null ? Module1.SysAllocStringByteLen(*(sbyte**)source, SysStringByteLen(*(char**)source)) : Module1.SysAllocStringByteLen((sbyte*)0, 0U);
        return cComBSTR;
    }

    internal static unsafe char* CComBSTR_Copy(CComBSTR* bstr)
    {
        // Returns a fresh BSTR that the caller owns and must free with SysFreeString. A null input
        // yields an empty allocation.
        return *(char**)bstr != null ? Module1.SysAllocStringByteLen(*(sbyte**)bstr, SysStringByteLen(*(char**)bstr)) : Module1.SysAllocStringByteLen((sbyte*)0, 0U);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool CGngAction_GetActionEventData_(
      CGngAction* a,
      TPlcActionEventDataRecord* EventRecord,
      bool* DataComplete)
    {
        // Unlike most wrappers here, the native result goes back to the caller instead of to the
        // failure notifier.
        return GngAct_GetActionEventData(a, EventRecord, DataComplete);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool DBIConnectProgressCB(void* Instance, uint Progress, uint MaxProgress)
    {
        // A null Instance means there is no managed listener, and returning true lets the
        // connection continue.
        if (Instance == null)
            return true;

        // Both counts are cast to int, so values above int.MaxValue become negative.
        GngServerConnectProgressEventArgs args = new GngServerConnectProgressEventArgs((int)Progress, (int)MaxProgress);
        GngServerConnectProgressCallbackWrapper_GetDelegate((gcroot_GngServerConnectProgressDelegate_*)((byte*)Instance + 8)).Invoke(args);
        // A handler cancels by setting DoCancel on the shared args, which makes this method return
        // false to the native caller.
        return !args.DoCancel;
    }

    internal static unsafe void GngServerConnectProgressCallbackWrapper_Destroy(GngServerConnectProgressCallbackWrapper* w)
    {
        // Releases only the delegate handle at byte 8. The wrapper's own memory is not freed here.
        GngServerConnectProgressCallbackWrapper_ReleaseDelegate((gcroot_GngServerConnectProgressDelegate_*)((byte*)w + 8));
    }

    /// <summary>
    /// Fills the 32 bytes starting at offset 0: the first int gets 32, the third gets int.MaxValue,
    /// and the second and fourth ints and both 64-bit fields at 16 and 24 get zero.
    /// </summary>
    internal static unsafe TConnectResultExInternal* TConnectResultExInternal_Construct(TConnectResultExInternal* connectResult)
    {
        *(int*)connectResult = 32;
        *(int*)((byte*)connectResult + 4) = 0;
        *(int*)((byte*)connectResult + 8) = int.MaxValue;
        *(int*)((byte*)connectResult + 12) = 0;
        *(long*)((byte*)connectResult + 16) = 0L;
        *(long*)((byte*)connectResult + 24) = 0L;
        return connectResult;
    }

    internal static unsafe TVCADataInW* TVCADataInW_Copy(TVCADataInW* vcaData, TVCADataInW* source)
    {
        // Copies the shared base part first, then copies the int at byte 120 separately.
        TVCADataInBase_Copy((TVCADataInBase*)vcaData, (TVCADataInBase*)source);
        *(int*)((byte*)vcaData + 120) = *(int*)((byte*)source + 120);
        return vcaData;
    }

    internal static unsafe void NativeDeviceBrowserCallback(void* Instance, TGngDeviceBrowserInfoW* Info, [MarshalAs(UnmanagedType.U1)] bool NewModule)
    {
        // Without a wrapper there is no handler, so the call returns without raising anything.
        if (Instance == null)
            return;

        // Dereferencing Info copies the native record by value before the handler runs, so the
        // handler does not depend on the native buffer staying alive.
        GngDeviceBrowserEventArgs args = new GngDeviceBrowserEventArgs(new GngDeviceBrowserInfo(*Info), NewModule);
        // Here Instance itself is the handle field, because the device browser wrapper keeps its
        // handle at offset 0.
        GngDeviceBrowserCallbackWrapper_GetDelegate((gcroot_GngDeviceBrowserCallbackDelegate_*)Instance).Invoke(args);
    }

    internal static unsafe void* GngDeviceBrowserCallbackWrapper_DeletingDestroy(GngDeviceBrowserCallbackWrapper* w, uint flags)
    {
        GngDeviceBrowserCallbackWrapper_ReleaseDelegate((gcroot_GngDeviceBrowserCallbackDelegate_*)w);
        // Bit 0 of flags decides whether the 4-byte wrapper block is freed as well. Without that
        // bit, only the delegate handle is released.
        if ((flags & 1u) != 0u)
            delete(w, 4u);
        return w;
    }

    /// <summary>
    /// Releases the delegate handle but leaves the wrapper memory to its owner.
    /// </summary>
    internal static unsafe void GngDeviceBrowserCallbackWrapper_Destroy(GngDeviceBrowserCallbackWrapper* w)
    {
        GngDeviceBrowserCallbackWrapper_ReleaseDelegate((gcroot_GngDeviceBrowserCallbackDelegate_*)w);
    }

    internal static unsafe void DBIPLCCallbackCB(void* Instance, TGngPlcNotificationType NotificationType, TGngPlcNotification* Notification)
    {
        // A null Instance means no listener, so the notification is dropped.
        if (Instance == null)
            return;

        // The native notification is wrapped in a managed GngPlcNotification before the handler is
        // invoked.
        PLCCallbackEventArgs args = new PLCCallbackEventArgs(new GngPlcNotification(Notification));
        PLCCallbackWrapper_GetDelegate((gcroot_PLCCallbackDelegate_*)((byte*)Instance + 8)).Invoke(args);
    }

    internal static unsafe void* PLCCallbackWrapper_DeletingDestroy(PLCCallbackWrapper* w, uint flags)
    {
        PLCCallbackWrapper_ReleaseDelegate((gcroot_PLCCallbackDelegate_*)((byte*)w + 8));
        // Works like the device browser version, but the block is 12 bytes: the handle at byte 8
        // plus its 4 bytes.
        if ((flags & 1u) != 0u)
            delete(w, 12u);
        return w;
    }

    internal static unsafe void PLCCallbackWrapper_Destroy(PLCCallbackWrapper* w)
    {
        // Releases only the handle at byte 8, leaving the 12-byte wrapper allocated.
        PLCCallbackWrapper_ReleaseDelegate((gcroot_PLCCallbackDelegate_*)((byte*)w + 8));
    }

    // from TMetaDataMOSItemDesc

    internal static unsafe TMetaDataMOSItemDesc* TMetaDataMOSItemDesc_Construct(TMetaDataMOSItemDesc* itemDesc)
    {
        // This is the quiet NaN bit pattern. Any comparison against these eight doubles is false
        // until they are assigned. Bytes 0 to 7 are left untouched.
        double quietNaN = BitConverter.Int64BitsToDouble(0x7FF8000000000000L);
        *(long*)((byte*)itemDesc + 8) = 0L;
        *(long*)((byte*)itemDesc + 16) = 0L;
        *(double*)((byte*)itemDesc + 48) = quietNaN;
        *(double*)((byte*)itemDesc + 40) = quietNaN;
        *(double*)((byte*)itemDesc + 32) = quietNaN;
        *(double*)((byte*)itemDesc + 24) = quietNaN;
        *(double*)((byte*)itemDesc + 80) = quietNaN;
        *(double*)((byte*)itemDesc + 72) = quietNaN;
        *(double*)((byte*)itemDesc + 64) = quietNaN;
        *(double*)((byte*)itemDesc + 56) = quietNaN;
        return itemDesc;
    }

    // from std::vector<TMetaDataMOSXMLValueFilter>

    internal static unsafe TMetaDataMOSXMLValueFilter* TMetaDataMOSXMLValueFilterVector_At(std.vector_TMetaDataMOSXMLValueFilter_* vector, uint _Pos)
    {
        // There is no bounds check: _Pos is multiplied by the 24-byte element size and added to
        // begin, so position 2 lands at byte 48.
        return (TMetaDataMOSXMLValueFilter*)(*(byte**)vector + _Pos * 24u);
    }

    internal static unsafe uint TMetaDataMOSXMLValueFilterVector_Size(std.vector_TMetaDataMOSXMLValueFilter_* vector)
    {
        // The byte distance from begin to end is divided by 24. For example, 72 bytes give 3
        // filters, and an empty vector gives 0.
        return (uint)((*(int*)((byte*)vector + 4) - *(int*)vector) / 24);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool TMetaDataMOSXMLValueFilterVector_Empty(std.vector_TMetaDataMOSXMLValueFilter_* vector)
    {
        // The vector is empty exactly when the begin and end pointers are equal; no size is
        // computed.
        return *(int*)vector == *(int*)((byte*)vector + 4);
    }

    internal static unsafe void TMetaDataMOSXMLValueFilterVector_PushBack(std.vector_TMetaDataMOSXMLValueFilter_* vector, TMetaDataMOSXMLValueFilter* _Val)
    {
        // Hands the same element pointer to EmplaceBack.
        TMetaDataMOSXMLValueFilterVector_EmplaceBack(vector, _Val);
    }

    internal static unsafe void TMetaDataMOSXMLValueFilterVector_Destroy(std.vector_TMetaDataMOSXMLValueFilter_* vector)
    {
        // Tidy releases the element storage. The vector object itself stays with its owner.
        TMetaDataMOSXMLValueFilterVector_Tidy(vector);
    }
}
