using System;
using System.Collections.ObjectModel;

namespace Logistream.Integration.MobileCam.Interaction.Frames
{
    /// <summary>
    /// A scan (bar/QR code or NFC) made on the phone; PayloadData holds the photo taken with it (empty without one)
    /// </summary>
    public class ScanFrame : Frame
    {
        public ScanFrame(DateTime timeGmt0, TimeSpan gmtOffset, uint id, string deviceId)
            : this(timeGmt0, gmtOffset, id, deviceId, null)
        {
        }

        public ScanFrame(DateTime timeGmt0, TimeSpan gmtOffset, uint id, string deviceId, ReadOnlyCollection<byte> photo)
            : base(FrameType.ScanFrame, timeGmt0, gmtOffset, id, deviceId, photo)
        {
        }
    }
}
