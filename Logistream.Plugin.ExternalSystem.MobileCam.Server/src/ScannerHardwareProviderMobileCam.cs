/*
 * Connects scans from the shared mobile camera integration server to the scanner hardware provider
 * pipeline, and keeps a remote peer in sync with this provider's state through a data transfer
 * driver. The constructor subscribes to scanned-data and enable-state events and, when a scanner
 * is given, adds an XML serializer. SetTransferDriver attaches the driver, starts sending each
 * property change, and starts a background thread that pushes the connected device list about once
 * a second. SendState also uses the driver, so it needs SetTransferDriver to have run first.
 * Incoming JSON changes are applied only when their Guid matches this provider, and Dispose
 * unsubscribes and stops the thread before releasing its handles.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Threading;
using Flekosoft.Common.Serialization.Xml;
using Logistream.Common;
using Logistream.Common.Interfaces;
using Logistream.Common.Plugins;
using Logistream.Integration.MobileCam;
using Logistream.Interaction;
using Flekosoft.Common.Serialization;
using Flekosoft.Common.Logging;
using Flekosoft.Common;
using System.Reflection;
using System.Collections.Generic;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace Logistream.Plugin.ExternalSystem.MobileCam.Server
{
    /// <summary>Scanner hardware provider that receives scanned data from the SmartphoneConnect mobile app.</summary>
    public class ScannerHardwareProviderMobileCam : Logistream.Common.ScannerHardwareProvider
    {
        /// <summary>The _data transfer driver.</summary>
        private Interaction.IServerSideDataTransferDriver _dataTransferDriver;

        /// <summary>
        /// Scans are forwarded only when their device id equals this value.
        /// </summary>
        private string _deviceId = string.Empty;
        /// <summary>
        /// Created in the constructor but started only by SetTransferDriver.
        /// </summary>
        private readonly Thread _sendTelemetryThread;
        private readonly CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
        /// <summary>
        /// Set by the telemetry thread as it exits, so Dispose can block until the thread has
        /// ended.
        /// </summary>
        private readonly EventWaitHandle _threadFinishedWaitHandle = new EventWaitHandle(false, EventResetMode.ManualReset);

        #region Constructors
        /// <summary>Initializes a new instance of the <see cref="ScannerHardwareProviderMobileCam"/> class.</summary>
        /// <param name="guid">The guid.</param>
        /// <param name="parentPlugin">The parent plugin.</param>
        /// <param name="scanner">The scanner.</param>
        internal ScannerHardwareProviderMobileCam(Guid guid, IPlugin parentPlugin, IScanner scanner)
            : base(guid, false, $"Scanner Hardware Provider SmartphoneConnect {guid}", parentPlugin)
        {
            ParentScanner = scanner;

            // The scan handler is attached before IsEnabled is copied, so the provider reacts to
            // scans from construction on, as long as it is enabled.
            MobileCamIntegration.Instance.MobileCamIntegrationServer.ScannedDataEvent += MobileCamIntegrationServer_ScannedDataEvent;
            MobileCamIntegration.Instance.PropertyChanged += MobileCamIntegration_PropertyChanged;
            PropertyChanged += ScannerHardwareProvider_PropertyChanged;
            IsEnabled = MobileCamIntegration.Instance.IsEnabled;

            if (scanner != null)
            {
                string path = AppDomain.CurrentDomain.BaseDirectory;
                // When the base directory path contains "test", in any letter case, state is
                // stored under the temp folder instead.
                if (path.ToLower().Contains("test"))
                    path = Path.GetTempPath();

                // This adds the trailing separator only when it is missing. For example, "C:\app"
                // becomes "C:\app\" and then
                // "C:\app\Data\MobileCamIntegration\ScannerHardwareProviderMobileCam".
                if (path[path.Length - 1] != Path.DirectorySeparatorChar)
                    path += Path.DirectorySeparatorChar;
                path += $@"Data{Path.DirectorySeparatorChar}" +
                        $@"MobileCamIntegration{Path.DirectorySeparatorChar}" +
                        $@"ScannerHardwareProviderMobileCam";

                Serializers.Add(new ScannerHardwareProviderMobileCamSerializerXml(this, path));
            }

            _sendTelemetryThread = new Thread(SendTelemetryThreadFunc);

        }


        #endregion

        /// <summary>
        /// Receives the cancellation token as an object because it is started through
        /// Thread.Start(object).
        /// </summary>
        private void SendTelemetryThreadFunc(object o)
        {
            CancellationToken cancellationToken = (CancellationToken)o;
            for (; ; )
            {
                try
                {
                    Thread.Sleep(1000);
                    // Cancellation is checked only after the sleep, so stopping can take up to
                    // about one second.
                    cancellationToken.ThrowIfCancellationRequested();

                    SendProperty(nameof(ConnectedDevices));

                }
                catch (OperationCanceledException)
                {
                    break;
                }
                catch (ThreadAbortException)
                {
                    break;
                }
                catch (Exception ex)
                {
                    // Any other error is reported and the loop keeps running, so one failed send
                    // does not stop the telemetry.
                    OnErrorEvent(ex);
                }
            }
            // This is reached on every exit from the loop, which lets the WaitOne in Dispose
            // return.
            _threadFinishedWaitHandle.Set();
        }

        /// <summary>
        /// Call this only once: a second call would call Start again on the same thread, and
        /// Thread.Start throws ThreadStateException for a thread that was already started.
        /// </summary>
        internal void SetTransferDriver(IServerSideDataTransferDriver dataTransferDriver)
        {
            _dataTransferDriver = dataTransferDriver;
            _dataTransferDriver.PluginChangedEvent += _dataTransferDriver_PluginChangedEvent;

            PropertyChanged += SendChangedProperty;

            _sendTelemetryThread.Start(_cancellationTokenSource.Token);
        }

        private void SendChangedProperty(object sender, PropertyChangedEventArgs e)
        {
            SendProperty(e.PropertyName);
        }

        private void SendProperty(string propertyName)
        {
            // Every message carries the provider Guid so the receiver can route it. A property
            // name not listed below produces a message that holds only the Guid.
            var json = new JObject { { nameof(Guid), Guid } };

            JToken value = null;
            switch (propertyName)
            {
                case nameof(Name):
                case nameof(Comment):
                case nameof(IsEnabled):
                case nameof(DeviceId):
                    {
                        // The value is read by reflection from the public property of the same
                        // name, for example a bool for IsEnabled.
                        PropertyInfo propertyInfo = GetType().GetProperty(propertyName);
                        value = propertyInfo == null ? null : new JValue(propertyInfo.GetValue(this));
                        break;
                    }
                case nameof(ConnectedDevices):
                    {
                        // Only the device ids are sent, as a JSON array of strings.
                        JArray deviceIds = new JArray();
                        foreach (var device in ConnectedDevices)
                        {
                            deviceIds.Add(device.DeviceId);
                        }
                        value = deviceIds;
                    }
                    break;

            }

            if (value != null)
            {
                json.Add(propertyName, value);
            }

            string jsonString = json.ToString(Formatting.Indented);
            _dataTransferDriver.SendPluginChanges(jsonString);
        }


        /// <summary>
        /// Pushes the full state as five separate messages, one per property.
        /// </summary>
        public override void SendState()
        {
            SendProperty(nameof(Name));
            SendProperty(nameof(Comment));
            SendProperty(nameof(IsEnabled));
            SendProperty(nameof(DeviceId));
            SendProperty(nameof(ConnectedDevices));
        }

        /// <summary>The "driver_ plugin changed event" event handler.</summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The plugin changed event info.</param>
        private void _dataTransferDriver_PluginChangedEvent(object sender, Interaction.StateSyncEventArgs e)
        {
            // Messages with no Guid, or with the Guid of another provider, are ignored.
            JObject json = JObject.Parse(e.StateString);
            if (!json.ContainsKey(nameof(Guid)))
                return;

            // The cast parses the Guid from its JSON token.
            Guid guid = (Guid)json.GetValue(nameof(Guid));
            if (guid != Guid)
                return;

            // ConnectedDevices is not applied from the peer, because it comes only from the
            // integration server.
            CheckAndUpdateProperty(json, nameof(Name));
            CheckAndUpdateProperty(json, nameof(Comment));
            CheckAndUpdateProperty(json, nameof(IsEnabled));
            CheckAndUpdateProperty(json, nameof(DeviceId));
        }


        internal IScanner ParentScanner { get; }


        /// <summary>Gets the connected devices.</summary>
        public ConnectedDevicesCollection ConnectedDevices => MobileCamIntegration.Instance.MobileCamIntegrationServer.ConnectedDevices;

        private void MobileCamIntegrationServer_ScannedDataEvent(object sender, Logistream.Integration.MobileCam.ScannedDataEventArgs e)
        {
            if (IsEnabled)
            {
                // Scans from other phones are ignored without a log entry.
                if (e.DeviceId == DeviceId)
                {
                    // Send signal to cloud
                    Logistream.Common.Location location;
                    // The integration location is converted into the common Location type; a
                    // missing location stays null.
                    if (e.Location == null) { location = null; }
                    else { location = new Logistream.Common.Location(e.Location.DateTime, e.Location.Longitude, e.Location.Latitude, e.Location.Altitude, e.Location.Vertical, e.Location.Bearing, e.Location.Speed); }

                        SendNewScannedDataInternal(e.Data, e.Id, e.DeviceId, location);

                    // Wait for scanner events
                    EventStartedWaiter waiter = new EventStartedWaiter();
                    AppendLogMessage(new LogRecord(DateTime.Now, new List<string>() { $"{this}: Wait for event from {e.DeviceId} with ID {e.Id}" }, LogRecordLevel.Debug));
                    waiter.WaitForEvent(e.DeviceId, e.Id, MobileCamIntegration.Instance.EventSyncTimeoutMs);
                    AppendLogMessage(new LogRecord(DateTime.Now, new List<string>() { $"{this}: Wait of {e.DeviceId} with ID {e.Id} finished" }, LogRecordLevel.Debug));
                }
            }
            else
            {
                AppendLogMessage(new LogRecord(DateTime.Now, new List<string>() { $"{this}: Disabled. Enable this component to process events" }, LogRecordLevel.Warning));
            }

        }

        #region IStateSync

        /// <summary>
        /// This handler and the next one mirror IsEnabled between this provider and the shared
        /// integration in both directions.
        /// </summary>
        private void ScannerHardwareProvider_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IsEnabled))
            {
                MobileCamIntegration.Instance.IsEnabled = IsEnabled;
            }
        }

        private void MobileCamIntegration_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(MobileCamIntegration.Instance.IsEnabled))
            {
                IsEnabled = MobileCamIntegration.Instance.IsEnabled;
            }
        }

        public string DeviceId
        {
            get => _deviceId;
            set
            {
                // Only a real change raises PropertyChanged, so setting the same id again sends
                // nothing to the peer.
                if (_deviceId != value)
                {
                    _deviceId = value;
                    OnPropertyChanged(nameof(DeviceId));
                }
            }
        }



        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unsubscribing first means no new scans or state changes arrive while the thread
                // is being stopped.
                MobileCamIntegration.Instance.MobileCamIntegrationServer.ScannedDataEvent -= MobileCamIntegrationServer_ScannedDataEvent;
                MobileCamIntegration.Instance.PropertyChanged -= MobileCamIntegration_PropertyChanged;
                if (_dataTransferDriver != null)
                    _dataTransferDriver.PluginChangedEvent -= _dataTransferDriver_PluginChangedEvent;

                // If the thread was never started, IsAlive is false, so there is no wait. The
                // token source and the wait handle are disposed only after the thread has
                // signalled that it has finished.
                if (_sendTelemetryThread != null && _sendTelemetryThread.IsAlive)
                {
                    _cancellationTokenSource.Cancel();
                    _threadFinishedWaitHandle.WaitOne();
                }

                _cancellationTokenSource.Dispose();
                _threadFinishedWaitHandle?.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion IStateSync

    }
}
