namespace Logistream.Integration.MobileCam.Interaction
{
    /// <summary>
    /// Video client's poll: [Poll][string ClientName]
    /// </summary>
    public class PollCommand : CommandBase
    {
        private PollCommand() : base(CommandCode.Poll)
        {
        }

        public PollCommand(string clientName) : this()
        {
            ClientName = clientName;
        }

        public string ClientName { get; private set; }

        internal override void WriteFields(PacketWriter writer)
        {
            writer.WriteString(ClientName);
        }

        internal override void ReadFields(PacketReader reader)
        {
            ClientName = reader.ReadString();
        }
    }

    /// <summary>
    /// A command about one camera: [code][string CameraId]
    /// </summary>
    public abstract class CameraCommandBase : CommandBase
    {
        protected CameraCommandBase(CommandCode code, string cameraId) : base(code)
        {
            CameraId = cameraId;
        }

        public string CameraId { get; private set; }

        internal override void WriteFields(PacketWriter writer)
        {
            writer.WriteString(CameraId);
        }

        internal override void ReadFields(PacketReader reader)
        {
            CameraId = reader.ReadString();
        }
    }

    public class StartFrameStreamCommand : CameraCommandBase
    {
        private StartFrameStreamCommand() : this(null)
        {
        }

        public StartFrameStreamCommand(string cameraId) : base(CommandCode.StartFrameStream, cameraId)
        {
        }
    }

    /// <summary>
    /// [StopFrameStream], no fields
    /// </summary>
    public class StopFrameStreamCommand : CommandBase
    {
        public StopFrameStreamCommand() : base(CommandCode.StopFrameStream)
        {
        }
    }

    public class GetIsFrameStreamStartedCommand : CameraCommandBase
    {
        private GetIsFrameStreamStartedCommand() : this(null)
        {
        }

        public GetIsFrameStreamStartedCommand(string cameraId) : base(CommandCode.GetIsFrameStreamStarted, cameraId)
        {
        }
    }

    public class GetIsCameraConnectedCommand : CameraCommandBase
    {
        private GetIsCameraConnectedCommand() : this(null)
        {
        }

        public GetIsCameraConnectedCommand(string cameraId) : base(CommandCode.GetIsCameraConnected, cameraId)
        {
        }
    }
}
