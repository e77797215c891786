/*
 * Stands in for the record declarations of the video-management vendor's native media player
 * library (namespace Ellevia of its headers), laid out as the managed wrapper writes them.
 */
using System.Runtime.InteropServices;

namespace Ellevia
{
    [StructLayout(LayoutKind.Sequential, Size = 40)]
    public struct TPlayerParams
    {
        public int StructSize;
        [MarshalAs(UnmanagedType.U1)] public bool EnableMaxDelay;
        [MarshalAs(UnmanagedType.U1)] public bool EnableFrameSkipping;
        [MarshalAs(UnmanagedType.U1)] public bool StopOnEOD;
        [MarshalAs(UnmanagedType.U1)] public bool UnsyncAudio;
        public int MaxPlaybackDelay;
        public int PlaySpeedFactor;
        public int PlaySpeedDelay;
        public int AudioLevel;
        public int PreBufferSizeMS;
        public int RuntimeBufferSizeMS;
        public int FetchRecordCount;
        public sbyte LiveStreamDelayMS;
        public sbyte LetterBoxedPillarBoxed;
        [MarshalAs(UnmanagedType.U1)] public bool NonBlockingViewerSync;
        public byte PlaySmoothFactor;
    }

    public struct TElleviaRegNode
    {
    }
}
