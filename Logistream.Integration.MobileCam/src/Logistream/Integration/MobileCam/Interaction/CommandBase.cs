using System;
using System.IO;

namespace Logistream.Integration.MobileCam.Interaction
{
    /// <summary>
    /// A message of the video protocol (command, respond or event): [u8 CommandCode][fields of the message]
    /// </summary>
    public abstract class CommandBase
    {
        protected CommandBase(CommandCode code)
        {
            Code = code;
        }

        public CommandCode Code { get; }

        public byte[] AsArray()
        {
            var writer = new PacketWriter();
            writer.WriteByte((byte)Code);
            WriteFields(writer);
            return writer.ToArray();
        }

        internal virtual void WriteFields(PacketWriter writer)
        {
        }

        internal virtual void ReadFields(PacketReader reader)
        {
        }

        public static CommandCode GetCommandCode(byte[] data)
        {
            if (data == null || data.Length == 0)
                throw new ArgumentException("Message is empty.", nameof(data));
            return (CommandCode)data[0];
        }

        public static T FromArray<T>(byte[] data) where T : CommandBase
        {
            var command = (T)Activator.CreateInstance(typeof(T), true);
            var code = GetCommandCode(data);
            if (code != command.Code)
                throw new InvalidDataException($"Message {code} is not {typeof(T).Name}.");
            command.ReadFields(new PacketReader(data, 1));
            return command;
        }
    }
}
