/*
 * Represents one device session, owning a media-channel and a control-channel endpoint object that
 * are created with a reference back to it. Property changes on either channel are re-raised from
 * this object with the channel's property name as prefix, so one subscriber sees the whole
 * session. Username, DeviceId and GmtOffsetMs have internal setters and notify only on a real
 * change. Connection state and IP address are computed from the two channels on every read.
 */
using Flekosoft.Common;
using System;
using System.ComponentModel;
using System.Net;

namespace Logistream.Integration.MobileCam
{
    public class EndpointData : PropertyChangedErrorNotifyDisposableBase
    {
        private long _gmtOffsetMs;
        /// <summary>
        /// Both identifiers start as empty strings rather than null.
        /// </summary>
        private string _username = string.Empty;
        private string _deviceId = string.Empty;

        /// <summary>
        /// Both channels are created before their PropertyChanged handlers are attached, and each
        /// receives this instance before its constructor has finished.
        /// </summary>
        public EndpointData()
        {
            MediaProtocolEndpointData = new MobileCamMediaProtocolEndpointData(this);
            ControlProtocolEndpointData = new MobileCamControlProtocolEndpointData(this);
            MediaProtocolEndpointData.PropertyChanged += new PropertyChangedEventHandler(MediaProtocolEndpointData_PropertyChanged);
            ControlProtocolEndpointData.PropertyChanged += new PropertyChangedEventHandler(ControlProtocolEndpointData_PropertyChanged);
        }

        private void ControlProtocolEndpointData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The prefix keeps the two channels apart: an IsConnected change on the control
            // channel arrives as "ControlProtocolEndpointData.IsConnected".
            OnPropertyChanged($"ControlProtocolEndpointData.{e.PropertyName}");
        }

        private void MediaProtocolEndpointData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged($"MediaProtocolEndpointData.{e.PropertyName}");
        }

        public string Username
        {
            get
            {
                return _username;
            }
            internal set
            {
                if (_username != value)
                {
                    _username = value;
                    OnPropertyChanged(nameof(Username));
                }
            }
        }
        public string DeviceId
        {
            get
            {
                return _deviceId;
            }
            internal set
            {
                if (_deviceId != value)
                {
                    _deviceId = value;
                    OnPropertyChanged(nameof(DeviceId));
                }
            }
        }
        public long GmtOffsetMs
        {
            get
            {
                return _gmtOffsetMs;
            }
            internal set
            {
                if (_gmtOffsetMs != value)
                {
                    _gmtOffsetMs = value;
                    OnPropertyChanged(nameof(GmtOffsetMs));
                }
            }
        }

        /// <summary>
        /// Converts the millisecond offset, e.g. 10800000 becomes 3 hours, and a negative value
        /// gives a negative TimeSpan. It raises no notification of its own.
        /// </summary>
        public TimeSpan GmtOffset
        {
            get
            {
                return TimeSpan.FromMilliseconds(GmtOffsetMs);
            }
        }
        /// <summary>
        /// The control channel's address wins when both channels are connected; the result is null
        /// when neither is.
        /// </summary>
        public IPAddress IpAddress
        {
            get
            {
                if (ControlProtocolEndpointData.IsConnected)
                {
                    return ControlProtocolEndpointData.RemoteIpEndPoint.Address;
                }
                else if (MediaProtocolEndpointData.IsConnected)
                {
                    return MediaProtocolEndpointData.RemoteIpEndPoint.Address;
                }
                return null;
            }
        }
        /// <summary>
        /// True while at least one of the two channels reports a connection.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                return MediaProtocolEndpointData.IsConnected || ControlProtocolEndpointData.IsConnected;
            }
        }
        public MobileCamMediaProtocolEndpointData MediaProtocolEndpointData { get; }
        public MobileCamControlProtocolEndpointData ControlProtocolEndpointData { get; }
        /// <summary>
        /// Disposes both owned channel objects before the base disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                MediaProtocolEndpointData.Dispose();
                ControlProtocolEndpointData.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
