namespace Logistream.Integration.MobileCam.Interaction
{
    /// <summary>
    /// The server's answer to a command: the command's code, then [u8 ResultCode][fields of the respond]
    /// </summary>
    public abstract class RespondBase : CommandBase
    {
        protected RespondBase(CommandCode code, ResultCode resultCode) : base(code)
        {
            ResultCode = resultCode;
        }

        public ResultCode ResultCode { get; private set; }

        internal override void WriteFields(PacketWriter writer)
        {
            writer.WriteByte((byte)ResultCode);
        }

        internal override void ReadFields(PacketReader reader)
        {
            ResultCode = (ResultCode)reader.ReadByte();
        }
    }
}
