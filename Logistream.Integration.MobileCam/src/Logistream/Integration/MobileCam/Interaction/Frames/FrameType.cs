namespace Logistream.Integration.MobileCam.Interaction.Frames
{
    public enum FrameType
    {
        Unknown = 0,
        H264Config,
        H264,
        H263,
        Jpeg,
        Mjpeg,
        G711,
        Aac,
        Ima4,
        EventFrame,
        ScanFrame
    }
}
