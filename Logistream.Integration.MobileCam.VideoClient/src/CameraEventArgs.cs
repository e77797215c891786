using System;

namespace Logistream.Integration.MobileCam.VideoClient
{
    /// <summary>
    /// Camera event
    /// </summary>
    public class CameraEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="deviceId"></param>
        public CameraEventArgs(string deviceId)
        {
            DeviceId = deviceId;
        }

        /// <summary>
        /// The device id
        /// </summary>
        public string DeviceId { get; }
    }
}
