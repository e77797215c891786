using System;
using System.Collections.ObjectModel;

namespace Logistream.Integration.MobileCam.Interaction.Frames
{
    public class G711Frame : Frame
    {
        public G711Frame(DateTime timeGmt0, TimeSpan gmtOffset, uint id, string deviceId, ReadOnlyCollection<byte> payloadData)
            : base(FrameType.G711, timeGmt0, gmtOffset, id, deviceId, payloadData)
        {
        }
    }
}
