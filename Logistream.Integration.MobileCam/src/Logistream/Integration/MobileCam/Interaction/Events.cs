using System;
using System.Collections.ObjectModel;
using System.IO;
using Logistream.Integration.MobileCam.Interaction.Frames;

namespace Logistream.Integration.MobileCam.Interaction
{
    public class CameraConnectedEvent : CameraCommandBase
    {
        private CameraConnectedEvent() : this(null)
        {
        }

        public CameraConnectedEvent(string cameraId) : base(CommandCode.CameraConnected, cameraId)
        {
        }
    }

    public class CameraDisconnectedEvent : CameraCommandBase
    {
        private CameraDisconnectedEvent() : this(null)
        {
        }

        public CameraDisconnectedEvent(string cameraId) : base(CommandCode.CameraDisconnected, cameraId)
        {
        }
    }

    /// <summary>
    /// A phone frame relayed to a video client: [CameraFrame][string CameraId][frame].
    /// Frame: [u8 FrameType][DateTime TimeGmt0][TimeSpan GmtOffset][u32 Id][string DeviceId][bytes PayloadData], then
    /// H264ConfigFrame: [bytes Pps][bytes Sps]; H264Frame: [bool IsKeyFrame];
    /// EventFrame: [string EventType][string EventName][string EventValue][string ReceiverName]
    /// </summary>
    public class CameraFrameEvent : CameraCommandBase
    {
        private CameraFrameEvent() : this(null, null)
        {
        }

        public CameraFrameEvent(string cameraId, Frame frame) : base(CommandCode.CameraFrame, cameraId)
        {
            Frame = frame;
        }

        public Frame Frame { get; private set; }

        internal override void WriteFields(PacketWriter writer)
        {
            base.WriteFields(writer);
            writer.WriteByte((byte)Frame.FrameType);
            writer.WriteDateTime(Frame.TimeGmt0);
            writer.WriteTimeSpan(Frame.GmtOffset);
            writer.WriteUInt32(Frame.Id);
            writer.WriteString(Frame.DeviceId);
            writer.WriteBytes(Frame.PayloadData);
            switch (Frame)
            {
                case H264ConfigFrame configFrame:
                    writer.WriteBytes(configFrame.Pps);
                    writer.WriteBytes(configFrame.Sps);
                    break;
                case H264Frame h264Frame:
                    writer.WriteBool(h264Frame.IsKeyFrame);
                    break;
                case EventFrame eventFrame:
                    writer.WriteString(eventFrame.EventType);
                    writer.WriteString(eventFrame.EventName);
                    writer.WriteString(eventFrame.EventValue);
                    writer.WriteString(eventFrame.ReceiverName);
                    break;
            }
        }

        internal override void ReadFields(PacketReader reader)
        {
            base.ReadFields(reader);
            var frameType = (FrameType)reader.ReadByte();
            var timeGmt0 = reader.ReadDateTime();
            var gmtOffset = reader.ReadTimeSpan();
            var id = reader.ReadUInt32();
            var deviceId = reader.ReadString();
            var payloadData = AsCollection(reader.ReadBytes());
            switch (frameType)
            {
                case FrameType.H264Config:
                    var pps = AsCollection(reader.ReadBytes());
                    Frame = new H264ConfigFrame(timeGmt0, gmtOffset, id, deviceId, pps, AsCollection(reader.ReadBytes()));
                    break;
                case FrameType.H264:
                    Frame = new H264Frame(timeGmt0, gmtOffset, id, deviceId, payloadData, reader.ReadBool());
                    break;
                case FrameType.Jpeg:
                    Frame = new JpegFrame(timeGmt0, gmtOffset, id, deviceId, payloadData);
                    break;
                case FrameType.G711:
                    Frame = new G711Frame(timeGmt0, gmtOffset, id, deviceId, payloadData);
                    break;
                case FrameType.Aac:
                    Frame = new ACCFrame(timeGmt0, gmtOffset, id, deviceId, payloadData);
                    break;
                case FrameType.EventFrame:
                    var eventType = reader.ReadString();
                    var eventName = reader.ReadString();
                    var eventValue = reader.ReadString();
                    Frame = new EventFrame(timeGmt0, gmtOffset, id, deviceId, payloadData, eventType, eventName, eventValue, reader.ReadString());
                    break;
                case FrameType.ScanFrame:
                    Frame = new ScanFrame(timeGmt0, gmtOffset, id, deviceId, payloadData);
                    break;
                default:
                    throw new InvalidDataException($"Unknown frame type {frameType}.");
            }
        }

        private static ReadOnlyCollection<byte> AsCollection(byte[] data)
        {
            return data == null ? null : new ReadOnlyCollection<byte>(data);
        }
    }
}
