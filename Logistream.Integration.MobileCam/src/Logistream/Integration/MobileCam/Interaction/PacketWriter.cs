using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Logistream.Integration.MobileCam.Interaction
{
    /// <summary>
    /// Writes message fields: integers big-endian; bool and enums as one byte; string as [i32 UTF-8 length, -1 for null][bytes];
    /// bytes as [i32 length, -1 for null][bytes]; DateTime as i64 DateTime.ToBinary(); TimeSpan as i64 ticks
    /// </summary>
    internal sealed class PacketWriter
    {
        private readonly MemoryStream _stream = new MemoryStream();

        public void WriteByte(byte value)
        {
            _stream.WriteByte(value);
        }

        public void WriteBool(bool value)
        {
            _stream.WriteByte(value ? (byte)1 : (byte)0);
        }

        public void WriteUInt32(uint value)
        {
            for (var shift = 24; shift >= 0; shift -= 8)
                _stream.WriteByte((byte)(value >> shift));
        }

        public void WriteInt32(int value)
        {
            WriteUInt32(unchecked((uint)value));
        }

        public void WriteInt64(long value)
        {
            WriteUInt32(unchecked((uint)(value >> 32)));
            WriteUInt32(unchecked((uint)value));
        }

        public void WriteBytes(IList<byte> value)
        {
            if (value == null)
            {
                WriteInt32(-1);
                return;
            }
            WriteInt32(value.Count);
            foreach (var b in value)
                _stream.WriteByte(b);
        }

        public void WriteString(string value)
        {
            WriteBytes(value == null ? null : Encoding.UTF8.GetBytes(value));
        }

        public void WriteDateTime(DateTime value)
        {
            WriteInt64(value.ToBinary());
        }

        public void WriteTimeSpan(TimeSpan value)
        {
            WriteInt64(value.Ticks);
        }

        public byte[] ToArray()
        {
            return _stream.ToArray();
        }
    }

    internal sealed class PacketReader
    {
        private readonly byte[] _data;
        private int _position;

        public PacketReader(byte[] data, int position)
        {
            _data = data;
            _position = position;
        }

        public byte ReadByte()
        {
            if (_position >= _data.Length)
                throw new InvalidDataException("Message is shorter than its fields.");
            return _data[_position++];
        }

        public bool ReadBool()
        {
            return ReadByte() != 0;
        }

        public uint ReadUInt32()
        {
            uint value = 0;
            for (var i = 0; i < 4; i++)
                value = (value << 8) | ReadByte();
            return value;
        }

        public int ReadInt32()
        {
            return unchecked((int)ReadUInt32());
        }

        public long ReadInt64()
        {
            var high = (long)ReadUInt32();
            return (high << 32) | ReadUInt32();
        }

        public byte[] ReadBytes()
        {
            var length = ReadInt32();
            if (length == -1)
                return null;
            if (length < 0 || length > _data.Length - _position)
                throw new InvalidDataException($"Wrong field length {length}.");
            var value = new byte[length];
            Array.Copy(_data, _position, value, 0, length);
            _position += length;
            return value;
        }

        public string ReadString()
        {
            var bytes = ReadBytes();
            return bytes == null ? null : Encoding.UTF8.GetString(bytes);
        }

        public DateTime ReadDateTime()
        {
            return DateTime.FromBinary(ReadInt64());
        }

        public TimeSpan ReadTimeSpan()
        {
            return TimeSpan.FromTicks(ReadInt64());
        }
    }
}
