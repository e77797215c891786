/*
 * Stands in for the enums of the video-management vendor's managed client SDK (namespace
 * ALVEZO.Ellevia.Wrapper.DBI) that the wrapper parts and the G-Core server of Integration.Velrodex.Common.Gng use.
 * Byte-backed values follow the native records the wrapper reads.
 */
using System;

namespace ALVEZO.Ellevia.Wrapper.DBI
{
    public enum GngServerConnectResult
    {
        connectOk = 0,
        connectWarningInvalidHeaders = 1,
        connectLoginRequired = 50,
        connectAlreadyLoggedIn = 51,
        connectWarningMax = 99,
        connectAborted = 100,
        connectGenericError = 101,
        connectNegotiationFailed = 102,
        connectContentEncrypted = 103,
        connectFileEmpty = 200,
        connectFileAccessError = 201,
        connectFileInvalid = 202,
        connectFileInvalidVersion = 203,
        connectFileCouldNotOpen = 204,
        connectTapeNotCompatible = 250,
        connectTapeNotReady = 251,
        connectTapeInvalid = 252,
        connectTapeEmpty = 253,
        connectTapeInvalidVersion = 254,
        connectTapeCouldNotOpen = 255,
        connectTapeCleaningRequired = 256,
        connectRemoteUnknownError = 300,
        connectRemoteTcpError = 301,
        connectRemoteUnknownUser = 302,
        connectRemoteLicenceLimitExceeded = 303,
        connectRemoteClientInterfaceTooOld = 304,
        connectRemoteServerInterfaceTooOld = 305,
        connectRemoteSecondUserRequired = 306,
        connectRemoteConnectionLimitExceeded = 307,
        connectRemoteLoginNoUserRights = 308,
        connectServerStarting = 309,
        connectServerUnlicenced = 310,
        connectClientCertInvalid = 311,
        connectInProgress = 0x7FFFFFFE,
        connectNotConnected = 0x7FFFFFFF
    }

    public enum TCryptAlgorithm
    {
        caDefault = 0
    }

    public enum GngFLTMShrinkMode
    {
        sm_Dummy = 0
    }

    public enum GngAlarmInputState : byte
    {
    }

    public enum GngAlarmOutputState : byte
    {
    }

    public enum GngVideoSyncState : byte
    {
    }

    public enum GngContrastState : byte
    {
    }

    public enum GngVideoSignalNorm : byte
    {
    }

    public enum GngDbeFileOperationResultCode
    {
        dforUnknownCommand = 0
    }

    public enum GngDbeDatabaseState
    {
        DbeStateDummy = 0
    }

    public enum GngSQLFetchState
    {
    }

    public enum GngSQLDataType
    {
    }

    [Flags]
    public enum GngMediaHdrFlags
    {
    }

    [Flags]
    public enum GngVideoHdrFlags
    {
    }

    [Flags]
    public enum GngAudioHdrFlags
    {
    }

    public enum GngFrameClass : byte
    {
    }

    public enum GngColorCoding : byte
    {
    }

    public enum GngCodecCompressorType
    {
    }

    /// <summary>
    /// Video media classes are 0, 3 and 5, audio classes 1 and 4 (as the media header is read).
    /// </summary>
    public enum GngMediaClass : byte
    {
        GNG_VIDEO = 0,
        GNG_AUDIO = 1
    }

    public enum GngDifferentialType : byte
    {
        GNG_DIFFTYPE_NONE = 0,
        GNG_DIFFTYPE_DIFF = 1
    }

    public enum GngBlockedDatabaseMode
    {
        bdmAll = 1,
        bdmOlderThan = 2,
        bdmBefore = 3,
        bdmDummyValue = int.MaxValue
    }

    public enum GngSQLFetchMode
    {
        ArrayFetch,
        DataBaseFetch
    }

    public enum GngPlcNotificationType
    {
        Disconnected,
        CallbackClosed,
        Action,
        SystemParameter,
        ConnectionLost
    }

    public enum GngMediaEmulationLevel
    {
        GNG_MED_EMLEV_NOEMULATION = 0
    }

    [Flags]
    public enum GngMediaMask
    {
        GNG_MED_MASK_VIDEO = 1,
        GNG_MED_MASK_AUDIO = 2,
        GNG_MED_MASK_ALL = GNG_MED_MASK_VIDEO | GNG_MED_MASK_AUDIO
    }

    public enum GngMediaTaskMode
    {
        GNG_MEDIATASK_NONE = 0,
        GNG_MEDIATASK_EVENT = 1
    }

    public enum GngLiveStreamConnectionType
    {
        GNG_LIVESTREAM_DEFAULT = 0
    }

    public enum GngRegistryMacroResult
    {
        Ok = 0,
        NotFound = 1
    }

    public enum GngNodeType
    {
        Empty = 0,
        Int32 = 1,
        NameWString = 2
    }
}
