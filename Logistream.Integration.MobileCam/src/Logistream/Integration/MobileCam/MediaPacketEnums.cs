/*
 * Names the packet kinds in the media stream and the kinds of scanned data.
 */
using Logistream.Integration.MobileCam.Interaction;

namespace Logistream.Integration.MobileCam
{
    public enum MediaPacketType
    {
        /// <summary>
        /// None is -1, outside the 0 to 7 range of real kinds, so a default (zero) value reads as
        /// H264 rather than None.
        /// </summary>
        None = -1,
        H264 = 0,
        G711 = 1,
        Jpeg = 2,
        ACC = 3,
        Event = 4,
        Scan = 5,
        Location = 6,
        Nfc = 7
    }

    public enum ScannedDataType
    {
        None = 0,
        BarQrCode,
        Nfc
    }
}
