/*
 * Client-side mirror of the server's ConnectedDevices (the phones logged in to the MobileCam server),
 * items "EndpointData" keyed by the device id. SaveRawFrames is the one value the client may change.
 */
using System;

using Newtonsoft.Json.Linq;

namespace Logistream.Plugin.ExternalSystem.MobileCam.Client
{
    public class CollectionConnectedDevices : CollectionMirror<EndpointData>
    {
        public CollectionConnectedDevices(Guid ownerGuid) : base(ownerGuid, "ConnectedDevices", "EndpointData")
        {
        }

        protected override EndpointData CreateItem(string key)
        {
            return new EndpointData(key, SendItemProperty);
        }
    }

    public class EndpointData : CollectionMirrorItem
    {
        private bool _isConnected;
        private long _gmtOffsetMs;
        private string? _ipAddress;
        private string? _username;
        private int _videoCodec;
        private int _audioCodec;
        private bool _saveRawFrames;
        private DateTime _frameGmt0Time;
        private int _videoFrameRate;
        private int _audioFrameRate;

        public EndpointData(string key, Action<string, string, JToken> sendItemProperty) : base(key, sendItemProperty)
        {
        }

        public string DeviceId => Key;
        public bool IsConnected => _isConnected;
        public long GmtOffsetMs => _gmtOffsetMs;
        public string? IpAddress => _ipAddress;
        public string? Username => _username;
        /// <summary>The media packet type of the video frames, as the server's number.</summary>
        public int VideoCodec => _videoCodec;
        /// <summary>The media packet type of the audio frames, as the server's number.</summary>
        public int AudioCodec => _audioCodec;
        public DateTime FrameGmt0Time => _frameGmt0Time;
        public int VideoFrameRate => _videoFrameRate;
        public int AudioFrameRate => _audioFrameRate;

        public bool SaveRawFrames
        {
            get => _saveRawFrames;
            set
            {
                if (_saveRawFrames != value)
                {
                    _saveRawFrames = value;
                    SendProperty(nameof(SaveRawFrames), new JValue(value));
                }
            }
        }
    }
}
