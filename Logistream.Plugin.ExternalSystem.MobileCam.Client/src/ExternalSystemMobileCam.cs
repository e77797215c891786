using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;

using Flekosoft.Common.Logging;

using Logistream.Common;
using Logistream.Common.Plugins;
using Logistream.Interaction;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Logistream.Plugin.ExternalSystem.MobileCam.Client
{
    public class ExternalSystemMobileCam : ExternalSystemIntegration
    {
        private IClientSideDataTransferDriver? _dataTransferDriver;

        private bool _isMobileCamServerStarted;
        private bool _isVideoServerStarted;
        private string? _videoServerAddress;
        private string? _videoServerPort;
        private int _videoServerPollWaitTimeoutMs;
        private int _videoServerPollFailLimit;
        private string? _mobileCamControlProtocolAddress;
        private string? _mobileCamMediaProtocolAddress;
        private bool _mobileCamUseControlAddressAsMediaAddress;
        private string? _controlProtocolPort;
        private string? _mediaProtocolPort;
        private int _controlProtocolPollWaitTimeoutMs;
        private int _mediaProtocolPollWaitTimeoutMs;

        private int _controlProtocolPollFailLimit;
        private int _mediaProtocolPollFailLimit;
        private int _eventSyncTimeoutMs;
        private bool _mobileCamUseEncryption;

        private bool _videoServerUseEncryption;
        public CollectionConnectedDevices ConnectedDevices;
        public CollectionMobileCamOperatorSettings OperatorSettingsCollection;
        public CollectionConnectedClients ConnectedClients;

        public List<IPAddress> LocalIpList { get; } = new();
        public ExternalSystemMobileCam(Guid guid, IPlugin parentPlugin) : base(guid, true, $"External System SmartphoneConnect {guid}", parentPlugin)
        {
            LogLevel = LogRecordLevel.Info;

            ConnectedDevices = new CollectionConnectedDevices(Guid);
            OperatorSettingsCollection = new CollectionMobileCamOperatorSettings(Guid);
            ConnectedClients = new CollectionConnectedClients(Guid);
        }

        internal void SetTransferDriver(IClientSideDataTransferDriver dataTransferDriver)
        {
            _dataTransferDriver = dataTransferDriver;
            ConnectedDevices.SetDataTransferDriver(_dataTransferDriver);
            OperatorSettingsCollection.SetDataTransferDriver(_dataTransferDriver);
            ConnectedClients.SetDataTransferDriver(_dataTransferDriver);
            _dataTransferDriver.PluginChangedEvent += _dataTransferDriver_PluginChangedEvent;
            PropertyChangedInternal += ExternalSystemMobileCam_PropertyChangedInternal;
        }

        private void _dataTransferDriver_PluginChangedEvent(object? sender, StateSyncEventArgs e)
        {
            var stateJson = JObject.Parse(e.StateString);

            if (!stateJson.ContainsKey("Guid"))
                return;

            if ((Guid)stateJson.GetValue("Guid") != Guid)
                return;

            CheckAndUpdateProperty(stateJson, "Name");
            CheckAndUpdateProperty(stateJson, "Comment");
            CheckAndUpdateProperty(stateJson, "IsEnabled");

            CheckAndUpdateProperty(stateJson, "IsMobileCamServerStarted");
            CheckAndUpdateProperty(stateJson, "IsVideoServerStarted");
            CheckAndUpdateProperty(stateJson, "VideoServerAddress");
            CheckAndUpdateProperty(stateJson, "VideoServerPort");
            CheckAndUpdateProperty(stateJson, "VideoServerPollWaitTimeoutMs");
            CheckAndUpdateProperty(stateJson, "VideoServerPollFailLimit");
            CheckAndUpdateProperty(stateJson, "MobileCamControlProtocolAddress");
            CheckAndUpdateProperty(stateJson, "MobileCamMediaProtocolAddress");
            CheckAndUpdateProperty(stateJson, "MobileCamUseControlAddressAsMediaAddress");
            CheckAndUpdateProperty(stateJson, "ControlProtocolPort");
            CheckAndUpdateProperty(stateJson, "MediaProtocolPort");
            CheckAndUpdateProperty(stateJson, "ControlProtocolPollWaitTimeoutMs");
            CheckAndUpdateProperty(stateJson, "MediaProtocolPollWaitTimeoutMs");
            CheckAndUpdateProperty(stateJson, "ControlProtocolPollFailLimit");
            CheckAndUpdateProperty(stateJson, "MediaProtocolPollFailLimit");
            CheckAndUpdateProperty(stateJson, "EventSyncTimeoutMs");
            CheckAndUpdateProperty(stateJson, "MobileCamUseEncryption");
            CheckAndUpdateProperty(stateJson, "VideoServerUseEncryption");

            if (stateJson.ContainsKey("IpAddressList"))
            {
                var jsonAddressArray = (JArray?)stateJson.GetValue("IpAddressList");
                if (jsonAddressArray is null)
                    return;

                LocalIpList.Clear();
                foreach (JToken jsonToken in jsonAddressArray)
                    LocalIpList.Add(IPAddress.Parse(jsonToken.Value<string>()!));
            }

        }

        private void ExternalSystemMobileCam_PropertyChangedInternal(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "ConnectedClients" && e.PropertyName != "ConnectedDevices" && e.PropertyName != "OperatorSettingsCollection")
                SendProperty(e.PropertyName!);
        }


        private void SendProperty(string propertyName)
        {
            if (_dataTransferDriver is null)
                return;

            var parentObject = new JObject
            {
                {"Guid", new JValue(Guid)},
            };

            JToken? jsonToken = null;
            
            switch (propertyName)
            {
                case "Name":
                case "Comment":
                case "IsEnabled":
                case "IsMobileCamServerStarted":
                case "IsVideoServerStarted":
                case "VideoServerAddress":
                case "VideoServerPort":
                case "VideoServerPollWaitTimeoutMs":
                case "VideoServerPollFailLimit":
                case "MobileCamControlProtocolAddress":
                case "MobileCamMediaProtocolAddress":
                case "MobileCamUseControlAddressAsMediaAddress":
                case "ControlProtocolPort":
                case "MediaProtocolPort":
                case "ControlProtocolPollWaitTimeoutMs":
                case "MediaProtocolPollWaitTimeoutMs":
                case "ControlProtocolPollFailLimit":
                case "MediaProtocolPollFailLimit":
                case "EventSyncTimeoutMs":
                case "MobileCamUseEncryption":
                case "VideoServerUseEncryption":
                    jsonToken = new JValue(GetType().GetProperty(propertyName)?.GetValue(this));
                    break;
            }

            if (jsonToken is not null)
                parentObject.Add(propertyName, jsonToken);

            var json = parentObject.ToString(Formatting.Indented);

            _dataTransferDriver.SendPluginChanges(json);
        }

        public override void SendState() { }

        #region ExternalSystem properties

        public bool IsMobileCamServerStarted
        {
            get => _isMobileCamServerStarted;
            set
            {
                if (_isMobileCamServerStarted != value)
                {
                    _isMobileCamServerStarted = value;
                    OnPropertyChangedInternal();
                }
            }
        }

        public bool IsVideoServerStarted
        {
            get => _isVideoServerStarted;
            set
            {
                if (_isVideoServerStarted != value)
                {
                    _isVideoServerStarted = value;
                    OnPropertyChangedInternal();
                }
            }
        }

        public string? VideoServerAddress
        {
            get => _videoServerAddress;
            set
            {
                if (_videoServerAddress != value)
                {
                    _videoServerAddress = value;
                    OnPropertyChangedInternal();
                }
            }
        }

        public string? VideoServerPort
        {
            get => _videoServerPort;
            set
            {
                if (_videoServerPort != value)
                {
                    _videoServerPort = value;
                    OnPropertyChangedInternal();
                }
            }
        }

        public int VideoServerPollWaitTimeoutMs
        {
            get => _videoServerPollWaitTimeoutMs;
            set
            {
                if (_videoServerPollWaitTimeoutMs != value)
                {
                    _videoServerPollWaitTimeoutMs = value;
                    OnPropertyChangedInternal();
                }
            }
        }

        public int VideoServerPollFailLimit
        {
            get => _videoServerPollFailLimit;
            set
            {
                if (_videoServerPollFailLimit != value)
                {
                    _videoServerPollFailLimit = value;
                    OnPropertyChangedInternal();
                }
            }
        }

        public string? MobileCamControlProtocolAddress
        {
            get => _mobileCamControlProtocolAddress;
            set
            {
                if (_mobileCamControlProtocolAddress != value)
                {
                    _mobileCamControlProtocolAddress = value;
                    OnPropertyChangedInternal();
                }
            }
        }

        public string? MobileCamMediaProtocolAddress
        {
            get => _mobileCamMediaProtocolAddress;
            set
            {
                if (_mobileCamMediaProtocolAddress != value)
                {
                    _mobileCamMediaProtocolAddress = value;
                    OnPropertyChangedInternal();
                }
            }
        }

        public bool MobileCamUseControlAddressAsMediaAddress
        {
            get => _mobileCamUseControlAddressAsMediaAddress;
            set
            {
                if (_mobileCamUseControlAddressAsMediaAddress != value)
                {
                    _mobileCamUseControlAddressAsMediaAddress = value;
                    OnPropertyChangedInternal();
                }
            }
        }

        public string? ControlProtocolPort
        {
            get => _controlProtocolPort;
            set
            {
                if (_controlProtocolPort != value)
                {
                    _controlProtocolPort = value;
                    OnPropertyChangedInternal();
                }
            }
        }

        public string? MediaProtocolPort
        {
            get => _mediaProtocolPort;
            set
            {
                if (_mediaProtocolPort != value)
                {
                    _mediaProtocolPort = value;
                    OnPropertyChangedInternal();
                }
            }
        }

        public int ControlProtocolPollWaitTimeoutMs
        {
            get => _controlProtocolPollWaitTimeoutMs;
            set
            {
                if (_controlProtocolPollWaitTimeoutMs != value)
                {
                    _controlProtocolPollWaitTimeoutMs = value;
                    OnPropertyChangedInternal();
                }
            }
        }

        public int MediaProtocolPollWaitTimeoutMs
        {
            get => _mediaProtocolPollWaitTimeoutMs;
            set
            {
                if (_mediaProtocolPollWaitTimeoutMs != value)
                {
                    _mediaProtocolPollWaitTimeoutMs = value;
                    OnPropertyChangedInternal();
                }
            }
        }

        public int ControlProtocolPollFailLimit
        {
            get => _controlProtocolPollFailLimit;
            set
            {
                if (_controlProtocolPollFailLimit != value)
                {
                    _controlProtocolPollFailLimit = value;
                    OnPropertyChangedInternal();
                }
            }
        }

        public int MediaProtocolPollFailLimit
        {
            get => _mediaProtocolPollFailLimit;
            set
            {
                if (_mediaProtocolPollFailLimit != value)
                {
                    _mediaProtocolPollFailLimit = value;
                    OnPropertyChangedInternal();
                }
            }
        }

        public int EventSyncTimeoutMs
        {
            get => _eventSyncTimeoutMs;
            set
            {
                if (_eventSyncTimeoutMs != value)
                {
                    _eventSyncTimeoutMs = value;
                    OnPropertyChangedInternal();
                }
            }
        }

        public bool MobileCamUseEncryption
        {
            get => _mobileCamUseEncryption;
            set
            {
                if (_mobileCamUseEncryption != value)
                {
                    _mobileCamUseEncryption = value;
                    OnPropertyChangedInternal();
                }
            }
        }

        public bool VideoServerUseEncryption
        {
            get => _videoServerUseEncryption;
            set
            {
                if (_videoServerUseEncryption != value)
                {
                    _videoServerUseEncryption = value;
                    OnPropertyChangedInternal();
                }
            }
        }

        #endregion

        #region ExternalSystem methods for bind in XAML

        public void SendEvent(uint id, string deviceId, string login, Guid operatorGuid, string type, string name, string value, DateTime locationDateTime, float longitude, float latitude, float altitude, float vertical, float bearing, float speed)
        {
            var json = new JObject
            {
                {
                    "Guid", new JValue(Guid)
                },
                {
                    "SendEvent",new JObject
                    {
                        {"Id",new JValue(id)},
                        {"DeviceId",new JValue(deviceId)},
                        {"Login",new JValue(login)},
                        {"OperatorGuid",new JValue(operatorGuid)},
                        {"Type",new JValue(type)},
                        {"Name",new JValue(name)},
                        {"Value",new JValue(value)},
                        {"Location.DateTime",new JValue(locationDateTime)},
                        {"Location.Longitude",new JValue(longitude)},
                        {"Location.Latitude",new JValue(latitude)},
                        {"Location.Altitude",new JValue(altitude)},
                        {"Location.Vertical",new JValue(vertical)},
                        {"Location.Bearing",new JValue(bearing)},
                        {"Location.Speed",new JValue(speed)}
                    }
                }
            }.ToString();

            _dataTransferDriver!.SendPluginChanges(json);
        }

        public void MobileCamServerStart()
        {
            if (!IsMobileCamServerStarted)
            {
                var json = new JObject
                {
                    {"Guid", new JValue(Guid)},
                    {"MobileCamServerStart",new JValue(true)}
                }.ToString();

                _dataTransferDriver!.SendPluginChanges(json);

            }
        }

        public void MobileCamServerStop()
        {
            if (IsMobileCamServerStarted)
            {
                var json = new JObject
                {
                    {"Guid", new JValue(Guid)},
                    {"MobileCamServerStop",new JValue(true)}
                }.ToString();

                _dataTransferDriver!.SendPluginChanges(json);
            }
        }

        public void VideoServerStart()
        {
            if (!IsVideoServerStarted)
            {
                var json = new JObject
                {
                    {"Guid", new JValue(Guid)},
                    {"VideoServerStart",new JValue(true)}
                }.ToString();

                _dataTransferDriver!.SendPluginChanges(json);
            }
        }

        public void VideoServerStop()
        {
            if (IsVideoServerStarted)
            {
                var json = new JObject
                {
                    {"Guid", new JValue(Guid)},
                    {"VideoServerStop",new JValue(true)}
                }.ToString();

                _dataTransferDriver!.SendPluginChanges(json);
            }
        }

        #endregion ExternalSystem methods for bind in XAML

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ConnectedClients.Dispose();
                ConnectedDevices.Dispose();
                OperatorSettingsCollection.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
