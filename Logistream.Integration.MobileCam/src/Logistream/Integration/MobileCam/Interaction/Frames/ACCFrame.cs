using System;
using System.Collections.ObjectModel;

namespace Logistream.Integration.MobileCam.Interaction.Frames
{
    public class ACCFrame : Frame
    {
        public ACCFrame(DateTime timeGmt0, TimeSpan gmtOffset, uint id, string deviceId, ReadOnlyCollection<byte> payloadData)
            : base(FrameType.Aac, timeGmt0, gmtOffset, id, deviceId, payloadData)
        {
        }
    }
}
