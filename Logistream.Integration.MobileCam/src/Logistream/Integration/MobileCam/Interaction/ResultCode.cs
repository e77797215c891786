namespace Logistream.Integration.MobileCam.Interaction
{
    public enum ResultCode : byte
    {
        Ok = 0,
        NoError = Ok,
        Normal = Ok,
        Error = 1,
        NotConnected = 2,
        Timeout = 3
    }
}
