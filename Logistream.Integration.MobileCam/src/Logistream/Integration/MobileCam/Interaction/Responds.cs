namespace Logistream.Integration.MobileCam.Interaction
{
    public class PollRespond : RespondBase
    {
        private PollRespond() : this(ResultCode.Error)
        {
        }

        public PollRespond(ResultCode resultCode) : base(CommandCode.Poll, resultCode)
        {
        }
    }

    public class StartFrameStreamRespond : RespondBase
    {
        private StartFrameStreamRespond() : this(ResultCode.Error)
        {
        }

        public StartFrameStreamRespond(ResultCode resultCode) : base(CommandCode.StartFrameStream, resultCode)
        {
        }
    }

    public class StopFrameStreamRespond : RespondBase
    {
        private StopFrameStreamRespond() : this(ResultCode.Error)
        {
        }

        public StopFrameStreamRespond(ResultCode resultCode) : base(CommandCode.StopFrameStream, resultCode)
        {
        }
    }

    /// <summary>
    /// A respond that carries a flag: [code][u8 ResultCode][bool Value]
    /// </summary>
    public abstract class BoolRespondBase : RespondBase
    {
        protected BoolRespondBase(CommandCode code, bool value, ResultCode resultCode) : base(code, resultCode)
        {
            Value = value;
        }

        public bool Value { get; private set; }

        internal override void WriteFields(PacketWriter writer)
        {
            base.WriteFields(writer);
            writer.WriteBool(Value);
        }

        internal override void ReadFields(PacketReader reader)
        {
            base.ReadFields(reader);
            Value = reader.ReadBool();
        }
    }

    public class GetIsFrameStreamStartedRespond : BoolRespondBase
    {
        private GetIsFrameStreamStartedRespond() : this(false, ResultCode.Error)
        {
        }

        public GetIsFrameStreamStartedRespond(bool value, ResultCode resultCode) : base(CommandCode.GetIsFrameStreamStarted, value, resultCode)
        {
        }
    }

    public class GetIsCameraConnectedRespond : BoolRespondBase
    {
        private GetIsCameraConnectedRespond() : this(false, ResultCode.Error)
        {
        }

        public GetIsCameraConnectedRespond(bool value, ResultCode resultCode) : base(CommandCode.GetIsCameraConnected, value, resultCode)
        {
        }
    }
}
