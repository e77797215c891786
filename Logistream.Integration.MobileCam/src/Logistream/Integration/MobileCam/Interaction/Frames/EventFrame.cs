using System;
using System.Collections.ObjectModel;

namespace Logistream.Integration.MobileCam.Interaction.Frames
{
    /// <summary>
    /// A menu event chosen on the phone; PayloadData holds the photo taken with it (empty without one)
    /// </summary>
    public class EventFrame : Frame
    {
        public EventFrame(DateTime timeGmt0, TimeSpan gmtOffset, uint id, string deviceId, string eventType, string eventName, string eventValue)
            : this(timeGmt0, gmtOffset, id, deviceId, null, eventType, eventName, eventValue, null)
        {
        }

        public EventFrame(DateTime timeGmt0, TimeSpan gmtOffset, uint id, string deviceId, ReadOnlyCollection<byte> photo, string eventType, string eventName, string eventValue)
            : this(timeGmt0, gmtOffset, id, deviceId, photo, eventType, eventName, eventValue, null)
        {
        }

        public EventFrame(DateTime timeGmt0, TimeSpan gmtOffset, uint id, string deviceId, ReadOnlyCollection<byte> photo, string eventType, string eventName, string eventValue, string receiverName)
            : base(FrameType.EventFrame, timeGmt0, gmtOffset, id, deviceId, photo)
        {
            EventType = eventType;
            EventName = eventName;
            EventValue = eventValue;
            ReceiverName = receiverName;
        }

        public string EventType { get; }
        public string EventName { get; }
        public string EventValue { get; }
        public string ReceiverName { get; }
    }
}
