using System;
using System.Collections.ObjectModel;

namespace Logistream.Integration.MobileCam.Interaction.Frames
{
    public class H264ConfigFrame : Frame
    {
        public H264ConfigFrame(DateTime timeGmt0, TimeSpan gmtOffset, uint id, string deviceId, ReadOnlyCollection<byte> pps, ReadOnlyCollection<byte> sps)
            : base(FrameType.H264Config, timeGmt0, gmtOffset, id, deviceId, null)
        {
            Pps = pps ?? new ReadOnlyCollection<byte>(new byte[0]);
            Sps = sps ?? new ReadOnlyCollection<byte>(new byte[0]);
        }

        public ReadOnlyCollection<byte> Pps { get; }
        public ReadOnlyCollection<byte> Sps { get; }
    }
}
