/*
 * Parses one binary media packet made of a 17-byte header (big-endian length, sequence number,
 * microsecond timestamp and a type byte) followed by a frame body. Both constructors clear the two
 * sub-frame objects and call ParseBuffer, which copies the input, checks its size, decodes the
 * header and slices out the body. The timestamp bytes in the stored copy are rewritten from the
 * parsed time, so Buffer can differ from the input there. Depending on the type and flag bits, the
 * body is also passed to H264ConfigFrame or PhotoEventFrame.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Logistream.Integration.MobileCam
{
    public class MediaPacket
    {
        /// <summary>
        /// Holds the whole input, including any bytes past Length, with the timestamp field
        /// re-encoded.
        /// </summary>
        private readonly List<byte> _buffer = new List<byte>();
        /// <summary>
        /// Holds bytes 17 up to Length, that is, the packet without its header.
        /// </summary>
        private readonly List<byte> _frameBodyBuffer = new List<byte>();
        public MediaPacketH264ConfigFrame H264ConfigFrame { get; } = new MediaPacketH264ConfigFrame();
        public MediaPacketPhotoEventFrame PhotoEventFrame { get; } = new MediaPacketPhotoEventFrame();

        public MediaPacket(byte[] buffer, long gmtOffsetMs)
        {
            H264ConfigFrame.Clear();
            PhotoEventFrame.Clear();
            ParseBuffer(buffer, gmtOffsetMs);
        }

        public MediaPacket(byte[] buffer)
        {
            H264ConfigFrame.Clear();
            PhotoEventFrame.Clear();
            ParseBuffer(buffer, 0);
        }
        public byte[] Buffer
        {
            get
            {
                return _buffer.ToArray();
            }
        }
        public byte[] FrameBody
        {
            get
            {
                return _frameBodyBuffer.ToArray();
            }
        }
        public uint Length { get; protected set; }
        public uint Number { get; protected set; }
        public DateTime Gmt0Time { get; protected set; }
        public TimeSpan GmtOffset { get; protected set; }
        public MediaPacketType PacketType { get; protected set; }
        public bool IsH264ConfigFrame { get; protected set; }
        public bool IsKeyFrame { get; protected set; }
        /// <summary>
        /// Adds the offset given at parse time; a zero offset from the one-argument constructor
        /// returns Gmt0Time unchanged.
        /// </summary>
        public DateTime GetLocalTime()
        {
            return Gmt0Time.Add(GmtOffset);
        }

        internal void ParseBuffer(byte[] buffer, long gmtOffsetMs)
        {
            _buffer.Clear();
            _frameBodyBuffer.Clear();
            // 17 is the header size: 4 length bytes, 4 number bytes, 8 timestamp bytes and 1 type
            // byte.
            if (buffer == null || buffer.Length < 17)
            {
                throw new ArgumentException("Media packet is shorter than its header.", nameof(buffer));
            }
            _buffer.AddRange(buffer);
            H264ConfigFrame.Clear();
            PhotoEventFrame.Clear();

            // Fields are big-endian in the packet; reversing them gives the order BitConverter
            // reads on a little-endian host.
            byte[] fieldBytes = _buffer.GetRange(0, 4).ToArray();
            Array.Reverse(fieldBytes);
            Length = BitConverter.ToUInt32(fieldBytes, 0);
            // Length counts the header too, so it must cover at least the 17 header bytes and may
            // not run past the input.
            if (Length < 17 || Length > (uint)buffer.Length)
            {
                throw new ArgumentException("Media packet length does not match the buffer size.", nameof(buffer));
            }
            fieldBytes = _buffer.GetRange(4, 4).ToArray();
            Array.Reverse(fieldBytes);
            Number = BitConverter.ToUInt32(fieldBytes, 0);
            fieldBytes = _buffer.GetRange(8, 8).ToArray();
            Array.Reverse(fieldBytes);
            long microseconds = BitConverter.ToInt64(fieldBytes, 0);
            // For example, 1500000 microseconds becomes 1500 milliseconds after 1970-01-01.
            Gmt0Time = (new DateTime(1970, 1, 1, 0, 0, 0)).AddMilliseconds(microseconds / 1000d);
            GmtOffset = TimeSpan.FromMilliseconds(gmtOffsetMs);
            TimeSpan timeSpan = Gmt0Time.Subtract(new DateTime(1970, 1, 1, 0, 0, 0));
            // Converted back as whole milliseconds times 1000, so the value written is always a
            // multiple of 1000.
            byte[] bytes = BitConverter.GetBytes((long)timeSpan.TotalMilliseconds * 1000);
            Array.Reverse(bytes);
            _buffer[8] = bytes[0];
            _buffer[9] = bytes[1];
            _buffer[10] = bytes[2];
            _buffer[11] = bytes[3];
            _buffer[12] = bytes[4];
            _buffer[13] = bytes[5];
            _buffer[14] = bytes[6];
            _buffer[15] = bytes[7];

            List<byte> frameTypeBytes = _buffer.GetRange(16, 1);
            // The low four bits give the type, bit 0x10 the config flag and bit 0x20 the key-frame
            // flag.
            PacketType = (MediaPacketType)(frameTypeBytes[0] & 15);
            IsH264ConfigFrame = (frameTypeBytes[0] & 16) == 16;
            IsKeyFrame = (frameTypeBytes[0] & 32) == 32;
            _frameBodyBuffer.AddRange(_buffer.GetRange(17, (int)Length - 17));
            switch (PacketType)
            {
                case MediaPacketType.H264:
                    if (IsH264ConfigFrame)
                    {
                        H264ConfigFrame.ParseBuffer(_frameBodyBuffer.ToArray());
                    }
                    break;
                // Jpeg bodies are only available through FrameBody.
                case MediaPacketType.Jpeg:
                    break;
                case MediaPacketType.Event:
                case MediaPacketType.Scan:
                case MediaPacketType.Nfc:
                    // The same 0x10 bit decides whether these types carry a photo event frame to
                    // parse.
                    if (IsH264ConfigFrame)
                    {
                        PhotoEventFrame.ParseBuffer(_frameBodyBuffer.ToArray());
                    }
                    break;
            }
        }
    }
}
