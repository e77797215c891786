namespace Logistream.Integration.MobileCam.Interaction
{
    /// <summary>
    /// Kind of a video protocol packet: a command or its respond, or an event pushed by the video server
    /// </summary>
    public enum PacketType : byte
    {
        Command = 0,
        Event = 1
    }
}
