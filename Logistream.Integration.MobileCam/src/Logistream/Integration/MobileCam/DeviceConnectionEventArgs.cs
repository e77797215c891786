/*
 * Connection event data that adds a device id to the local and remote end points carried by the
 * ConnectionEventArgs base.
 */
using System.Net;
using Flekosoft.Common.Network;

namespace Logistream.Integration.MobileCam
{
    public class DeviceConnectionEventArgs : ConnectionEventArgs
    {
        public DeviceConnectionEventArgs(string deviceId, EndPoint localEndPoint, EndPoint remoteEndPoint)
            : base(localEndPoint, remoteEndPoint)
        {
            DeviceId = deviceId;
        }
        public string DeviceId { get; }
    }
}
