using Logistream.Integration.MobileCam.Interaction.Frames;

namespace Logistream.Integration.MobileCam.VideoClient
{
    /// <summary>
    /// Event arguments
    /// </summary>
    public class FrameEventArgs : CameraEventArgs
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="frame"></param>
        /// <param name="deviceId"></param>
        public FrameEventArgs(Frame frame, string deviceId) : base(deviceId)
        {
            Frame = frame;
        }

        /// <summary>
        /// Frame
        /// </summary>
        public Frame Frame { get; }
    }
}
