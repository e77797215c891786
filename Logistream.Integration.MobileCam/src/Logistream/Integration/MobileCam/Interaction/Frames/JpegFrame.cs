using System;
using System.Collections.ObjectModel;

namespace Logistream.Integration.MobileCam.Interaction.Frames
{
    public class JpegFrame : Frame
    {
        public JpegFrame(DateTime timeGmt0, TimeSpan gmtOffset, uint id, string deviceId, ReadOnlyCollection<byte> payloadData)
            : base(FrameType.Jpeg, timeGmt0, gmtOffset, id, deviceId, payloadData)
        {
        }
    }
}
