/*
 * Runs a phone-integration server by pairing a control protocol and a media protocol, which share
 * one certificate and one encryption switch, and republishing what they report as its own events
 * and property notifications. The protocols call back into GetOrAddDevice to register a device
 * against a known account, and their disconnect events prune devices that are no longer connected.
 * Settings such as addresses, ports and poll limits are held here and pushed into both protocols.
 * ResetSettings runs in the constructor, so defaults apply before Start is called, and Start and
 * Stop act on both protocols together.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using Flekosoft.Common;
using Flekosoft.Common.Logging;
using Flekosoft.Common.Network;
using System.Security.Cryptography.X509Certificates;

namespace Logistream.Integration.MobileCam
{
    /// <summary>
    /// Owns both protocol objects for its whole lifetime; they are built once in the constructor
    /// and released in Dispose.
    /// </summary>
    public class MobileCamIntegrationServer : PropertyChangedErrorNotifyDisposableBase
    {
        private readonly MobileCamControlProtocol _controlProtocol;
        private readonly MobileCamMediaProtocol _mediaProtocol;
        /// <summary>
        /// The poll fields below mirror values last pushed to the protocols, so the getters never
        /// read back from the protocol objects.
        /// </summary>
        private int _controlProtocolPollWaitTimeoutMs;
        private int _mediaProtocolPollWaitTimeoutMs;
        private int _controlProtocolPollFailLimit;
        private int _mediaProtocolPollFailLimit;
        private X509Certificate _serverCertificate;
        private string _controlProtocolAddress = "127.0.0.1";
        private string _mediaProtocolAddress = "127.0.0.1";
        /// <summary>
        /// When true, the media protocol listens on the control address, and _mediaProtocolAddress
        /// is kept in step with it by the address setters.
        /// </summary>
        private bool _useControlAddressAsMediaAddress = true;
        /// <summary>
        /// Guards ConnectedDevices so that the disconnect sweep and GetOrAddDevice do not
        /// interleave when both protocols report at once.
        /// </summary>
        private readonly Object _connectedDevicesLockObject = new Object();
        private bool _useEncryption = true;

        public AccountsCollection Accounts { get; } = new AccountsCollection();

        public ConnectedDevicesCollection ConnectedDevices { get; } = new ConnectedDevicesCollection();

        /// <summary>
        /// The same certificate goes to both protocols, and ServerCertificate exposes it for other
        /// callers.
        /// </summary>
        public MobileCamIntegrationServer(X509Certificate serverCertificate) : base("SmartphoneConnect Integration")
        {
            _serverCertificate = serverCertificate;

            _controlProtocol = new MobileCamControlProtocol(this, serverCertificate);

            // Errors from both protocols feed the same handler, so subscribers cannot tell from
            // the exception alone which protocol raised it.
            _controlProtocol.ErrorEvent += _protocol_ErrorEvent;

            _controlProtocol.PropertyChanged += _controlProtocol_PropertyChanged;
            _controlProtocol.ScannedDataEvent += _protocol_ScannedDataEvent;
            _controlProtocol.LocationEvent += _protocol_LocationEvent;
            _controlProtocol.EventEvent += _protocol_EventEvent;
            _controlProtocol.LogInEvent += _controlProtocol_LogInEvent;
            _controlProtocol.LogOutEvent += _controlProtocol_LogOutEvent;
            // Login and logout come only from the control protocol, while transport disconnects
            // from either protocol trigger the same sweep.
            _controlProtocol.DisconnectedEvent += _protocol_DisconnectedEvent;

            _mediaProtocol = new MobileCamMediaProtocol(this, serverCertificate);

            _mediaProtocol.ErrorEvent += _protocol_ErrorEvent;

            _mediaProtocol.PropertyChanged += _mediaProtocol_PropertyChanged;
            _mediaProtocol.NewFrameEvent += _mediaProtocol_MediaFrameEvent;
            _mediaProtocol.EventEvent += _protocol_EventEvent;
            _mediaProtocol.ScannedDataEvent += _protocol_ScannedDataEvent;
            _mediaProtocol.LocationEvent += _protocol_LocationEvent;
            _mediaProtocol.DisconnectedEvent += _protocol_DisconnectedEvent;

            // The poll fields start at zero, so these setters see a change and push 3 and 5000
            // into both protocols. The address fields and _useEncryption already hold their
            // defaults, so those setters do nothing on this first call.
            ResetSettings();
        }

        /// <summary>
        /// Does not look at which connection dropped. It sweeps every registered device and removes
        /// those whose IsConnected is false, clears the account's link to the device, and then
        /// notifies ConnectedDevices outside the lock. It does not raise DisconnectedEvent; that
        /// event comes only from a control-protocol logout.
        /// </summary>
        private void _protocol_DisconnectedEvent(object sender, ConnectionEventArgs e)
        {
            lock (_connectedDevicesLockObject)
            {
                foreach (var deviceData in ConnectedDevices)
                {
                    if (deviceData.IsConnected == false)
                    {
                        var accountData = Accounts.GetAccount(deviceData.Username);
                        if (accountData != null)
                        {
                            accountData.EndpointData = null;
                        }
                        deviceData.Dispose();
                        ConnectedDevices.Remove(deviceData.DeviceId);
                    }
                }
            }
            OnPropertyChanged(nameof(ConnectedDevices));
        }

        /// <summary>
        /// Returns the device registered under deviceId, creating it only if userName matches a
        /// known account, and returns null otherwise. Each pair of endpoints is applied only when
        /// both its local and remote values are non-null, so a caller updating one protocol can
        /// pass nulls for the other. For example, a media reconnect that passes null control
        /// endpoints leaves the stored control endpoints unchanged.
        /// </summary>
        internal EndpointData GetOrAddDevice(string userName, string deviceId, IPEndPoint controlProtocolLocalEndPoint, IPEndPoint controlProtocolRemoteEndPoint, IPEndPoint mediaProtocolLocalEndPoint, IPEndPoint mediaProtocolRemoteEndPoint)
        {
            lock (_connectedDevicesLockObject)
            {
                var device = ConnectedDevices.GetConnection(deviceId);
                if (device != null)
                {
                    if (controlProtocolLocalEndPoint != null && controlProtocolRemoteEndPoint != null)
                    {
                        device.ControlProtocolEndpointData.LocalIpEndPoint = controlProtocolLocalEndPoint;
                        device.ControlProtocolEndpointData.RemoteIpEndPoint = controlProtocolRemoteEndPoint;
                    }

                    if (mediaProtocolLocalEndPoint != null && mediaProtocolRemoteEndPoint != null)
                    {
                        device.MediaProtocolEndpointData.LocalIpEndPoint = mediaProtocolLocalEndPoint;
                        device.MediaProtocolEndpointData.RemoteIpEndPoint = mediaProtocolRemoteEndPoint;
                    }

                    // An existing device is returned without checking that userName matches its
                    // stored Username, and no change notification is raised for an update.
                    return device;
                } 

                var accountData = Accounts.GetAccount(userName);
                if (accountData != null)
                {
                    var newDeviceData = new EndpointData
                    {
                        Username = userName,
                        DeviceId = deviceId
                    };

                    if (controlProtocolLocalEndPoint != null && controlProtocolRemoteEndPoint != null)
                    {
                        newDeviceData.ControlProtocolEndpointData.LocalIpEndPoint = controlProtocolLocalEndPoint;
                        newDeviceData.ControlProtocolEndpointData.RemoteIpEndPoint = controlProtocolRemoteEndPoint;
                    }

                    if (mediaProtocolLocalEndPoint != null && mediaProtocolRemoteEndPoint != null)
                    {
                        newDeviceData.MediaProtocolEndpointData.LocalIpEndPoint = mediaProtocolLocalEndPoint;
                        newDeviceData.MediaProtocolEndpointData.RemoteIpEndPoint = mediaProtocolRemoteEndPoint;
                    }
                    
                    ConnectedDevices.Add(newDeviceData);

                    // Links the account to its device, which is how the disconnect sweep later
                    // finds and clears the link.
                    accountData.EndpointData = newDeviceData;

                    OnPropertyChanged(nameof(ConnectedDevices));

                    return newDeviceData;
                }
            }

            return null;
        }

        /// <summary>
        /// Values are applied through the public setters, so each change is forwarded to the
        /// protocols and raises its own notification.
        /// </summary>
        public void ResetSettings()
        {
            ControlProtocolAddress = "127.0.0.1";
            ControlProtocolPort = "8080";

            MediaProtocolAddress = "127.0.0.1";
            MediaProtocolPort = "8081";

            ControlProtocolPollFailLimit = 3;
            MediaProtocolPollFailLimit = 3;

            ControlProtocolPollWaitTimeoutMs = 5000;
            MediaProtocolPollWaitTimeoutMs = 5000;

            // Runs last, because a change here stops and restarts only the protocols that are
            // already running.
            UseEncryption = true;
        }

        private void _controlProtocol_LogOutEvent(object sender, UserLogInEventArgs e)
        {
            // Turns a control-protocol logout into the public per-device disconnect event, with
            // the same device id and endpoints.
            OnDisconnectedEvent(new DeviceConnectionEventArgs(e.DeviceId, e.LocalEndPoint, e.RemoteEndPoint));
        }

        private void _controlProtocol_LogInEvent(object sender, UserLogInEventArgs e)
        {
            OnConnectedEvent(new DeviceConnectionEventArgs(e.DeviceId, e.LocalEndPoint, e.RemoteEndPoint));
        }

        private void _mediaProtocol_MediaFrameEvent(object sender, NewFrameEventArgs e)
        {
            OnMediaFrameEvent(e);
        }

        private void _protocol_EventEvent(object sender, EventEventArgs e)
        {
            // Flattens the nested Location into separate arguments, and OnEventEvent rebuilds
            // fresh args with this server as the sender.
            OnEventEvent(e.DateTime, e.Stamp, e.Login, e.RemoteEndPoint, e.Id, e.DeviceId, e.Name, e.Type, e.Value, e.Location.DateTime, e.Location.Longitude, e.Location.Latitude, e.Location.Altitude, e.Location.Vertical, e.Location.Bearing, e.Location.Speed);
        }

        private void _protocol_LocationEvent(object sender, LocationEventArgs e)
        {
            OnLocationEvent(e.DateTime, e.Stamp, e.Login, e.RemoteEndPoint, e.Id, e.DeviceId, e.Location.DateTime, e.Location.Longitude, e.Location.Latitude, e.Location.Altitude, e.Location.Vertical, e.Location.Bearing, e.Location.Speed);
        }

        private void _protocol_ScannedDataEvent(object sender, ScannedDataEventArgs e)
        {

            OnScannedDataEvent(e.DateTime, e.Stamp, e.Login, e.RemoteEndPoint, e.Id, e.DeviceId, e.Type, e.Data, e.Location.DateTime, e.Location.Longitude, e.Location.Latitude, e.Location.Altitude, e.Location.Vertical, e.Location.Bearing, e.Location.Speed);
        }

        private void _mediaProtocol_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // nameof(IsStarted) yields "IsStarted", which matches the protocol's property of the
            // same name. Either protocol changing re-raises the combined IsStarted, which is true
            // only when both are running.
            if (e.PropertyName == nameof(IsStarted))
            {
                OnPropertyChanged(nameof(IsStarted));
            }

            // Maps the protocol's Port notification onto MediaProtocolPort, because the port
            // setters here pass values through and raise no notification themselves.
            if (e.PropertyName == nameof(MobileCamMediaProtocol.Port))
            {
                OnPropertyChanged(nameof(MediaProtocolPort));
            }
        }

        private void _controlProtocol_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IsStarted))
            {
                OnPropertyChanged(nameof(IsStarted));
            }

            if (e.PropertyName == nameof(MobileCamControlProtocol.Port))
            {
                OnPropertyChanged(nameof(ControlProtocolPort));
            }
        }

        private void _protocol_ErrorEvent(object sender, ErrorEventArgs e)
        {
            // ErrorEventArgs carries the exception, which is re-raised through the base class's
            // error notification.
            OnErrorEvent(e.GetException());
        }

        /// <summary>
        /// True only when both protocols run. If one fails to start, this reports false even though
        /// the other may be listening.
        /// </summary>
        public bool IsStarted => _controlProtocol.IsStarted && _mediaProtocol.IsStarted;

        public X509Certificate ServerCertificate => _serverCertificate;

        public bool UseEncryption
        {
            get { return _useEncryption; }
            // Changing the value stops both protocols and restarts only those that were running,
            // now with the new setting. For example, if only control was started, switching to
            // false leaves media stopped and control running unencrypted.
            set
            {
                if(_useEncryption != value)
                {
                    var controlProtocolStarted = _controlProtocol.IsStarted;
                    var mediaProtocolStarted = _mediaProtocol.IsStarted;
                    _controlProtocol.Stop();
                    _mediaProtocol.Stop();

                    _useEncryption = value;

                    if (controlProtocolStarted)
                    {
                        _controlProtocol.Start(_useEncryption);
                    }
                    if (mediaProtocolStarted)
                    {
                        _mediaProtocol.Start(_useEncryption);
                    }

                    OnPropertyChanged(nameof(UseEncryption));
                } 
            }
        }

        public string ControlProtocolAddress
        {
            get { return _controlProtocolAddress; }
            set
            {
                // Equal values are ignored, so reassigning the same address neither touches the
                // protocols nor raises a notification.
                if (_controlProtocolAddress != value)
                {
                    _controlProtocolAddress = value;
                    _controlProtocol.Address = _controlProtocolAddress;
                    _mediaProtocol.Address = _useControlAddressAsMediaAddress ? _controlProtocolAddress : _mediaProtocolAddress;

                    // Also copies the value into MediaProtocolAddress through its setter, so the
                    // media property reflects the shared address and raises its own change
                    // notification.
                    if (UseControlAddressAsMediaAddress)
                    {
                        MediaProtocolAddress = ControlProtocolAddress;
                    }
                    OnPropertyChanged(nameof(ControlProtocolAddress));
                }
            }
        }

        public string MediaProtocolAddress
        {
            get { return _mediaProtocolAddress; }
            set
            {
                // While UseControlAddressAsMediaAddress is true, this stores the value but the
                // media protocol keeps listening on the control address. The stored value only
                // takes effect once that flag is turned off.
                if (_mediaProtocolAddress != value)
                {
                    _mediaProtocolAddress = value;
                    _mediaProtocol.Address = _useControlAddressAsMediaAddress ? _controlProtocolAddress : _mediaProtocolAddress;
                    OnPropertyChanged(nameof(MediaProtocolAddress));
                }
            }
        }

        public bool UseControlAddressAsMediaAddress
        {
            get { return _useControlAddressAsMediaAddress; }
            set
            {
                // Turning the flag off makes the media protocol use _mediaProtocolAddress. While
                // the flag was on, that field was last overwritten with the control address, so
                // the listening address stays the same until MediaProtocolAddress is set again.
                if (_useControlAddressAsMediaAddress != value)
                {
                    _useControlAddressAsMediaAddress = value;
                    _mediaProtocol.Address = _useControlAddressAsMediaAddress ? _controlProtocolAddress : _mediaProtocolAddress;
                    if (_useControlAddressAsMediaAddress)
                    {
                        MediaProtocolAddress = ControlProtocolAddress;
                    }
                    OnPropertyChanged(nameof(UseControlAddressAsMediaAddress));
                }
            }
        }

        /// <summary>
        /// Pure pass-through with no change check. The change notification arrives through
        /// _controlProtocol_PropertyChanged when the protocol raises Port.
        /// </summary>
        public string ControlProtocolPort
        {
            get { return _controlProtocol.Port; }
            set { _controlProtocol.Port = value; }
        }

        public string MediaProtocolPort
        {
            get { return _mediaProtocol.Port; }
            set { _mediaProtocol.Port = value; }
        }

        /// <summary>
        /// The value is stored here and forwarded to the protocol only when it changes. The
        /// protocol's own value is never read back.
        /// </summary>
        public int ControlProtocolPollFailLimit
        {
            get { return _controlProtocolPollFailLimit; }
            set
            {
                if (_controlProtocolPollFailLimit != value)
                {
                    _controlProtocolPollFailLimit = value;
                    _controlProtocol.PollFailLimit = value;
                    OnPropertyChanged(nameof(ControlProtocolPollFailLimit));
                }
            }
        }

        public int MediaProtocolPollFailLimit
        {
            get { return _mediaProtocolPollFailLimit; }
            set
            {
                if (_mediaProtocolPollFailLimit != value)
                {
                    _mediaProtocolPollFailLimit = value;
                    _mediaProtocol.PollFailLimit = value;
                    OnPropertyChanged(nameof(MediaProtocolPollFailLimit));
                }
            }
        }

        /// <summary>
        /// The timeout is in milliseconds; ResetSettings sets 5000 for both protocols.
        /// </summary>
        public int ControlProtocolPollWaitTimeoutMs
        {
            get { return _controlProtocolPollWaitTimeoutMs; }
            set
            {
                if (_controlProtocolPollWaitTimeoutMs != value)
                {
                    _controlProtocolPollWaitTimeoutMs = value;
                    _controlProtocol.PollWaitTimeoutMs = value;
                    OnPropertyChanged(nameof(ControlProtocolPollWaitTimeoutMs));
                }
            }
        }

        public int MediaProtocolPollWaitTimeoutMs
        {
            get { return _mediaProtocolPollWaitTimeoutMs; }
            set
            {
                if (_mediaProtocolPollWaitTimeoutMs != value)
                {
                    _mediaProtocolPollWaitTimeoutMs = value;
                    _mediaProtocol.PollWaitTimeoutMs = value;
                    OnPropertyChanged(nameof(MediaProtocolPollWaitTimeoutMs));
                }
            }
        }

        /// <summary>
        /// Starts control before media, both with the current encryption setting. The log line is
        /// written after both calls return and does not check IsStarted.
        /// </summary>
        public void Start()
        {
            _controlProtocol.Start(_useEncryption);
            _mediaProtocol.Start(_useEncryption);

            if (_useEncryption)
            {
                // InstanceName holds the name passed to the base constructor, so the log reads
                // "SmartphoneConnect Integration: Started with encryption.".
                Logger.Instance.AppendLog(new LogRecord(DateTime.Now, new List<String> { $"{InstanceName}: Started with encryption." }, LogRecordLevel.Info));
            }
            else
            {
                Logger.Instance.AppendLog(new LogRecord(DateTime.Now, new List<String> { $"{InstanceName}: Started." }, LogRecordLevel.Info));
            }
        }

        /// <summary>
        /// Stops both protocols, then empties the device registry and notifies ConnectedDevices, so
        /// a later Start begins with no registered devices.
        /// </summary>
        public void Stop()
        {
            _controlProtocol.Stop();
            _mediaProtocol.Stop();

            // Clears the registry directly, without the per-device dispose or the account
            // unlinking that the disconnect sweep performs.
            ConnectedDevices.Clear();

            OnPropertyChanged(nameof(ConnectedDevices));

            Logger.Instance.AppendLog(new LogRecord(DateTime.Now, new List<String> { $"{InstanceName}: Stopped." }, LogRecordLevel.Info));
        }

        /// <summary>
        /// Raised on a control-protocol logout, not on a transport disconnect, which only prunes
        /// ConnectedDevices.
        /// </summary>
        public event EventHandler<DeviceConnectionEventArgs> DisconnectedEvent;
        protected void OnDisconnectedEvent(DeviceConnectionEventArgs e)
        {
            DisconnectedEvent?.Invoke(this, e);
        }

        /// <summary>
        /// Raised for each control-protocol login, before or independently of any GetOrAddDevice
        /// registration that the protocol makes.
        /// </summary>
        public event EventHandler<DeviceConnectionEventArgs> ConnectedEvent;
        protected void OnConnectedEvent(DeviceConnectionEventArgs e)
        {
            ConnectedEvent?.Invoke(this, e);
        }

        /// <summary>
        /// Carries location reports from both protocols, rebuilt with this server as the sender.
        /// </summary>
        public event EventHandler<LocationEventArgs> LocationEvent;
        protected void OnLocationEvent(DateTime dateTime, String stamp, String login, IPEndPoint remoteEndPoint, uint id, String deviceId, DateTime locationDateTime, float longitude, float latitude, float altitude, float vertical, float bearing, float speed)
        {
            LocationEvent?.Invoke(this, new LocationEventArgs(dateTime, stamp, login, remoteEndPoint, id, deviceId, locationDateTime, longitude, latitude, altitude, vertical, bearing, speed));
        }

        public event EventHandler<ScannedDataEventArgs> ScannedDataEvent;
        /// <summary>
        /// Builds a new ScannedDataEventArgs from the flattened values, so subscribers never
        /// receive the protocol's own instance.
        /// </summary>
        protected void OnScannedDataEvent(DateTime dateTime, String stamp, String login, IPEndPoint remoteEndPoint, uint id, String deviceId, ScannedDataType type, String data, DateTime locationDateTime, float longitude, float latitude, float altitude, float vertical, float bearing, float speed)
        {
            ScannedDataEvent?.Invoke(this, new ScannedDataEventArgs(dateTime, stamp, login, remoteEndPoint, id, deviceId, type, data, locationDateTime, longitude, latitude, altitude, vertical, bearing, speed));
        }

        public event EventHandler<EventEventArgs> EventEvent;
        protected void OnEventEvent(DateTime dateTime, String stamp, String login, IPEndPoint remoteEndPoint, uint id, String deviceId, String name, String type, String value, DateTime locationDateTime, float longitude, float latitude, float altitude, float vertical, float bearing, float speed)
        {
            EventEvent?.Invoke(this, new EventEventArgs(dateTime, stamp, login, remoteEndPoint, id, deviceId, name, type, value, locationDateTime, longitude, latitude, altitude, vertical, bearing, speed));
        }

        /// <summary>
        /// Frames come only from the media protocol. Unlike the other events, the protocol's args
        /// object is passed on unchanged.
        /// </summary>
        public event EventHandler<NewFrameEventArgs> MediaFrameEvent;
        protected void OnMediaFrameEvent(NewFrameEventArgs mediaFrameEventArgs)
        {
            MediaFrameEvent?.Invoke(this, mediaFrameEventArgs);
        }

        /// <summary>
        /// Releases the media protocol, then the control protocol, then the registries. The
        /// protocols are disposed first, so they stop calling back into the collections while those
        /// are being released.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _mediaProtocol.Dispose();
                _controlProtocol.Dispose();
                ConnectedDevices.Dispose();

                OnPropertyChanged(nameof(ConnectedDevices));

                Accounts.Dispose();

                // Drops the listed subscriber lists, so handlers no longer receive events and are
                // not kept alive by this object.
                MediaFrameEvent = null;
                DisconnectedEvent = null;
                ConnectedEvent = null;
                ScannedDataEvent = null;
                EventEvent = null;
            }
            base.Dispose(disposing);
        }
    }

}
