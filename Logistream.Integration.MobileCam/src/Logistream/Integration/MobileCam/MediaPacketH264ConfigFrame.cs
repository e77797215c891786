/*
 * Splits an H.264 configuration frame body into two length-prefixed parameter sets and keeps a
 * copy of the whole body. The layout read is one length byte and that many PPS bytes, then one
 * length byte and that many SPS bytes. Bytes after the SPS are kept in Buffer but otherwise
 * ignored. Each getter returns a new array on every call.
 */
using System;
using System.Collections.Generic;

namespace Logistream.Integration.MobileCam
{
    public class MediaPacketH264ConfigFrame
    {
        private readonly List<byte> _pps = new List<byte>();
        private readonly List<byte> _sps = new List<byte>();
        private readonly List<byte> _frameBodyBuffer = new List<byte>();

        public MediaPacketH264ConfigFrame()
        {
            Clear();
        }

        public byte[] Pps
        {
            get
            {
                return _pps.ToArray();
            }
        }
        public byte[] Sps
        {
            get
            {
                return _sps.ToArray();
            }
        }
        public byte[] Buffer
        {
            get
            {
                return _frameBodyBuffer.ToArray();
            }
        }

        /// <summary>
        /// Example: {2, 0xA1, 0xA2, 1, 0xB1} yields Pps {0xA1, 0xA2} and Sps {0xB1}. A single
        /// length byte limits each set to 255 bytes. If an exception is thrown, Buffer still holds
        /// the input and Pps may already be filled.
        /// </summary>
        internal void ParseBuffer(byte[] buffer)
        {
            Clear();
            _frameBodyBuffer.AddRange(buffer);
            int position = 0;
            if (position >= buffer.Length)
            {
                throw new ArgumentException("H264 config frame is too short.", nameof(buffer));
            }
            byte ppsLength = buffer[position];
            position++;
            // Checked against the bytes left after the length byte. ppsLength may equal that
            // remainder, in which case the next check rejects the missing SPS length byte.
            if (ppsLength > buffer.Length - position)
            {
                throw new ArgumentException("PPS length exceeds the frame size.", nameof(buffer));
            }
            _pps.AddRange(_frameBodyBuffer.GetRange(position, ppsLength));
            position += ppsLength;
            if (position >= buffer.Length)
            {
                throw new ArgumentException("H264 config frame is too short.", nameof(buffer));
            }
            byte spsLength = buffer[position];
            position++;
            if (spsLength > buffer.Length - position)
            {
                throw new ArgumentException("SPS length exceeds the frame size.", nameof(buffer));
            }
            _sps.AddRange(_frameBodyBuffer.GetRange(position, spsLength));
        }

        /// <summary>
        /// Empties all three lists; ParseBuffer calls it first so a reused instance never mixes two
        /// frames.
        /// </summary>
        internal void Clear()
        {
            _pps.Clear();
            _sps.Clear();
            _frameBodyBuffer.Clear();
        }
    }
}
