using System;
using System.IO;

namespace Logistream.Integration.MobileCam.Interaction
{
    /// <summary>
    /// Packets of the video server protocol: [u32 BE total length, header included][u8 PacketType][payload].
    /// The payload is a message made by <see cref="CommandBase.AsArray"/>: [u8 CommandCode][fields].
    /// </summary>
    public static class PacketFabric
    {
        public const int HeaderLength = 5;

        public static int GetPacketLength(byte[] header)
        {
            if (header == null || header.Length < HeaderLength)
                throw new ArgumentException("Packet is shorter than its header.", nameof(header));
            var length = (header[0] << 24) | (header[1] << 16) | (header[2] << 8) | header[3];
            if (length <= HeaderLength)
                throw new InvalidDataException($"Wrong packet length {length}.");
            return length;
        }

        public static byte[] GetPacketPayload(byte[] packet, out PacketType packetType)
        {
            var length = GetPacketLength(packet);
            if (packet.Length < length)
                throw new ArgumentException("Packet is shorter than its length.", nameof(packet));
            packetType = (PacketType)packet[4];
            var payload = new byte[length - HeaderLength];
            Array.Copy(packet, HeaderLength, payload, 0, payload.Length);
            return payload;
        }

        public static byte[] CreatePacket(byte[] payload, PacketType packetType)
        {
            if (payload == null || payload.Length == 0)
                throw new ArgumentException("Packet payload is empty.", nameof(payload));
            var length = payload.Length + HeaderLength;
            var packet = new byte[length];
            packet[0] = (byte)(length >> 24);
            packet[1] = (byte)(length >> 16);
            packet[2] = (byte)(length >> 8);
            packet[3] = (byte)length;
            packet[4] = (byte)packetType;
            Array.Copy(payload, 0, packet, HeaderLength, payload.Length);
            return packet;
        }
    }
}
