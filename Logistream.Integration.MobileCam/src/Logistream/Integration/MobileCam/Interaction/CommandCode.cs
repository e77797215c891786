namespace Logistream.Integration.MobileCam.Interaction
{
    /// <summary>
    /// First byte of every packet payload
    /// </summary>
    public enum CommandCode : byte
    {
        Poll = 0,
        StartFrameStream = 1,
        StopFrameStream = 2,
        GetIsFrameStreamStarted = 3,
        GetIsCameraConnected = 4,
        CameraConnected = 100,
        CameraDisconnected = 101,
        CameraFrame = 102
    }
}
