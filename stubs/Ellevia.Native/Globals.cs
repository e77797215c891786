/*
 * Stands in for the declarations of the video-management vendor's native client library (its C
 * headers): the global GUID and FILETIME records and the native notification export that the
 * managed wrapper calls through NativeMethods. The reference assemblies hold private types named
 * _GUID, _FILETIME and NativeMethods, so these accessible declarations come first.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
public unsafe struct _GUID
{
    public uint Data1;
    public ushort Data2;
    public ushort Data3;
    public fixed byte Data4[8];
}

[StructLayout(LayoutKind.Sequential)]
public struct _FILETIME
{
    public uint dwLowDateTime;
    public uint dwHighDateTime;
}

namespace ALVEZO.Ellevia.Exceptions
{
}

namespace ALVEZO.Ellevia.Wrapper.Shared
{
}
