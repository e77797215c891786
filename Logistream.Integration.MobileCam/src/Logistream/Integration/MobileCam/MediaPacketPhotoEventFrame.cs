/*
 * Splits a combined frame body into an event part and a photo part, each preceded by a four-byte
 * big-endian length. The parsed bytes are held in two lists that ParseBuffer clears first, and
 * each getter returns a new array on every call. Bytes after the photo are ignored.
 */
using System;
using System.Collections.Generic;

namespace Logistream.Integration.MobileCam
{
    public class MediaPacketPhotoEventFrame
    {
        private readonly List<byte> _eventBody = new List<byte>();
        private readonly List<byte> _photoBody = new List<byte>();
        public byte[] EventBody
        {
            get
            {
                return _eventBody.ToArray();
            }
        }
        public byte[] PhotoBody
        {
            get
            {
                return _photoBody.ToArray();
            }
        }

        /// <summary>
        /// Each length field is checked for presence, and each length against the bytes that
        /// remain, so a truncated body throws ArgumentException. After a throw, the event body may
        /// already be filled.
        /// </summary>
        internal void ParseBuffer(byte[] buffer)
        {
            Clear();
            List<byte> eventAndPhotoFrameBuffer = new List<byte>(buffer);
            int position = 0;
            if (eventAndPhotoFrameBuffer.Count - position < 4)
            {
                throw new ArgumentException("Photo event frame is too short.", nameof(buffer));
            }
            byte[] lengthBytes = eventAndPhotoFrameBuffer.GetRange(position, 4).ToArray();
            // BitConverter uses the machine's byte order. Reversing the four bytes makes a
            // little-endian host read them as big-endian, e.g. 00 00 01 00 gives 256.
            Array.Reverse(lengthBytes);
            uint eventLength = BitConverter.ToUInt32(lengthBytes, 0);
            position += 4;
            // Compared as uint, so a huge length such as 0xFFFFFFFF is rejected here instead of
            // turning negative in the int cast below.
            if (eventLength > (uint)(eventAndPhotoFrameBuffer.Count - position))
            {
                throw new ArgumentException("Event length exceeds the frame size.", nameof(buffer));
            }
            _eventBody.AddRange(eventAndPhotoFrameBuffer.GetRange(position, (int)eventLength));
            position += (int)eventLength;
            if (eventAndPhotoFrameBuffer.Count - position < 4)
            {
                throw new ArgumentException("Photo event frame is too short.", nameof(buffer));
            }
            lengthBytes = eventAndPhotoFrameBuffer.GetRange(position, 4).ToArray();
            Array.Reverse(lengthBytes);
            // Read the same way as the event length, starting right after the event bytes.
            uint photoLength = BitConverter.ToUInt32(lengthBytes, 0);
            position += 4;
            if (photoLength > (uint)(eventAndPhotoFrameBuffer.Count - position))
            {
                throw new ArgumentException("Photo length exceeds the frame size.", nameof(buffer));
            }
            _photoBody.AddRange(eventAndPhotoFrameBuffer.GetRange(position, (int)photoLength));
            position += (int)photoLength;
        }

        internal void Clear()
        {
            _eventBody.Clear();
            _photoBody.Clear();
        }
    }
}
