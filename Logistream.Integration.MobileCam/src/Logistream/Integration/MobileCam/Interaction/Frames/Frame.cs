using System;
using System.Collections.ObjectModel;

namespace Logistream.Integration.MobileCam.Interaction.Frames
{
    public abstract class Frame
    {
        protected Frame(FrameType frameType, DateTime timeGmt0, TimeSpan gmtOffset, uint id, string deviceId, ReadOnlyCollection<byte> payloadData)
        {
            FrameType = frameType;
            TimeGmt0 = timeGmt0;
            GmtOffset = gmtOffset;
            Id = id;
            DeviceId = deviceId;
            PayloadData = payloadData ?? new ReadOnlyCollection<byte>(new byte[0]);
        }

        public FrameType FrameType { get; }
        public DateTime TimeGmt0 { get; }
        public TimeSpan GmtOffset { get; }
        public uint Id { get; }
        public string DeviceId { get; }
        public ReadOnlyCollection<byte> PayloadData { get; }

        public DateTime GetLocalTime()
        {
            return TimeGmt0.Add(GmtOffset);
        }
    }
}
