using System;
using System.Collections.ObjectModel;

namespace Logistream.Integration.MobileCam.Interaction.Frames
{
    public class H264Frame : Frame
    {
        public H264Frame(DateTime timeGmt0, TimeSpan gmtOffset, uint id, string deviceId, ReadOnlyCollection<byte> payloadData, bool isKeyFrame)
            : base(FrameType.H264, timeGmt0, gmtOffset, id, deviceId, payloadData)
        {
            IsKeyFrame = isKeyFrame;
        }

        public bool IsKeyFrame { get; }
    }
}
