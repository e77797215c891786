/*
 * Stands in for managed classes of the video-management vendor's client SDK (namespace
 * ALVEZO.Ellevia.Wrapper.DBI) that the wrapper parts in ALVEZO.Ellevia.Wrapper.DBI use and do not hold: GUID conversion,
 * the notification release, the event arguments and delegates of the native callbacks, the
 * registry node, and the parts that let the stand-in server fill the wrapper's own classes
 * (media descriptions, PLC notifications, data packet states).
 */
using System;
using System.Runtime.CompilerServices;
using Gng;

[assembly: InternalsVisibleTo("ALVEZO.Ellevia.Wrapper.MediaPlayer")]

public delegate void GngServerConnectProgressDelegate(ALVEZO.Ellevia.Wrapper.DBI.GngServerConnectProgressEventArgs args);

public delegate void PLCCallbackDelegate(ALVEZO.Ellevia.Wrapper.DBI.PLCCallbackEventArgs args);

public delegate void GngDeviceBrowserCallbackDelegate(ALVEZO.Ellevia.Wrapper.DBI.GngDeviceBrowserEventArgs args);

namespace ALVEZO.Ellevia.Wrapper.DBI
{
    public static class UUID
    {
        public static unsafe Guid FromNativeGuid(_GUID guid)
        {
            byte[] d4 = new byte[8];
            for (int i = 0; i < 8; i++)
            {
                d4[i] = guid.Data4[i];
            }
            return new Guid((int)guid.Data1, (short)guid.Data2, (short)guid.Data3, d4);
        }
    }

    /// <summary>
    /// The notification records are the stand-in server's: each is a handle onto the managed
    /// notification it carries, released here.
    /// </summary>
    public static class NativeMethods
    {
        public static unsafe void GngPLC_Notification_Destroy(TGngPlcNotification* notification)
        {
            GngPlcNotification.ReleaseHandle(new IntPtr(notification));
        }
    }

    public class GngServerConnectProgressEventArgs : EventArgs
    {
        public GngServerConnectProgressEventArgs(int progress, int total)
        {
            this.Progress = progress;
            this.Total = total;
        }

        public int Progress { get; }

        public int Total { get; }

        public bool DoCancel { get; set; }
    }

    public class GngDeviceBrowserEventArgs : EventArgs
    {
        public GngDeviceBrowserEventArgs(GngDeviceBrowserInfo info, bool removed)
        {
            this.Info = info;
            this.Removed = removed;
        }

        public GngDeviceBrowserInfo Info { get; }

        public bool Removed { get; }
    }

    public class PLCCallbackEventArgs : EventArgs
    {
        public PLCCallbackEventArgs(GngPlcNotification plcNotification)
        {
            this.PlcNotification = plcNotification;
        }

        public GngPlcNotification PlcNotification { get; }
    }

    public class ElleviaRegNode
    {
        private readonly IntPtr _node;

        internal unsafe ElleviaRegNode(global::Ellevia.TElleviaRegNode* node)
        {
            this._node = new IntPtr(node);
        }
    }

    public partial class GngMediaDesc
    {
        private unsafe void FromNative(TGngMediaDesc* nativeMediaDesc)
        {
            this.m_NativeMediaDesc = nativeMediaDesc;
            this._Data = new IntPtr(nativeMediaDesc->Data);
            this._DataSize = nativeMediaDesc->DataSize;
            this._MediaHdr = nativeMediaDesc->MediaHdr != null ? new GngMediaHdr(nativeMediaDesc->MediaHdr) : new GngMediaHdr();
            this._SubHdr = nativeMediaDesc->SubHdr.SubHdr != null && nativeMediaDesc->MediaHdr != null
                ? new GngMediaSubHdr(new IntPtr(nativeMediaDesc->SubHdr.SubHdr), new IntPtr(nativeMediaDesc->MediaHdr))
                : new GngMediaSubHdr();
        }
    }

    public partial class GngDeviceBrowserInfo
    {
        public GngDeviceBrowserInfo()
        {
        }

        internal unsafe GngDeviceBrowserInfo(TGngDeviceBrowserInfoW info)
        {
            this._ModuleGUID = new string(info.ModuleGUID);
            this._ModuleName = new string(info.ModuleName);
            this._IPAddress = new string(info.IPAddress);
            this._NetworkName = new string(info.NetworkName);
            this._Version = new string(info.Version);
            this._PlatformID = new string(info.PlatformID);
            this._ModuleState = info.ModuleState;
            this._ModuleSpecificState = info.ModuleSpecificState;
        }
    }

    public partial class GngDataPacketState
    {
        public GngDataPacketState()
        {
        }

        internal GngDataPacketState(int recordCount, int fieldCount)
        {
            this._RecordCount = recordCount;
            this._FieldCount = fieldCount;
            this._StepWidth = 1;
        }
    }
}
