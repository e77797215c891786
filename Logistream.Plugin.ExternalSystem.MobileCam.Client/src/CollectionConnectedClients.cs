/*
 * Client-side mirror of the server's ConnectedClients (the clients of the video server), items
 * "VideoServerEndpointData" keyed by the client's remote end point. Read-only.
 */
using System;

using Newtonsoft.Json.Linq;

namespace Logistream.Plugin.ExternalSystem.MobileCam.Client
{
    public class CollectionConnectedClients : CollectionMirror<VideoServerEndpointData>
    {
        public CollectionConnectedClients(Guid ownerGuid) : base(ownerGuid, "ConnectedClients", "VideoServerEndpointData")
        {
        }

        protected override VideoServerEndpointData CreateItem(string key)
        {
            return new VideoServerEndpointData(key, SendItemProperty);
        }
    }

    public class VideoServerEndpointData : CollectionMirrorItem
    {
        private string? _clientName;
        private string? _deviceId;
        private bool _isStreamStarted;
        private bool _isCameraConnected;

        public VideoServerEndpointData(string key, Action<string, string, JToken> sendItemProperty) : base(key, sendItemProperty)
        {
        }

        public string RemoteEndPoint => Key;
        public string? ClientName => _clientName;
        public string? DeviceId => _deviceId;
        public bool IsStreamStarted => _isStreamStarted;
        public bool IsCameraConnected => _isCameraConnected;
    }
}
