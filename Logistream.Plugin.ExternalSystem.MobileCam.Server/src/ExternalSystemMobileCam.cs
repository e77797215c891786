/*
 * Bridges the shared MobileCam integration server and a per-instance video server to the host
 * application, and to a remote peer reached through a data-transfer driver. The constructor
 * subscribes to server, video-server and collection events, builds the XML serializer path and
 * starts both servers. SetTransferDriver later attaches the driver and starts a one-second
 * telemetry thread. Outgoing traffic is JSON tagged with this component's Guid: component
 * properties, collection add/remove notices and per-item property messages. Incoming JSON is
 * routed by Guid and Key to property updates, server commands, event injection or operator menu
 * edits, while device events, locations and media frames are matched to operator settings before
 * being dispatched or forwarded.
 */
using Flekosoft.Common;
using Flekosoft.Common.Collection;
using Flekosoft.Common.Logging;
using Flekosoft.Common.Serialization;
using Logistream.Common;
using Logistream.Common.Actions;
using Logistream.Common.Interfaces;
using Logistream.Common.Plugins;
using Logistream.Interaction;
using Logistream.Integration.MobileCam;
using Logistream.Integration.MobileCam.Interaction.Frames;
using Logistream.Integration.MobileCam.VideoServer;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Logistream.Plugin.ExternalSystem.MobileCam.Server
{
  /// <summary>
  /// Most settings properties hold no copy of their own: they read and write straight through to
  /// MobileCamIntegration.Instance or _videoServer. Because MobileCamIntegration.Instance is
  /// static, every instance of this class sees the same integration-server values, while
  /// ConnectedClients and OperatorSettingsCollection are held per instance.
  /// </summary>
  public class ExternalSystemMobileCam : ExternalSystemIntegration
  {
    /// <summary>
    /// Per-instance video server built over the shared integration server; forwarding of frames and
    /// device connect/disconnect notices goes through it, and Dispose disposes it.
    /// </summary>
    private readonly MobileCamVideoServer _videoServer;
    /// <summary>
    /// Settings per operator, keyed by operator Guid. SetCollections and
    /// OperatorCollection_CollectionChanged keep it in step with the host's operator collection,
    /// and each entry's AccountData is registered in the integration server's Accounts.
    /// </summary>
    public DictionaryCollection<Guid, MobileCamOperatorSettings> OperatorSettingsCollection;
    /// <summary>
    /// Null until SetTransferDriver runs; every Send helper returns early while it is null, so
    /// nothing reaches the peer before the driver is attached.
    /// </summary>
    private IServerSideDataTransferDriver _dataTransferDriver;

    #region Constructor (1)

    /// <summary>
    /// Event subscriptions are made before MobileCamServerStart and VideoServerStart run, so the
    /// handlers are in place when the servers start. The telemetry thread is only created here;
    /// SetTransferDriver starts it later.
    /// </summary>
    public ExternalSystemMobileCam(Guid guid, IPlugin parentPlugin)
        : base(guid, false, $"External System SmartphoneConnect {guid}", parentPlugin)
    {
      OperatorSettingsCollection = new DictionaryCollection<Guid, MobileCamOperatorSettings>("Operator settings collection of " + InstanceName, true);
      OperatorSettingsCollection.LogLevel = LogRecordLevel.Off;
      // These handlers hang on the process-wide MobileCamIntegration.Instance, which outlives this
      // object, so Dispose detaches each of them again.
      MobileCamIntegration.Instance.MobileCamIntegrationServer.PropertyChanged += _server_PropertyChanged;
      MobileCamIntegration.Instance.MobileCamIntegrationServer.ErrorEvent += _server_ErrorEvent;
      // ReSharper disable once PossibleNullReferenceException
      MobileCamIntegration.Instance.MobileCamIntegrationServer.ConnectedEvent += _server_ConnectedEvent;
      // ReSharper disable once PossibleNullReferenceException
      MobileCamIntegration.Instance.MobileCamIntegrationServer.DisconnectedEvent += _server_DisconnectedEvent;
      MobileCamIntegration.Instance.MobileCamIntegrationServer.EventEvent += MobileCamIntegrationServer_EventEvent;
      MobileCamIntegration.Instance.MobileCamIntegrationServer.LocationEvent += MobileCamIntegrationServer_LocationEvent;
      MobileCamIntegration.Instance.MobileCamIntegrationServer.MediaFrameEvent += MobileCamIntegrationServer_MediaFrameEvent;

      MobileCamIntegration.Instance.PropertyChanged += Instance_PropertyChanged;

      _videoServer = new MobileCamVideoServer(MobileCamIntegration.Instance.MobileCamIntegrationServer);
      _videoServer.PropertyChanged += _videoServer_PropertyChanged;
      _videoServer.ErrorEvent += _videoServer_ErrorEvent;
      _videoServer.ConnectedEvent += _videoServer_ConnectedEvent;
      _videoServer.DisconnectedEvent += _videoServer_DisconnectedEvent;

      PropertyChanged += ExternalSystemMobileCam_PropertyChanged;
      // The initial enabled state copies the shared integration flag. After this,
      // ExternalSystemMobileCam_PropertyChanged and Instance_PropertyChanged mirror the flag in
      // both directions.
      IsEnabled = MobileCamIntegration.Instance.IsEnabled;

      // The base directory is replaced by the temp folder when its lower-cased path contains
      // "test" or "dotnet", so settings from such hosts are written outside the application
      // folder.
      string logistreamBaseDirectory = AppDomain.CurrentDomain.BaseDirectory;

      // check that the directory is logistream config or server to store local file
      if (logistreamBaseDirectory.ToLower().Contains("test") || logistreamBaseDirectory.ToLower().Contains("dotnet"))
        logistreamBaseDirectory = Path.GetTempPath();

      // Adds a trailing separator when it is absent, so the concatenation below forms a valid
      // path. For example, a base of C:\App becomes C:\App\, which gives the settings path
      // C:\App\Data\MobileCamIntegration\ExternalSystemMobileCam.
      if (logistreamBaseDirectory[logistreamBaseDirectory.Length - 1] != Path.DirectorySeparatorChar)
        logistreamBaseDirectory += Path.DirectorySeparatorChar;

      string localFilePath = logistreamBaseDirectory + "Data" + Path.DirectorySeparatorChar + "MobileCamIntegration" + Path.DirectorySeparatorChar +
                             "ExternalSystemMobileCam";

      // Registers the XML serializer for this component, using the path built above as its storage
      // location.
      Serializers.Add(new ExternalSystemMobileCamSerializerXml(this, localFilePath));

      // components event handler
      ConnectedDevices.CollectionChanged += ConnectedDevices_CollectionChanged;
      // ConnectedDevices returns the integration server's own collection, so these handlers see
      // every device of the shared server.
      ConnectedDevices.PropertyChanged += ConnectedDevices_PropertyChanged;
      ConnectedClients.CollectionChanged += ConnectedClients_CollectionChanged;
      OperatorSettingsCollection.CollectionChanged += OperatorSettingsCollection_CollectionChanged;
      OperatorSettingsCollection.PropertyChanged += OperatorSettingsCollection_PropertyChanged;

      // Both servers start as soon as the component is constructed, not when a transfer driver is
      // attached.
      MobileCamServerStart();
      VideoServerStart();

      // Created but not started. SetTransferDriver starts it with the cancellation token as its
      // state, and Dispose waits for it only while it is alive.
      _sendTelemetryThread = new Thread(SendTelemetryThreadFunc);
    }

    /// <summary>
    /// Forwards one changed value inside one operator's settings to the peer. The property name is
    /// split on '[', ']' and '.': a name shaped like Prefix[key].Login gives four parts and
    /// Prefix[key].Buttons.Flash gives five. In both shapes the key is in part 1 and the changed
    /// property is last. Names of any other shape are ignored.
    /// </summary>
    private void OperatorSettingsCollection_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      string[] splitPropName = e.PropertyName.Split('[', ']', '.');
      if (splitPropName.Length != 4 && splitPropName.Length != 5) return;

      // The key must parse as a Guid and still be present in the collection; otherwise the change
      // is dropped without a message.
      if (!Guid.TryParse(splitPropName[1], out var key)) return;

      if (!OperatorSettingsCollection.ContainsKey(key)) return;

      var operatorSettings = OperatorSettingsCollection[key];

      if (operatorSettings == null) return;

      // Only the last segment is passed on, so nested Buttons values are sent under their bare
      // names, which SendMobileCamOperatorSettingsProperty matches.
      if (splitPropName.Length == 4) SendMobileCamOperatorSettingsProperty(operatorSettings, splitPropName[3]);

      if (splitPropName.Length == 5) SendMobileCamOperatorSettingsProperty(operatorSettings, splitPropName[4]);
    }

    /// <summary>
    /// Uses the same name split as the operator-settings handler, but part 1 is a device id looked
    /// up in the integration server's ConnectedDevices. Changes for devices that are not found are
    /// dropped.
    /// </summary>
    private void ConnectedDevices_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      string[] splitPropName = e.PropertyName.Split('[', ']', '.');
      if (splitPropName.Length != 4 && splitPropName.Length != 5) return;

      var endPoint =
          MobileCamIntegration.Instance.MobileCamIntegrationServer.ConnectedDevices.GetConnection(splitPropName[1]);
      if (endPoint == null) return;

      if (splitPropName.Length == 4) SendConnectedDevicesProperty(endPoint, splitPropName[3]);

      if (splitPropName.Length == 5) SendConnectedDevicesProperty(endPoint, splitPropName[4]);
    }

    /// <summary>
    /// Builds one per-device message {Guid, ItemName "EndpointData", Key = DeviceId, name: value}
    /// and sends it. Plain endpoint values are read by reflection, IpAddress is sent as text, and
    /// media values come from MediaProtocolEndpointData. An unlisted name, or a media name on a
    /// device without media data, still sends the message, just without the value field.
    /// </summary>
    private void SendConnectedDevicesProperty(EndpointData sender, string propertyName)
    {
      if (_dataTransferDriver == null) return;

      JObject outerJo = new JObject();
      outerJo.Add("Guid", new JValue(Guid));
      outerJo.Add("ItemName", new JValue("EndpointData"));
      outerJo.Add("Key", new JValue(sender.DeviceId));

      JToken jValue = null;
      switch (propertyName)
      {
        case nameof(EndpointData.IsConnected):
        case nameof(EndpointData.GmtOffsetMs):
        case nameof(EndpointData.Username):
          // Reflection reads the property whose name the case matched through nameof, so the
          // switch and the sent field name stay tied to the EndpointData property.
          jValue = new JValue(typeof(EndpointData).GetProperty(propertyName)?.GetValue(sender));
          break;
        case nameof(EndpointData.IpAddress):
          // IpAddress is sent as its text form; a null address gives a JValue holding null rather
          // than no token.
          jValue = new JValue(sender.IpAddress?.ToString());
          break;
        case nameof(MobileCamMediaProtocolEndpointData.VideoCodec):
        case nameof(MobileCamMediaProtocolEndpointData.AudioCodec):
        case nameof(MobileCamMediaProtocolEndpointData.SaveRawFrames):
        case nameof(MobileCamMediaProtocolEndpointData.FrameGmt0Time):
        case nameof(MobileCamMediaProtocolEndpointData.VideoFrameRate):
        case nameof(MobileCamMediaProtocolEndpointData.AudioFrameRate):
          // Devices without media-protocol data leave jValue null, so their message carries only
          // Guid, ItemName and Key.
          if (sender.MediaProtocolEndpointData != null)
            jValue = new JValue(typeof(MobileCamMediaProtocolEndpointData).GetProperty(propertyName)?.
                GetValue(sender.MediaProtocolEndpointData));
          break;
      }

      // A JValue wrapping null is still a non-null token. For example, a null IpAddress is sent as
      // an explicit null field, and only unhandled names leave the field out.
      if (jValue != null)
        outerJo.Add(propertyName, jValue);

      string data = outerJo.ToString(Formatting.Indented);
      _dataTransferDriver.SendPluginChanges(data);
    }

    /// <summary>
    /// ConnectedClientsAddClient attaches this handler to each client. The sender is cast back so
    /// the change can be keyed by the client's remote endpoint; other senders are ignored.
    /// </summary>
    private void ConnectedClient_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      var client = sender as VideoServerEndpointData;
      if (client == null) return;

      SendConnectedClientsProperty(client, e.PropertyName);
    }

    /// <summary>
    /// Per-client message keyed by RemoteEndPoint.ToString(), shaped like the device messages but
    /// with ItemName "VideoServerEndpointData". Only the four listed properties carry a value.
    /// </summary>
    private void SendConnectedClientsProperty(VideoServerEndpointData sender, string propertyName)
    {
      if (_dataTransferDriver == null) return;

      JObject outerJo = new JObject();
      outerJo.Add("Guid", new JValue(Guid));
      outerJo.Add("ItemName", new JValue("VideoServerEndpointData"));
      outerJo.Add("Key", new JValue(sender.RemoteEndPoint.ToString()));

      JToken jValue = null;
      switch (propertyName)
      {
        case nameof(VideoServerEndpointData.ClientName):
        case nameof(VideoServerEndpointData.DeviceId):
        case nameof(VideoServerEndpointData.IsStreamStarted):
        case nameof(VideoServerEndpointData.IsCameraConnected):
          jValue = new JValue(typeof(VideoServerEndpointData).GetProperty(propertyName)?.GetValue(sender));
          break;
      }

      if (jValue != null)
        outerJo.Add(propertyName, jValue);

      string data = outerJo.ToString(Formatting.Indented);
      _dataTransferDriver.SendPluginChanges(data);
    }

    /// <summary>
    /// Announces operator-settings additions and removals. For additions it then sends one message
    /// per property, so the peer receives the full state of each new entry. Removals carry only the
    /// Key; additions carry Key and Operator, both holding the operator Guid as text. Any other
    /// action goes out with an empty ChangedItems array.
    /// </summary>
    private void OperatorSettingsCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      if (_dataTransferDriver == null) return;

      JObject outerJo = new JObject();
      outerJo.Add("Guid", new JValue(Guid));
      // Action carries the NotifyCollectionChangedAction value, which tells the peer whether
      // ChangedItems were added or removed.
      outerJo.Add("Action", new JValue(e.Action));
      outerJo.Add("CollectionName", new JValue(nameof(MobileCamOperatorSettings)));
      JArray changedItems = new JArray();
      if (e.Action == NotifyCollectionChangedAction.Remove)
      {
        foreach (MobileCamOperatorSettings item in e.OldItems)
        {
          changedItems.Add(new JObject {{"Key", new JValue(item.Operator.ToString())}});
        }
      }

      if (e.Action == NotifyCollectionChangedAction.Add)
      {
        foreach (MobileCamOperatorSettings item in e.NewItems)
        {
          changedItems.Add(new JObject { { "Key", new JValue(item.Operator.ToString()) }, { nameof(item.Operator), new JValue(item.Operator.ToString()) } });
        }
      }

      outerJo.Add("ChangedItems", changedItems);
      string data = outerJo.ToString(Formatting.Indented);
      _dataTransferDriver.SendPluginChanges(data);

      // Property messages follow the collection message, so each item is announced before any
      // value keyed to it arrives.
      if (e.Action == NotifyCollectionChangedAction.Add)
      {
        foreach (MobileCamOperatorSettings item in e.NewItems)
        {
          SendMobileCamOperatorSettingsProperty(item, nameof(item.IsAdmin));
          SendMobileCamOperatorSettingsProperty(item, nameof(item.Login));
          SendMobileCamOperatorSettingsProperty(item, nameof(item.Password));
          SendMobileCamOperatorSettingsProperty(item, nameof(item.BarcodeString));

          // Button states go out under the bare Buttons property names. These match the cases in
          // SendMobileCamOperatorSettingsProperty and the keys accepted back in
          // _dataTransferDriver_PluginChangedEvent.
          SendMobileCamOperatorSettingsProperty(item, nameof(Buttons.Binding));
          SendMobileCamOperatorSettingsProperty(item, nameof(Buttons.Flash));
          SendMobileCamOperatorSettingsProperty(item, nameof(Buttons.Events));
          SendMobileCamOperatorSettingsProperty(item, nameof(Buttons.Scanner));
          SendMobileCamOperatorSettingsProperty(item, nameof(Buttons.Exit));
          SendMobileCamOperatorSettingsProperty(item, nameof(Buttons.Cameras));
          SendMobileCamOperatorSettingsProperty(item, nameof(Buttons.Disconnect));

          SendMobileCamOperatorSettingsProperty(item, nameof(item.Menu));
        }
      }
    }

    /// <summary>
    /// Per-operator message keyed by the operator Guid. Account fields are read from the settings
    /// object, button states from its Buttons object, and the menu is serialized as a tree by
    /// AddMenuToSend.
    /// </summary>
    private void SendMobileCamOperatorSettingsProperty(MobileCamOperatorSettings sender, string propertyName)
    {
      if (_dataTransferDriver == null) return;

      JObject outerJo = new JObject();
      outerJo.Add("Guid", new JValue(Guid));
      outerJo.Add("ItemName", new JValue("MobileCamOperatorSettings"));
      // The key is the operator Guid as text, the same form the receive side parses back with
      // Guid.TryParse.
      outerJo.Add("Key", new JValue(sender.Operator.ToString()));

      JToken jValue = null;
      switch (propertyName)
      {
        case nameof(MobileCamOperatorSettings.IsAdmin):
        case nameof(MobileCamOperatorSettings.Login):
        case nameof(MobileCamOperatorSettings.Password):
        case nameof(MobileCamOperatorSettings.BarcodeString):
          jValue = new JValue(typeof(MobileCamOperatorSettings).GetProperty(propertyName)?.GetValue(sender));
          break;
        case nameof(Buttons.Binding):
        case nameof(Buttons.Flash):
        case nameof(Buttons.Events):
        case nameof(Buttons.Scanner):
        case nameof(Buttons.Exit):
        case nameof(Buttons.Cameras):
        case nameof(Buttons.Disconnect):
          // Button values are read by reflection on the Buttons type from sender.Buttons, not from
          // the settings object itself.
          jValue = new JValue(typeof(Buttons).GetProperty(propertyName)?.GetValue(sender.Buttons));
          break;
        case nameof(MobileCamOperatorSettings.Menu):
          // A missing menu yields null here, and the next line then adds the Menu field with an
          // explicit JSON null. When the peer sends that null back, the receive path passes it to
          // UpdateMenu, which clears the operator's menu.
          jValue = AddMenuToSend(sender.Menu);
          if (jValue == null)
            outerJo.Add(propertyName, jValue);
          break;
      }

      if (jValue != null)
        outerJo.Add(propertyName, jValue);

      string data = outerJo.ToString(Formatting.Indented);

      _dataTransferDriver.SendPluginChanges(data);
    }

    /// <summary>
    /// Same add/remove pattern as the operator-settings handler, keyed by the client's remote
    /// endpoint text. Within this class the collection is changed only inside
    /// ConnectedClientsAddClient and ConnectedClientsRemoveClient, so this handler runs while
    /// _connectedClientsLock is held.
    /// </summary>
    private void ConnectedClients_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      if (_dataTransferDriver == null) return;

      JObject outerJo = new JObject();
      outerJo.Add("Guid", new JValue(Guid));
      outerJo.Add("Action", new JValue(e.Action));
      outerJo.Add("CollectionName", new JValue(nameof(ConnectedClients)));
      JArray changedItems = new JArray();
      if (e.Action == NotifyCollectionChangedAction.Remove)
      {
        foreach (VideoServerEndpointData item in e.OldItems)
        {
          changedItems.Add(new JObject { { "Key", new JValue(item.RemoteEndPoint.ToString()) } });
        }
      }

      if (e.Action == NotifyCollectionChangedAction.Add)
      {
        foreach (VideoServerEndpointData item in e.NewItems)
        {
          changedItems.Add(new JObject { { "Key", new JValue(item.RemoteEndPoint.ToString()) }, { nameof(item.RemoteEndPoint), new JValue(item.RemoteEndPoint.ToString()) } });
        }
      }

      outerJo.Add("ChangedItems", changedItems);
      string data = outerJo.ToString(Formatting.Indented);
      _dataTransferDriver.SendPluginChanges(data);

      if (e.Action == NotifyCollectionChangedAction.Add)
      {
        foreach (VideoServerEndpointData item in e.NewItems)
        {
          SendConnectedClientsProperty(item, nameof(item.ClientName));
          SendConnectedClientsProperty(item, nameof(item.DeviceId));
          SendConnectedClientsProperty(item, nameof(item.IsStreamStarted));
          SendConnectedClientsProperty(item, nameof(item.IsCameraConnected));
        }
      }
    }

    /// <summary>
    /// Device version of the add/remove announcement, keyed by DeviceId. For additions it then
    /// sends all ten device properties, in the same order the telemetry loop and SendState use.
    /// </summary>
    private void ConnectedDevices_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      if (_dataTransferDriver == null) return;

      JObject outerJo = new JObject();
      outerJo.Add("Guid", new JValue(Guid));
      outerJo.Add("Action", new JValue(e.Action));
      outerJo.Add("CollectionName", new JValue(nameof(ConnectedDevices)));
      JArray changedItems = new JArray();
      if (e.Action == NotifyCollectionChangedAction.Remove)
      {
        foreach (EndpointData item in e.OldItems)
        {
          changedItems.Add(new JObject {{"Key", new JValue(item.DeviceId)}});
        }
      }

      if (e.Action == NotifyCollectionChangedAction.Add)
      {
        foreach (EndpointData item in e.NewItems)
        {
          changedItems.Add(new JObject {{"Key", new JValue(item.DeviceId)}, {nameof(item.DeviceId), new JValue(item.DeviceId)}});
        }
      }

      outerJo.Add("ChangedItems", changedItems);
      string data = outerJo.ToString(Formatting.Indented);
      _dataTransferDriver.SendPluginChanges(data);

      if (e.Action == NotifyCollectionChangedAction.Add)
      {
        foreach (EndpointData item in e.NewItems)
        {
          SendConnectedDevicesProperty(item, nameof(item.IsConnected));
          SendConnectedDevicesProperty(item, nameof(item.GmtOffsetMs));
          SendConnectedDevicesProperty(item, nameof(item.IpAddress));
          SendConnectedDevicesProperty(item, nameof(item.Username));
          SendConnectedDevicesProperty(item, nameof(MobileCamMediaProtocolEndpointData.VideoCodec));
          SendConnectedDevicesProperty(item, nameof(MobileCamMediaProtocolEndpointData.AudioCodec));
          SendConnectedDevicesProperty(item, nameof(MobileCamMediaProtocolEndpointData.SaveRawFrames));
          SendConnectedDevicesProperty(item, nameof(MobileCamMediaProtocolEndpointData.FrameGmt0Time));
          SendConnectedDevicesProperty(item, nameof(MobileCamMediaProtocolEndpointData.VideoFrameRate));
          SendConnectedDevicesProperty(item, nameof(MobileCamMediaProtocolEndpointData.AudioFrameRate));
        }
      }
    }

    /// <summary>
    /// Telemetry loop run on _sendTelemetryThread, with the CancellationToken passed to
    /// Thread.Start as its state. Every second it resends the local IP list and every property of
    /// every device and client, so the peer's view is refreshed even when no change notification
    /// fires.
    /// </summary>
    private void SendTelemetryThreadFunc(object state)
    {
      CancellationToken cancellationToken = (CancellationToken)state;
      while (true)
      {
        try
        {
          // Cancellation is checked only after the sleep, so Dispose can wait up to about one
          // second for the thread to exit.
          Thread.Sleep(1000);
          cancellationToken.ThrowIfCancellationRequested();

          SendIpList();

          foreach (EndpointData endpointData in ConnectedDevices)
          {
            SendConnectedDevicesProperty(endpointData, nameof(endpointData.IsConnected));
            SendConnectedDevicesProperty(endpointData, nameof(endpointData.GmtOffsetMs));
            SendConnectedDevicesProperty(endpointData, nameof(endpointData.IpAddress));
            SendConnectedDevicesProperty(endpointData, nameof(endpointData.Username));
            SendConnectedDevicesProperty(endpointData, nameof(MobileCamMediaProtocolEndpointData.VideoCodec));
            SendConnectedDevicesProperty(endpointData, nameof(MobileCamMediaProtocolEndpointData.AudioCodec));
            SendConnectedDevicesProperty(endpointData, nameof(MobileCamMediaProtocolEndpointData.SaveRawFrames));
            SendConnectedDevicesProperty(endpointData, nameof(MobileCamMediaProtocolEndpointData.FrameGmt0Time));
            SendConnectedDevicesProperty(endpointData, nameof(MobileCamMediaProtocolEndpointData.VideoFrameRate));
            SendConnectedDevicesProperty(endpointData, nameof(MobileCamMediaProtocolEndpointData.AudioFrameRate));
          }

          // Clients are enumerated under the same lock that guards adds and removes, so the
          // collection cannot change during this loop.
          lock (_connectedClientsLock)
          {
            foreach (VideoServerEndpointData client in ConnectedClients)
            {
              SendConnectedClientsProperty(client, nameof(client.ClientName));
              SendConnectedClientsProperty(client, nameof(client.DeviceId));
              SendConnectedClientsProperty(client, nameof(client.IsStreamStarted));
              SendConnectedClientsProperty(client, nameof(client.IsCameraConnected));
            }
          }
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
          // Any other error is reported through OnErrorEvent and the loop continues with the next
          // one-second tick.
          OnErrorEvent(ex);
        }
      }

      // Reached on every exit from the loop; Dispose blocks on this handle after cancelling the
      // token.
      _threadFinishedWaitHandle.Set();
    }

    #endregion Constructor (1)

    #region Public Methods (6)

    /// <summary>
    /// Resets the shared event sync timeout to 0 through the property setter, so the change is
    /// logged and forwarded to the peer. It then resets both servers' own settings.
    /// </summary>
    public void ResetSettings()
    {
      EventSyncTimeoutMs = 0;
      _videoServer.ResetSettings();
      MobileCamIntegration.Instance.MobileCamIntegrationServer.ResetSettings();
    }

    /// <summary>
    /// Routes a media frame from a device to the video server. The sender is matched to an account
    /// by remote IP address and login, and that account to operator settings by login and password.
    /// The last matching settings supply the receiver Guid and its enabled flag. Event frames are
    /// gated on both the component and the operator being enabled and are rebuilt with the
    /// operator's display name. Other frames are forwarded only for an enabled operator, and
    /// HasReceiver reports what SendFrame returned.
    /// </summary>
    private void MobileCamIntegrationServer_MediaFrameEvent(object sender, NewFrameEventArgs e)
    {
      Guid receiverGuid = Guid.Empty;
      bool isEnabled = false;
      foreach (var account in MobileCamIntegration.Instance.MobileCamIntegrationServer.Accounts)
      {
        // Only addresses are compared, so ports may differ. A null link in the chain, such as an
        // account without a control endpoint, never matches.
        if (Equals(account.Value.EndpointData?.ControlProtocolEndpointData?.RemoteIpEndPoint?.Address,
            e.RemoteEndPoint.Address) && account.Value.Login == e.AccountData.Login)
          foreach (MobileCamOperatorSettings operatorSettings in OperatorSettingsCollection.AsReadOnly())
          {
            if (operatorSettings.AccountData.Login == account.Value.Login &&
                operatorSettings.AccountData.Password == account.Value.Password)
            {
              receiverGuid = operatorSettings.Operator;
              isEnabled = operatorSettings.AccountData.IsEnabled;
            }
          }
      }

      if (e.Frame.FrameType == FrameType.EventFrame)
      {
        if (!IsEnabled)
        {
          AppendLogMessage(
              new LogRecord(DateTime.Now, new List<string> {$"{this}: Disabled. Enable this component to process events"}, LogRecordLevel.Warning));
          return;
        }

        // An operator that was found but is disabled drops the event without writing a log line.
        if (!isEnabled && receiverGuid != Guid.Empty)
        {
          return;
        }

        // receiverGuid stays Guid.Empty when no operator settings matched the sender.
        if (receiverGuid == Guid.Empty)
        {
          AppendLogMessage(
              new LogRecord(DateTime.Now, new List<string> {$"{this}: Can't find operator with name {e.AccountData.Login}"}, LogRecordLevel.Error));

          if (isEnabled)
          {
            _videoServer.SendFrame(e.DeviceId, e.Frame);
          }
          return;
        }

        // The cast relies on frames of FrameType.EventFrame being EventFrame instances.
        var eventFrame = (EventFrame)e.Frame;

        // When the host knows the operator, the frame is rebuilt with every field copied and the
        // operator's Name added as the last argument. Otherwise the received frame is forwarded
        // unchanged.
        if (CollectionsHolder.OperatorCollection.ContainsKey(receiverGuid))
        {
          string receiverName = CollectionsHolder.OperatorCollection[receiverGuid].Name;
          if (isEnabled)
          {
            _videoServer.SendFrame(e.DeviceId,
              new EventFrame(eventFrame.TimeGmt0, eventFrame.GmtOffset, eventFrame.Id, eventFrame.DeviceId,
                  eventFrame.PayloadData, eventFrame.EventType, eventFrame.EventName, eventFrame.EventValue,
                  receiverName));
          }
        }
        else
        {
          if (isEnabled)
          {
            _videoServer.SendFrame(e.DeviceId, e.Frame);
          }
        }
      }
      else
      {
        if (!isEnabled)
        {
          return;
        }
        // Non-event frames skip the component-level IsEnabled check and depend only on the
        // operator's own flag.
        e.HasReceiver = _videoServer.SendFrame(e.DeviceId, e.Frame);
      }
    }

    /// <summary>
    /// The video server's event carries no client, so this handler diffs ConnectedClients against
    /// the server's current list. Stale clients are collected under the lock and removed
    /// afterwards, because removing them inside the foreach would invalidate its enumerator.
    /// ConnectedClientsRemoveClient then takes the lock again and detaches the handler once more,
    /// which has no effect on a handler already removed.
    /// </summary>
    private void _videoServer_DisconnectedEvent(object sender, EventArgs e)
    {
      List<VideoServerEndpointData> toRemove = new List<VideoServerEndpointData>();
      ReadOnlyCollection<VideoServerEndpointData> connectedClients = _videoServer.ConnectedClients;
      lock (_connectedClientsLock)
      {
        foreach (VideoServerEndpointData client in ConnectedClients)
        {
          if (!connectedClients.Contains(client))
          {
            client.PropertyChanged -= ConnectedClient_PropertyChanged;
            toRemove.Add(client);
          }
        }
      }

      foreach (VideoServerEndpointData client in toRemove)
      {
        ConnectedClientsRemoveClient(client);
      }
    }

    /// <summary>
    /// Offers every client the video server now reports; ConnectedClientsAddClient skips clients
    /// already present, so repeated connect events add nothing twice.
    /// </summary>
    private void _videoServer_ConnectedEvent(object sender, EventArgs e)
    {
      // ReSharper disable once LoopCanBeConvertedToQuery
      foreach (VideoServerEndpointData client in _videoServer.ConnectedClients)
      {
        ConnectedClientsAddClient(client);
      }
    }

    /// <summary>
    /// The duplicate check and the insert happen under one lock, so two callers cannot add the same
    /// client twice. The handler is attached before Add, and the CollectionChanged handler runs
    /// inside this lock.
    /// </summary>
    internal void ConnectedClientsAddClient(VideoServerEndpointData client)
    {
      lock (_connectedClientsLock)
      {
        if (!ConnectedClients.Contains(client))
        {
          client.PropertyChanged += ConnectedClient_PropertyChanged;
          ConnectedClients.Add(client);
        }
      }
    }

    /// <summary>
    /// The property handler is detached before removal, so no further property messages are sent
    /// for a client the peer has been told is gone.
    /// </summary>
    internal void ConnectedClientsRemoveClient(VideoServerEndpointData client)
    {
      lock (_connectedClientsLock)
      {
        if (ConnectedClients.Contains(client))
        {
          client.PropertyChanged -= ConnectedClient_PropertyChanged;
          ConnectedClients.Remove(client);
        }
      }
    }

    /// <summary>
    /// Video-server errors are re-raised as errors of this component.
    /// </summary>
    private void _videoServer_ErrorEvent(object sender, System.IO.ErrorEventArgs e)
    {
      OnErrorEvent(e.GetException());
    }

    #endregion Public Methods (6)

    #region Properties (11)

    /// <summary>
    /// This class's mirror of the video server's client list. Adds, removes and enumeration here
    /// are all done under _connectedClientsLock.
    /// </summary>
    public ObservableCollection<VideoServerEndpointData> ConnectedClients { get; } = new ObservableCollection<VideoServerEndpointData>();

    /// <summary>
    /// Not owned here: every read returns the shared integration server's collection.
    /// </summary>
    public ConnectedDevicesCollection ConnectedDevices
    {
      get { return MobileCamIntegration.Instance.MobileCamIntegrationServer.ConnectedDevices; }
    }

    public bool IsMobileCamServerStarted
    {
      get { return MobileCamIntegration.Instance.MobileCamIntegrationServer.IsStarted; }
    }

    public bool IsVideoServerStarted
    {
      get { return _videoServer.IsStarted; }
    }

    /// <summary>
    /// All settings setters follow one pattern: an unchanged value is ignored, then a warning with
    /// the old and new values is logged, then the value is written through. The setter raises no
    /// notification itself; the change comes back through _videoServer_PropertyChanged or
    /// _server_PropertyChanged.
    /// </summary>
    public string VideoServerAddress
    {
      get { return _videoServer.Address; }
      set
      {
        if (_videoServer.Address == value) return;

        AppendLogMessage(new LogRecord(DateTime.Now, new List<string> { $"{this}.{nameof(VideoServerAddress)} was changed from {_videoServer.Address} to {value}" }, LogRecordLevel.Warning));
        _videoServer.Address = value;
      }
    }

    public string VideoServerPort
    {
      get { return _videoServer.Port; }
      set
      {
        if (_videoServer.Port == value) return;
        AppendLogMessage(new LogRecord(DateTime.Now, new List<string> { $"{this}.{nameof(VideoServerPort)} was changed from {_videoServer.Port} to {value}" }, LogRecordLevel.Warning));

        _videoServer.Port = value;
      }
    }

    public int VideoServerPollWaitTimeoutMs
    {
      get { return _videoServer.PollWaitTimeoutMs; }
      set
      {
        if (_videoServer.PollWaitTimeoutMs == value) return;
        AppendLogMessage(new LogRecord(DateTime.Now, new List<string> { $"{this}.{nameof(VideoServerPollWaitTimeoutMs)} was changed from {_videoServer.PollWaitTimeoutMs} to {value}" }, LogRecordLevel.Warning));

        _videoServer.PollWaitTimeoutMs = value;
      }
    }

    public int VideoServerPollFailLimit
    {
      get { return _videoServer.PollFailLimit; }
      set
      {
        if (_videoServer.PollFailLimit == value) return;

        AppendLogMessage(new LogRecord(DateTime.Now, new List<string> { $"{this}.{nameof(VideoServerPollFailLimit)} was changed from {_videoServer.PollFailLimit} to {value}" }, LogRecordLevel.Warning));
        _videoServer.PollFailLimit = value;
      }
    }

    /// <summary>
    /// Writes go to the shared integration server, so they affect every object using
    /// MobileCamIntegration.Instance, not just this component.
    /// </summary>
    public string MobileCamControlProtocolAddress
    {
      get { return MobileCamIntegration.Instance.MobileCamIntegrationServer.ControlProtocolAddress; }
      set
      {
        if (MobileCamIntegration.Instance.MobileCamIntegrationServer.ControlProtocolAddress == value) return;

        AppendLogMessage(new LogRecord(DateTime.Now, new List<string> { $"{this}.{nameof(MobileCamControlProtocolAddress)} was changed from {MobileCamIntegration.Instance.MobileCamIntegrationServer.ControlProtocolAddress} to {value}" }, LogRecordLevel.Warning));
        MobileCamIntegration.Instance.MobileCamIntegrationServer.ControlProtocolAddress = value;
      }
    }

    public string MobileCamMediaProtocolAddress
    {
      get { return MobileCamIntegration.Instance.MobileCamIntegrationServer.MediaProtocolAddress; }
      set
      {
        if (MobileCamIntegration.Instance.MobileCamIntegrationServer.MediaProtocolAddress == value) return;
        AppendLogMessage(new LogRecord(DateTime.Now, new List<string> { $"{this}.{nameof(MobileCamMediaProtocolAddress)} was changed from {MobileCamIntegration.Instance.MobileCamIntegrationServer.MediaProtocolAddress} to {value}" }, LogRecordLevel.Warning));

        MobileCamIntegration.Instance.MobileCamIntegrationServer.MediaProtocolAddress = value;
      }
    }

    public bool MobileCamUseControlAddressAsMediaAddress
    {
      get { return MobileCamIntegration.Instance.MobileCamIntegrationServer.UseControlAddressAsMediaAddress; }
      set
      {
        if (MobileCamIntegration.Instance.MobileCamIntegrationServer.UseControlAddressAsMediaAddress == value)
          return;
        AppendLogMessage(new LogRecord(DateTime.Now, new List<string> { $"{this}.{nameof(MobileCamUseControlAddressAsMediaAddress)} was changed from {MobileCamIntegration.Instance.MobileCamIntegrationServer.UseControlAddressAsMediaAddress} to {value}" }, LogRecordLevel.Warning));

        MobileCamIntegration.Instance.MobileCamIntegrationServer.UseControlAddressAsMediaAddress = value;
      }
    }

    public string ControlProtocolPort
    {
      get { return MobileCamIntegration.Instance.MobileCamIntegrationServer.ControlProtocolPort; }
      set
      {
        if (MobileCamIntegration.Instance.MobileCamIntegrationServer.ControlProtocolPort == value) return;
        AppendLogMessage(new LogRecord(DateTime.Now, new List<string> { $"{this}.{nameof(ControlProtocolPort)} was changed from {MobileCamIntegration.Instance.MobileCamIntegrationServer.ControlProtocolPort} to {value}" }, LogRecordLevel.Warning));

        MobileCamIntegration.Instance.MobileCamIntegrationServer.ControlProtocolPort = value;
      }
    }

    public string MediaProtocolPort
    {
      get { return MobileCamIntegration.Instance.MobileCamIntegrationServer.MediaProtocolPort; }
      set
      {
        if (MobileCamIntegration.Instance.MobileCamIntegrationServer.MediaProtocolPort == value) return;
        AppendLogMessage(new LogRecord(DateTime.Now, new List<string> { $"{this}.{nameof(MediaProtocolPort)} was changed from {MobileCamIntegration.Instance.MobileCamIntegrationServer.MediaProtocolPort} to {value}" }, LogRecordLevel.Warning));

        MobileCamIntegration.Instance.MobileCamIntegrationServer.MediaProtocolPort = value;
      }
    }

    public int ControlProtocolPollWaitTimeoutMs
    {
      get { return MobileCamIntegration.Instance.MobileCamIntegrationServer.ControlProtocolPollWaitTimeoutMs; }
      set
      {
        if (MobileCamIntegration.Instance.MobileCamIntegrationServer.ControlProtocolPollWaitTimeoutMs == value)
          return;
        AppendLogMessage(new LogRecord(DateTime.Now, new List<string> { $"{this}.{nameof(ControlProtocolPollWaitTimeoutMs)} was changed from {MobileCamIntegration.Instance.MobileCamIntegrationServer.ControlProtocolPollWaitTimeoutMs} to {value}" }, LogRecordLevel.Warning));
        MobileCamIntegration.Instance.MobileCamIntegrationServer.ControlProtocolPollWaitTimeoutMs = value;
      }
    }

    public int MediaProtocolPollWaitTimeoutMs
    {
      get { return MobileCamIntegration.Instance.MobileCamIntegrationServer.MediaProtocolPollWaitTimeoutMs; }
      set
      {
        if (MobileCamIntegration.Instance.MobileCamIntegrationServer.MediaProtocolPollWaitTimeoutMs == value)
          return;
        AppendLogMessage(new LogRecord(DateTime.Now, new List<string> { $"{this}.{nameof(MediaProtocolPollWaitTimeoutMs)} was changed from {MobileCamIntegration.Instance.MobileCamIntegrationServer.MediaProtocolPollWaitTimeoutMs} to {value}" }, LogRecordLevel.Warning));
        MobileCamIntegration.Instance.MobileCamIntegrationServer.MediaProtocolPollWaitTimeoutMs = value;
      }
    }

    public int ControlProtocolPollFailLimit
    {
      get { return MobileCamIntegration.Instance.MobileCamIntegrationServer.ControlProtocolPollFailLimit; }
      set
      {
        if (MobileCamIntegration.Instance.MobileCamIntegrationServer.ControlProtocolPollFailLimit == value) return;
        AppendLogMessage(new LogRecord(DateTime.Now, new List<string> { $"{this}.{nameof(ControlProtocolPollFailLimit)} was changed from {MobileCamIntegration.Instance.MobileCamIntegrationServer.ControlProtocolPollFailLimit} to {value}" }, LogRecordLevel.Warning));
        MobileCamIntegration.Instance.MobileCamIntegrationServer.ControlProtocolPollFailLimit = value;
      }
    }

    public int MediaProtocolPollFailLimit
    {
      get { return MobileCamIntegration.Instance.MobileCamIntegrationServer.MediaProtocolPollFailLimit; }
      set
      {
        if (MobileCamIntegration.Instance.MobileCamIntegrationServer.MediaProtocolPollFailLimit == value) return;
        AppendLogMessage(new LogRecord(DateTime.Now, new List<string> { $"{this}.{nameof(MediaProtocolPollFailLimit)} was changed from {MobileCamIntegration.Instance.MobileCamIntegrationServer.MediaProtocolPollFailLimit} to {value}" }, LogRecordLevel.Warning));

        MobileCamIntegration.Instance.MobileCamIntegrationServer.MediaProtocolPollFailLimit = value;
      }
    }

    /// <summary>
    /// Stored on MobileCamIntegration.Instance, and its change notification arrives through
    /// Instance_PropertyChanged. It is also the limit passed to WaitForEvent after each dispatched
    /// event or location.
    /// </summary>
    public int EventSyncTimeoutMs
    {
      get { return MobileCamIntegration.Instance.EventSyncTimeoutMs; }
      set
      {
        if (MobileCamIntegration.Instance.EventSyncTimeoutMs == value) return;
        AppendLogMessage(new LogRecord(DateTime.Now, new List<string> { $"{this}.{nameof(EventSyncTimeoutMs)} was changed from {MobileCamIntegration.Instance.EventSyncTimeoutMs} to {value}" }, LogRecordLevel.Warning));
        MobileCamIntegration.Instance.EventSyncTimeoutMs = value;
      }
    }

    public bool MobileCamUseEncryption
    {
      get { return MobileCamIntegration.Instance.MobileCamIntegrationServer.UseEncryption; }
      set
      {
        if (MobileCamIntegration.Instance.MobileCamIntegrationServer.UseEncryption == value) return;
        AppendLogMessage(new LogRecord(DateTime.Now, new List<string> { $"{this}.{nameof(MobileCamUseEncryption)} was changed from {MobileCamIntegration.Instance.MobileCamIntegrationServer.UseEncryption} to {value}" }, LogRecordLevel.Warning));

        MobileCamIntegration.Instance.MobileCamIntegrationServer.UseEncryption = value;
      }
    }

    public bool VideoServerUseEncryption
    {
      get { return _videoServer.UseEncryption; }
      set
      {
        if (_videoServer.UseEncryption == value) return;
        AppendLogMessage(new LogRecord(DateTime.Now, new List<string> { $"{this}.{nameof(VideoServerUseEncryption)} was changed from {(_videoServer.UseEncryption)} to {value}" }, LogRecordLevel.Warning));

        _videoServer.UseEncryption = value;
      }
    }
    #endregion Properties (11)

    #region Private Methods (9)

    /// <summary>
    /// Translates video-server property names into this component's names, so bindings and
    /// SendChangedProperty see them. Names not listed here are not forwarded.
    /// </summary>
    private void _videoServer_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == nameof(MobileCamVideoServer.IsStarted))
        OnPropertyChanged(nameof(IsVideoServerStarted));

      if (e.PropertyName == nameof(MobileCamVideoServer.Address))
        OnPropertyChanged(nameof(VideoServerAddress));

      if (e.PropertyName == nameof(MobileCamVideoServer.Port))
        OnPropertyChanged(nameof(VideoServerPort));

      // A change to the video server's ConnectedClients is reported as a change to this
      // component's ConnectedClients property.
      if (e.PropertyName == nameof(MobileCamVideoServer.ConnectedClients))
        OnPropertyChanged(nameof(ConnectedClients));

      if (e.PropertyName == nameof(MobileCamVideoServer.PollFailLimit))
        OnPropertyChanged(nameof(VideoServerPollFailLimit));

      if (e.PropertyName == nameof(MobileCamVideoServer.PollWaitTimeoutMs))
        OnPropertyChanged(nameof(VideoServerPollWaitTimeoutMs));

      if (e.PropertyName == nameof(MobileCamVideoServer.UseEncryption))
        OnPropertyChanged(nameof(VideoServerUseEncryption));
    }

    /// <summary>
    /// Same name translation, applied to the shared integration server.
    /// </summary>
    private void _server_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == nameof(MobileCamIntegrationServer.IsStarted))
        OnPropertyChanged(nameof(IsMobileCamServerStarted));

      if (e.PropertyName == nameof(MobileCamIntegrationServer.ControlProtocolAddress))
        OnPropertyChanged(nameof(MobileCamControlProtocolAddress));

      if (e.PropertyName == nameof(MobileCamIntegrationServer.MediaProtocolAddress))
        OnPropertyChanged(nameof(MobileCamMediaProtocolAddress));

      if (e.PropertyName == nameof(MobileCamIntegrationServer.ControlProtocolPort))
        OnPropertyChanged(nameof(ControlProtocolPort));

      if (e.PropertyName == nameof(MobileCamIntegrationServer.MediaProtocolPort))
        OnPropertyChanged(nameof(MediaProtocolPort));

      if (e.PropertyName == nameof(MobileCamIntegrationServer.ControlProtocolPollFailLimit))
        OnPropertyChanged(nameof(ControlProtocolPollFailLimit));

      if (e.PropertyName == nameof(MobileCamIntegrationServer.MediaProtocolPollFailLimit))
        OnPropertyChanged(nameof(MediaProtocolPollFailLimit));

      if (e.PropertyName == nameof(MobileCamIntegrationServer.ControlProtocolPollWaitTimeoutMs))
        OnPropertyChanged(nameof(ControlProtocolPollWaitTimeoutMs));

      if (e.PropertyName == nameof(MobileCamIntegrationServer.MediaProtocolPollWaitTimeoutMs))
        OnPropertyChanged(nameof(MediaProtocolPollWaitTimeoutMs));

      if (e.PropertyName == nameof(MobileCamIntegrationServer.UseControlAddressAsMediaAddress))
        OnPropertyChanged(nameof(MobileCamUseControlAddressAsMediaAddress));

      if (e.PropertyName == nameof(MobileCamIntegrationServer.UseEncryption))
        OnPropertyChanged(nameof(MobileCamUseEncryption));
    }

    /// <summary>
    /// IsMobileCamServerStarted is raised explicitly after Start, in addition to any IsStarted
    /// notification forwarded through _server_PropertyChanged.
    /// </summary>
    public void MobileCamServerStart()
    {
      MobileCamIntegration.Instance.MobileCamIntegrationServer.Start();
      OnPropertyChanged(nameof(IsMobileCamServerStarted));
    }

    public void MobileCamServerStop()
    {
      MobileCamIntegration.Instance.MobileCamIntegrationServer.Stop();
      OnPropertyChanged(nameof(IsMobileCamServerStarted));
    }

    public void VideoServerStart()
    {
      _videoServer.Start();
      OnPropertyChanged(nameof(IsVideoServerStarted));
    }

    public void VideoServerStop()
    {
      _videoServer.Stop();
      OnPropertyChanged(nameof(IsVideoServerStarted));
    }

    /// <summary>
    /// External interaction data provider
    /// Used for the synchronization and management of component interaction
    /// </summary>
    /// <param name="dataTransferDriver">Data provider of the current component</param>
    internal void SetTransferDriver(IServerSideDataTransferDriver dataTransferDriver)
    {
      // Must run only once, because it starts _sendTelemetryThread and a Thread cannot be started
      // twice. Until it runs, every Send helper does nothing because _dataTransferDriver is null.
      _dataTransferDriver = dataTransferDriver;
      _dataTransferDriver.PluginChangedEvent += _dataTransferDriver_PluginChangedEvent;

      // From here on, every PropertyChanged of this component is pushed to the peer through
      // SendProperty.
      PropertyChanged += SendChangedProperty;
      _sendTelemetryThread.Start(_cancellationTokenSource.Token);
    }

    private void SendChangedProperty(object sender, PropertyChangedEventArgs e)
    {
      SendProperty(e.PropertyName);
    }

    /// <summary>
    /// Sends one component-level property as {Guid, name: value}, read by reflection from this
    /// object. A name outside the list still produces a message, carrying only the Guid; the Menu
    /// notification raised by UpdateMenu is an example.
    /// </summary>
    private void SendProperty(string propertyName)
    {
      if (_dataTransferDriver == null) return;

      JObject outerJo = new JObject();
      outerJo.Add("Guid", new JValue(Guid));

      JToken jValue = null;
      switch (propertyName)
      {
        case nameof(Name):
        case nameof(Comment):
        case nameof(IsEnabled):
        case nameof(IsMobileCamServerStarted):
        case nameof(IsVideoServerStarted):
        case nameof(VideoServerAddress):
        case nameof(VideoServerPort):
        case nameof(VideoServerPollWaitTimeoutMs):
        case nameof(VideoServerPollFailLimit):
        case nameof(MobileCamControlProtocolAddress):
        case nameof(MobileCamMediaProtocolAddress):
        case nameof(MobileCamUseControlAddressAsMediaAddress):
        case nameof(ControlProtocolPort):
        case nameof(MediaProtocolPort):
        case nameof(ControlProtocolPollWaitTimeoutMs):
        case nameof(MediaProtocolPollWaitTimeoutMs):
        case nameof(ControlProtocolPollFailLimit):
        case nameof(MediaProtocolPollFailLimit):
        case nameof(EventSyncTimeoutMs):
        case nameof(MobileCamUseEncryption):
        case nameof(VideoServerUseEncryption):
          // If no property with that name is found at runtime, GetValue is skipped and a JValue
          // holding null is sent.
          jValue = new JValue(GetType().GetProperty(propertyName)?.GetValue(this));
          break;
      }

      if (jValue != null)
        outerJo.Add(propertyName, jValue);

      string data = outerJo.ToString(Formatting.Indented);
      _dataTransferDriver.SendPluginChanges(data);
    }

    /// <summary>
    /// Sends {Guid, IpAddressList: [...]} with the IPv4 addresses from GetLocalIpList. It runs on
    /// each telemetry tick and at the end of SendState.
    /// </summary>
    private void SendIpList()
    {
      if (_dataTransferDriver == null) return;

      JObject outerJo = new JObject();
      outerJo.Add("Guid", new JValue(Guid));
      JArray ipAddressList = new JArray();

      foreach (IPAddress ipAddress in GetLocalIpList())
      {
        ipAddressList.Add(ipAddress.ToString());
      }

      outerJo.Add("IpAddressList", ipAddressList);

      string data = outerJo.ToString(Formatting.Indented);
      _dataTransferDriver.SendPluginChanges(data);
    }

    /// <summary>
    /// Full resync for the peer. Component properties go first, then an Add notice for every
    /// device, client and operator-settings entry, then every per-item property, and finally the IP
    /// list. Add notices precede any property keyed to those items, the same order the live
    /// CollectionChanged handlers use.
    /// </summary>
    public override void SendState()
    {
      SendProperty(nameof(Name));
      SendProperty(nameof(Comment));
      SendProperty(nameof(IsEnabled));
      SendProperty(nameof(IsMobileCamServerStarted));
      SendProperty(nameof(IsVideoServerStarted));
      SendProperty(nameof(VideoServerAddress));
      SendProperty(nameof(VideoServerPort));
      SendProperty(nameof(VideoServerPollWaitTimeoutMs));
      SendProperty(nameof(VideoServerPollFailLimit));
      SendProperty(nameof(MobileCamControlProtocolAddress));
      SendProperty(nameof(MobileCamMediaProtocolAddress));
      SendProperty(nameof(MobileCamUseControlAddressAsMediaAddress));
      SendProperty(nameof(ControlProtocolPort));
      SendProperty(nameof(MediaProtocolPort));
      SendProperty(nameof(ControlProtocolPollWaitTimeoutMs));
      SendProperty(nameof(MediaProtocolPollWaitTimeoutMs));
      SendProperty(nameof(ControlProtocolPollFailLimit));
      SendProperty(nameof(MediaProtocolPollFailLimit));
      SendProperty(nameof(EventSyncTimeoutMs));
      SendProperty(nameof(MobileCamUseEncryption));
      SendProperty(nameof(VideoServerUseEncryption));

      // resend collection add
      foreach (EndpointData sender in ConnectedDevices)
      {
        // Unlike the Send helpers, these loops call _dataTransferDriver directly, so SendState
        // expects SetTransferDriver to have run whenever any items exist.
        JObject outerJo = new JObject();
        outerJo.Add("Guid", new JValue(Guid));
        outerJo.Add("Action", new JValue(NotifyCollectionChangedAction.Add));
        outerJo.Add("CollectionName", new JValue(nameof(ConnectedDevices)));
        JArray changedItems = new JArray();
        changedItems.Add(new JObject { { "Key", new JValue(sender.DeviceId) }, { nameof(sender.DeviceId), new JValue(sender.DeviceId) } });
        outerJo.Add("ChangedItems", changedItems);
        string data = outerJo.ToString(Formatting.Indented);
        _dataTransferDriver.SendPluginChanges(data);
      }

      lock (_connectedClientsLock)
      {
        // ReSharper disable once LoopCanBeConvertedToQuery
        foreach (VideoServerEndpointData client in ConnectedClients)
        {
          JObject outerJo = new JObject();
          outerJo.Add("Guid", new JValue(Guid));
          outerJo.Add("Action", new JValue(NotifyCollectionChangedAction.Add));
          outerJo.Add("CollectionName", new JValue(nameof(ConnectedClients)));
          JArray changedItems = new JArray();
          changedItems.Add(new JObject { { "Key", new JValue(client.RemoteEndPoint.ToString()) }, { nameof(client.RemoteEndPoint), new JValue(client.RemoteEndPoint.ToString()) } });
          outerJo.Add("ChangedItems", changedItems);
          string data = outerJo.ToString(Formatting.Indented);
          _dataTransferDriver.SendPluginChanges(data);
        }
      }

      // The same read-only view serves both the Add notices and the property loop further down, so
      // both passes walk the same operators.
      var readonlyCollection = OperatorSettingsCollection.AsReadOnly();
      foreach (MobileCamOperatorSettings sender in readonlyCollection)
      {
        JObject outerJo = new JObject();
        outerJo.Add("Guid", new JValue(Guid));
        outerJo.Add("Action", new JValue(NotifyCollectionChangedAction.Add));
        outerJo.Add("CollectionName", new JValue(nameof(MobileCamOperatorSettings)));
        JArray changedItems = new JArray();
        changedItems.Add(new JObject { { "Key", new JValue(sender.Operator.ToString()) }, { nameof(sender.Operator), new JValue(sender.Operator.ToString()) } });
        outerJo.Add("ChangedItems", changedItems);
        string data = outerJo.ToString(Formatting.Indented);
        _dataTransferDriver.SendPluginChanges(data);
      }

      // resend property
      foreach (EndpointData endpointData in ConnectedDevices)
      {
        SendConnectedDevicesProperty(endpointData, nameof(endpointData.IsConnected));
        SendConnectedDevicesProperty(endpointData, nameof(endpointData.GmtOffsetMs));
        SendConnectedDevicesProperty(endpointData, nameof(endpointData.IpAddress));
        SendConnectedDevicesProperty(endpointData, nameof(endpointData.Username));
        SendConnectedDevicesProperty(endpointData, nameof(MobileCamMediaProtocolEndpointData.VideoCodec));
        SendConnectedDevicesProperty(endpointData, nameof(MobileCamMediaProtocolEndpointData.AudioCodec));
        SendConnectedDevicesProperty(endpointData, nameof(MobileCamMediaProtocolEndpointData.SaveRawFrames));
        SendConnectedDevicesProperty(endpointData, nameof(MobileCamMediaProtocolEndpointData.FrameGmt0Time));
        SendConnectedDevicesProperty(endpointData, nameof(MobileCamMediaProtocolEndpointData.VideoFrameRate));
        SendConnectedDevicesProperty(endpointData, nameof(MobileCamMediaProtocolEndpointData.AudioFrameRate));
      }

      lock (_connectedClientsLock)
      {
        // ReSharper disable once LoopCanBeConvertedToQuery
        foreach (VideoServerEndpointData item in ConnectedClients)
        {
          SendConnectedClientsProperty(item, nameof(item.ClientName));
          SendConnectedClientsProperty(item, nameof(item.DeviceId));
          SendConnectedClientsProperty(item, nameof(item.IsStreamStarted));
          SendConnectedClientsProperty(item, nameof(item.IsCameraConnected));
        }
      }

      foreach (MobileCamOperatorSettings sender in readonlyCollection)
      {
        SendMobileCamOperatorSettingsProperty(sender, nameof(sender.IsAdmin));
        SendMobileCamOperatorSettingsProperty(sender, nameof(sender.Login));
        SendMobileCamOperatorSettingsProperty(sender, nameof(sender.Password));
        SendMobileCamOperatorSettingsProperty(sender, nameof(sender.BarcodeString));
        SendMobileCamOperatorSettingsProperty(sender, nameof(Buttons.Binding));
        SendMobileCamOperatorSettingsProperty(sender, nameof(Buttons.Flash));
        SendMobileCamOperatorSettingsProperty(sender, nameof(Buttons.Events));
        SendMobileCamOperatorSettingsProperty(sender, nameof(Buttons.Scanner));
        SendMobileCamOperatorSettingsProperty(sender, nameof(Buttons.Exit));
        SendMobileCamOperatorSettingsProperty(sender, nameof(Buttons.Cameras));
        SendMobileCamOperatorSettingsProperty(sender, nameof(Buttons.Disconnect));

        SendMobileCamOperatorSettingsProperty(sender, nameof(sender.Menu));
      }

      SendIpList();
    }

    /// <summary>
    /// Serializes a menu tree to {MenuType "Menu", Name, Id, Nodes}, recursing into child menus.
    /// Simple and Comment events become {MenuType "Event", Name, Id, Type}, and Choice events also
    /// carry ChoiceList; events of any other type are left out. Nodes is omitted when no child was
    /// written, so an empty submenu serializes to just MenuType, Name and Id. UpdateMenu reads back
    /// this same shape.
    /// </summary>
    private JToken AddMenuToSend(Menu menu)
    {
      if (menu == null) return null;

        JObject jo = new JObject();
        jo.Add("MenuType", "Menu");
        jo.Add("Name", new JValue(menu.Name));
        jo.Add("Id", new JValue(menu.Id));

        JArray nodes = new JArray();
        foreach (Menu node in menu.Nodes)
        {
          Event eventNode = node as Event;
          if (eventNode != null)
          {
            switch (eventNode.Type)
            {
              case EventType.Simple:
              case EventType.Comment:
                JToken simpleEventJo = AddEventSimpleToSend(eventNode);
                // continue here moves to the next node of the foreach, not just out of the switch.
                if (simpleEventJo == null) continue;
                nodes.Add(simpleEventJo);
                break;
              case EventType.Choice:
                JToken choiceEventJo = AddEventChoiceToSend(eventNode);
                if (choiceEventJo == null) continue;
                nodes.Add(choiceEventJo);
                break;
            }
            // Event nodes never reach the submenu branch below, even when their type matched no
            // case.
            continue;
          }

          // Child submenus are serialized by recursion; a null node is skipped.
          if (node != null) nodes.Add(AddMenuToSend(node));
        }

        if(nodes.Count > 0) jo.Add(nameof(Menu.Nodes), nodes);

        return jo;
    }

    private JToken AddEventSimpleToSend(Event eventNode)
    {
      if (eventNode != null)
      {
        JObject jo = new JObject();
        jo.Add("MenuType", "Event");
        jo.Add("Name", new JValue(eventNode.Name));
        jo.Add("Id", new JValue(eventNode.Id));
        jo.Add(nameof(eventNode.Type), new JValue(eventNode.Type));
        return jo;
      }
      return null;
    }

    private JToken AddEventChoiceToSend(Event eventNode)
    {
      if (eventNode != null)
      {
        JObject jo = new JObject();
        jo.Add("MenuType", "Event");
        jo.Add("Name", new JValue(eventNode.Name));
        jo.Add("Id", new JValue(eventNode.Id));
        jo.Add(nameof(eventNode.Type), new JValue(eventNode.Type));
        // ChoiceList is copied into a new JArray of its strings.
        jo.Add(nameof(eventNode.ChoiceList), new JArray(eventNode.ChoiceList));

        return jo;
      }
      return null;
    }

    /// <summary>
    /// Applies a change message from the peer; text that is not valid JSON makes JObject.Parse
    /// throw. A message whose Guid is missing or belongs to another component is ignored. A
    /// SendEvent block injects an event. With no Key, top-level properties and start/stop commands
    /// are applied; with a Key and an ItemName, the change targets one device or one operator's
    /// settings and menu.
    /// </summary>
    private void _dataTransferDriver_PluginChangedEvent(object sender, StateSyncEventArgs e)
    {
      JObject jo = JObject.Parse(e.StateString);

      if (!jo.ContainsKey("Guid")) return;
      if ((Guid)(jo.GetValue("Guid")) != Guid) return;

      // SendEvent does not end processing: after it is handled, the same message still passes
      // through the property and item sections below.
      if (jo.ContainsKey("SendEvent"))
      {
        JObject sendEvent = (JObject)jo.GetValue("SendEvent");

        if (sendEvent == null) return;

        if (!sendEvent.ContainsKey("Id")) return;
        if (!sendEvent.ContainsKey("DeviceId")) return;
        if (!sendEvent.ContainsKey("Login")) return;
        if (!sendEvent.ContainsKey("OperatorGuid")) return;
        if (!sendEvent.ContainsKey("Type")) return;
        if (!sendEvent.ContainsKey("Name")) return;
        if (!sendEvent.ContainsKey("Value")) return;
        // Location fields are dotted key names inside the SendEvent object, such as
        // "Location.Latitude", not a nested Location object. All fourteen fields must be present
        // or the event is dropped.
        if (!sendEvent.ContainsKey("Location.DateTime")) return;
        if (!sendEvent.ContainsKey("Location.Longitude")) return;
        if (!sendEvent.ContainsKey("Location.Latitude")) return;
        if (!sendEvent.ContainsKey("Location.Altitude")) return;
        if (!sendEvent.ContainsKey("Location.Vertical")) return;
        if (!sendEvent.ContainsKey("Location.Bearing")) return;
        if (!sendEvent.ContainsKey("Location.Speed")) return;
        // These casts throw when a value cannot be converted, for example a non-numeric Id.
        uint id = (uint)sendEvent.GetValue("Id");

        string deviceId = (string)sendEvent.GetValue("DeviceId");
        string login = (string)sendEvent.GetValue("Login");
        Guid operatorGuid = (Guid)sendEvent.GetValue("OperatorGuid");
        string type = (string)sendEvent.GetValue("Type");
        string name = (string)sendEvent.GetValue("Name");
        string value = (string)sendEvent.GetValue("Value");

        DateTime locationDateTime = (DateTime)sendEvent.GetValue("Location.DateTime");
        float longitude = (float)sendEvent.GetValue("Location.Longitude");
        float latitude = (float)sendEvent.GetValue("Location.Latitude");
        float altitude = (float)sendEvent.GetValue("Location.Altitude");
        float vertical = (float)sendEvent.GetValue("Location.Vertical");
        float bearing = (float)sendEvent.GetValue("Location.Bearing");
        float speed = (float)sendEvent.GetValue("Location.Speed");

        SendEvent(id, deviceId, login, operatorGuid, locationDateTime, longitude, latitude, altitude, vertical, bearing, speed, type, name, value);
      }

      if (!jo.ContainsKey("Key"))
      {
        // Each component property is offered to CheckAndUpdateProperty by name, using the same
        // list that SendProperty and SendState use.
        CheckAndUpdateProperty(jo, nameof(Name));
        CheckAndUpdateProperty(jo, nameof(Comment));
        CheckAndUpdateProperty(jo, nameof(IsEnabled));
        CheckAndUpdateProperty(jo, nameof(IsMobileCamServerStarted));         //readonly
        CheckAndUpdateProperty(jo, nameof(IsVideoServerStarted));             //readonly
        CheckAndUpdateProperty(jo, nameof(VideoServerAddress));
        CheckAndUpdateProperty(jo, nameof(VideoServerPort));
        CheckAndUpdateProperty(jo, nameof(VideoServerPollWaitTimeoutMs));
        CheckAndUpdateProperty(jo, nameof(VideoServerPollFailLimit));
        CheckAndUpdateProperty(jo, nameof(MobileCamControlProtocolAddress));
        CheckAndUpdateProperty(jo, nameof(MobileCamMediaProtocolAddress));
        CheckAndUpdateProperty(jo, nameof(MobileCamUseControlAddressAsMediaAddress));
        CheckAndUpdateProperty(jo, nameof(ControlProtocolPort));
        CheckAndUpdateProperty(jo, nameof(MediaProtocolPort));
        CheckAndUpdateProperty(jo, nameof(ControlProtocolPollWaitTimeoutMs));
        CheckAndUpdateProperty(jo, nameof(MediaProtocolPollWaitTimeoutMs));
        CheckAndUpdateProperty(jo, nameof(ControlProtocolPollFailLimit));
        CheckAndUpdateProperty(jo, nameof(MediaProtocolPollFailLimit));
        CheckAndUpdateProperty(jo, nameof(EventSyncTimeoutMs));
        CheckAndUpdateProperty(jo, nameof(MobileCamUseEncryption));
        CheckAndUpdateProperty(jo, nameof(VideoServerUseEncryption));

        // Commands act on the presence of their key alone. A message carrying both
        // MobileCamServerStart and MobileCamServerStop starts the server and then stops it.
        if (jo.ContainsKey("MobileCamServerStart")) MobileCamServerStart();
        if (jo.ContainsKey("MobileCamServerStop")) MobileCamServerStop();
        if (jo.ContainsKey("VideoServerStart")) VideoServerStart();
        if (jo.ContainsKey("VideoServerStop")) VideoServerStop();
      }
      else
      {
        if (!jo.ContainsKey("ItemName"))
          return;

        // The key is read as text: device messages use the device id, and operator messages use
        // the Guid.
        string key = (string)jo.GetValue("Key");
        string itemName = (string)jo.GetValue("ItemName");

        // The only device setting the peer can change is SaveRawFrames, and only on a device that
        // has media-protocol data.
        if (itemName == "EndpointData")
        {
          var endpoint = ConnectedDevices.GetConnection(key);
          if (endpoint == null) return;

          if (!jo.ContainsKey(nameof(MobileCamMediaProtocolEndpointData.SaveRawFrames))) return;
          bool saveRawFrames = (bool)jo.GetValue(nameof(MobileCamMediaProtocolEndpointData.SaveRawFrames));
          if (endpoint.MediaProtocolEndpointData != null)
            endpoint.MediaProtocolEndpointData.SaveRawFrames = saveRawFrames;
        }

        if (itemName == nameof(MobileCamOperatorSettings))
        {
          // Operator changes need a Key that parses as the Guid of an existing entry. Each field
          // is applied only when its key is present, so partial updates work.
          if (!Guid.TryParse(key, out var guidKey))
            return;

          if (!OperatorSettingsCollection.ContainsKey(guidKey))
            return;

          MobileCamOperatorSettings operatorSettings = OperatorSettingsCollection[guidKey];

          if (jo.ContainsKey(nameof(operatorSettings.IsAdmin)))
          {
            operatorSettings.IsAdmin = (bool)jo.GetValue(nameof(operatorSettings.IsAdmin));
          }
          if (jo.ContainsKey(nameof(operatorSettings.Login)))
          {
            operatorSettings.Login = (string)jo.GetValue(nameof(operatorSettings.Login));
          }
          if (jo.ContainsKey(nameof(operatorSettings.Password)))
          {
            operatorSettings.Password = (string)jo.GetValue(nameof(operatorSettings.Password));
          }
          if (jo.ContainsKey(nameof(operatorSettings.BarcodeString)))
          {
            operatorSettings.BarcodeString = (string)jo.GetValue(nameof(operatorSettings.BarcodeString));
          }
          // Button states arrive as integers and are cast straight to ButtonState, so the peer
          // must use the same numbering that the send side produces.
          if (jo.ContainsKey(nameof(Buttons.Binding)))
          {
            int val = (int)jo.GetValue(nameof(Buttons.Binding));
            operatorSettings.Buttons.Binding = (ButtonState)val;
          }
          if (jo.ContainsKey(nameof(Buttons.Flash)))
          {
            int val = (int)jo.GetValue(nameof(Buttons.Flash));
            operatorSettings.Buttons.Flash = (ButtonState)val;
          }
          if (jo.ContainsKey(nameof(Buttons.Events)))
          {
            int val = (int)jo.GetValue(nameof(Buttons.Events));
            operatorSettings.Buttons.Events = (ButtonState)val;
          }
          if (jo.ContainsKey(nameof(Buttons.Scanner)))
          {
            int val = (int)jo.GetValue(nameof(Buttons.Scanner));
            operatorSettings.Buttons.Scanner = (ButtonState)val;
          }
          if (jo.ContainsKey(nameof(Buttons.Exit)))
          {
            int val = (int)jo.GetValue(nameof(Buttons.Exit));
            operatorSettings.Buttons.Exit = (ButtonState)val;
          }
          if (jo.ContainsKey(nameof(Buttons.Cameras)))
          {
            int val = (int)jo.GetValue(nameof(Buttons.Cameras));
            operatorSettings.Buttons.Cameras = (ButtonState)val;
          }
          if (jo.ContainsKey(nameof(Buttons.Disconnect)))
          {
            int val = (int)jo.GetValue(nameof(Buttons.Disconnect));
            operatorSettings.Buttons.Disconnect = (ButtonState)val;
          }

          // A Menu object reconciles the stored tree through UpdateMenu; a JSON null or a
          // non-object value clears the operator's menu.
          if (jo.ContainsKey(nameof(operatorSettings.Menu)))
          {
            JObject menuJo = (jo.GetValue(nameof(operatorSettings.Menu))) as JObject;
            UpdateMenu(menuJo, operatorSettings, operatorSettings);
          }

          // AddMenu with parentId adds a submenu under the node with that id in this operator's
          // menu. With operatorGuid it replaces the root menu of the operator named in the
          // payload, which is looked up independently of Key.
          if (jo.ContainsKey("AddMenu"))
          {
            JObject addMenuJo = (jo.GetValue("AddMenu")) as JObject;
            if (addMenuJo == null) return;
            if (!addMenuJo.ContainsKey("newId")) return;
            if (!addMenuJo.ContainsKey("newName")) return;

            int newId = (int)addMenuJo.GetValue("newId");
            string newName = (string)addMenuJo.GetValue("newName");

            if (addMenuJo.ContainsKey("parentId"))
            {
              int parentId = (int)addMenuJo.GetValue("parentId");
              // ReSharper disable once PossibleNullReferenceException
              if (OperatorSettingsCollection[guidKey].Menu == null) return;
              
              Menu parentMenu = OperatorSettingsCollection[guidKey].FindMenuById(OperatorSettingsCollection[guidKey].Menu, parentId);
              parentMenu.Nodes.Add(new Menu(parentMenu, OperatorSettingsCollection[guidKey]) { Id = newId, Name = newName });
            }

            if (addMenuJo.ContainsKey("operatorGuid"))
            {
              Guid operatorIdGuid = (Guid)addMenuJo.GetValue("operatorGuid");
              OperatorSettingsCollection[operatorIdGuid].Menu = new Menu(OperatorSettingsCollection[operatorIdGuid], OperatorSettingsCollection[operatorIdGuid]) { Id = newId, Name = newName };
            }
          }

          // AddEvent always needs parentId and appends a new Event there, with only Id and Name
          // set.
          if (jo.ContainsKey("AddEvent"))
          {
            JObject addEventJo = (jo.GetValue("AddEvent")) as JObject;
            if (addEventJo == null) return;
            if (!addEventJo.ContainsKey("newId")) return;
            if (!addEventJo.ContainsKey("newName")) return;
            if (!addEventJo.ContainsKey("parentId")) return;

            int newId = (int)addEventJo.GetValue("newId");
            string newName = (string)addEventJo.GetValue("newName");
            int parentId = (int)addEventJo.GetValue("parentId");
            // ReSharper disable once PossibleNullReferenceException
            if (OperatorSettingsCollection[guidKey].Menu == null) return;

            Menu parentMenu = OperatorSettingsCollection[guidKey].FindMenuById(OperatorSettingsCollection[guidKey].Menu, parentId);
            parentMenu.Nodes.Add(new Event(parentMenu, OperatorSettingsCollection[guidKey]) { Id = newId, Name = newName });
          }

          // RemoveMenu with parentId and id removes that node only if it is a direct child of the
          // given parent. With operatorGuid it clears that operator's whole menu.
          if (jo.ContainsKey("RemoveMenu"))
          {
            JObject removeMenuJo = (jo.GetValue("RemoveMenu")) as JObject;
            if (removeMenuJo == null) return;
            if (removeMenuJo.ContainsKey("parentId"))
            {
              if (!removeMenuJo.ContainsKey("id")) return;
              int parentId = (int)removeMenuJo.GetValue("parentId");
              int id = (int)removeMenuJo.GetValue("id");
              // ReSharper disable once PossibleNullReferenceException
              if (OperatorSettingsCollection[guidKey].Menu == null) return;

              Menu parentMenu = OperatorSettingsCollection[guidKey].FindMenuById(OperatorSettingsCollection[guidKey].Menu, parentId);
              Menu menuForRemove = OperatorSettingsCollection[guidKey].FindMenuById(OperatorSettingsCollection[guidKey].Menu, id);

              if (parentMenu.Nodes.Contains(menuForRemove))
              {
                parentMenu.Nodes.Remove(menuForRemove);
              }
            }

            if (removeMenuJo.ContainsKey("operatorGuid"))
            {
              Guid operatorIdGuid = (Guid)removeMenuJo.GetValue("operatorGuid");
              OperatorSettingsCollection[operatorIdGuid].Menu = null;
            }
          }
        }
      }
    }

    /// <summary>
    /// Reconciles one menu subtree with its JSON form. parent is either the operator settings, for
    /// the root, or a Menu, for a child. The node is reused when its Id matches and is otherwise
    /// created and attached. Its children are then updated recursively, and any existing child
    /// whose Id is absent from the JSON is removed. For example, existing children 1, 2, 3 with
    /// JSON nodes 1, 3, 4 update 1 and 3, create 4 and remove 2.
    /// </summary>
    internal void UpdateMenu(JObject menuJo, Object parent, MobileCamOperatorSettings operatorSettings)
    {
      Menu menu = null;

      MobileCamOperatorSettings operatorParent = parent as MobileCamOperatorSettings;
      if (operatorParent != null)
      {
        // At root level, a null menu object clears the operator's menu.
        if (menuJo == null)
        {
          operatorParent.Menu = null;
          return;
        }

        if (!menuJo.ContainsKey("MenuType")) return;
        if (!menuJo.ContainsKey("Name")) return;
        if (!menuJo.ContainsKey("Id")) return;

        int id = (int)menuJo.GetValue("Id");
        string name = (string)menuJo.GetValue("Name");
        // With an unchanged id the existing root, with its children, is kept and reconciled; a
        // different id replaces the whole tree with a fresh node.
        if (operatorParent.Menu != null && operatorParent.Menu.Id == id)
        {
          menu = operatorParent.Menu;
        }
        else
        {
          menu = new Menu(parent, operatorSettings) { Name = name, Id = id };
          operatorParent.Menu = menu;
        }
      }

      Menu menuParent = parent as Menu;
      if (menuParent != null)
      {
        if (!menuJo.ContainsKey("MenuType")) return;
        if (!menuJo.ContainsKey("Name")) return;
        if (!menuJo.ContainsKey("Id")) return;

        int id = (int)menuJo.GetValue("Id");
        string name = (string)menuJo.GetValue("Name");


        bool exist = false;
        foreach (Menu oldNode in menuParent.Nodes)
        {
          if (oldNode.Id == id)
          {
            exist = true;
            menu = oldNode;
            break;
          }
        }

        if (!exist)
        {
          menu = new Menu(parent, operatorSettings) { Name = name, Id = id };
          menuParent.Nodes.Add(menu);
        }
      }

      // menu is null only when parent was neither operator settings nor a Menu.
      if (menu == null) return;

      if (!menuJo.ContainsKey("Name")) return;
      string menuName = (string)menuJo.GetValue("Name");
      menu.Name = menuName;

      // update nodes
      List<int> newIDs = new List<int>();
      // If Nodes is absent or empty, newIDs stays empty and every existing child is removed below.
      if (menuJo.ContainsKey(nameof(Menu.Nodes)))
      {
        JArray nodesJo = (JArray)(menuJo.GetValue(nameof(Menu.Nodes)));
        if (nodesJo != null)
        {
          foreach (JObject node in nodesJo)
          {
            if (node != null)
            {
              // A malformed child returns from the whole method, so the stale-node removal and the
              // Menu notification below are skipped for this level.
              if (!node.ContainsKey("MenuType")) return;
              if (!node.ContainsKey("Name")) return;
              if (!node.ContainsKey("Id")) return;

              string nodeType = (string)node.GetValue("MenuType");
              int id = (int)node.GetValue("Id");
              // Ids of both menu and event children are collected, so the removal pass keeps
              // events as well.
              newIDs.Add(id);
              if (nodeType == "Menu")
              {
                UpdateMenu(node, menu, operatorSettings);
              }
              else if (nodeType == "Event")
              {
                UpdateEvent(node, menu, operatorSettings);
              }
            }
          }
        }
      }

      // remove old
      List<Menu> forDelete = new List<Menu>();
      // Stale nodes are gathered first because Nodes cannot change while it is being enumerated.
      foreach (Menu oldNode in menu.Nodes)
      {
        if (!newIDs.Contains(oldNode.Id))
        {
          forDelete.Add(oldNode);
        }
      }

      foreach (Menu menuNode in forDelete)
      {
        menu.Nodes.Remove(menuNode);
      }
      // Raises a component-level "Menu" change, which SendProperty forwards as a message carrying
      // only the Guid.
      OnPropertyChanged(nameof(operatorSettings.Menu));
    }

    /// <summary>
    /// Updates or creates an event child of parent by Id, then sets Name and Type from the JSON;
    /// Type is the integer EventType value. For Choice events, ChoiceList must be present in the
    /// JSON and is synced to it: missing choices are appended and extra ones removed. For example,
    /// [A, B] with JSON [B, C] becomes [B, C].
    /// </summary>
    private void UpdateEvent(JObject eventJo, Menu parent, MobileCamOperatorSettings operatorSettings)
    {
      Event eventNode = null;

      if (!eventJo.ContainsKey("Name")) return;
      if (!eventJo.ContainsKey("Id")) return;
      if (!eventJo.ContainsKey("Type")) return;
      int id = (int)eventJo.GetValue("Id");
      string name = (string)eventJo.GetValue("Name");
      int type = (int)eventJo.GetValue("Type");

      bool exist = false;
      foreach (Menu node in parent.Nodes)
      {
        Event foundEvent = node as Event;
        if (foundEvent != null && foundEvent.Id == id)
        {
          exist = true;
          eventNode = foundEvent;
          break;
        }
      }

      if (!exist)
      {
        // New events are created with only their Id; Name and Type are set just below, for new and
        // existing nodes alike.
        eventNode = new Event(parent, operatorSettings) { Id = id };
        parent.Nodes.Add(eventNode);
      }

      eventNode.Name = name;
      eventNode.Type = (EventType)type;

      if (type == (int)EventType.Choice)
      {
        var newChoice = eventJo.GetValue(nameof(Event.ChoiceList)).Values<string>();
        foreach (string choice in newChoice)
        {
          if (!eventNode.ChoiceList.Contains(choice))
          {
            eventNode.ChoiceList.Add(choice);
          }
        }

        var forDelete = new List<string>();
        // The read-only view is iterated and removals are applied afterwards, so the list is not
        // modified during enumeration.
        foreach (string choice in eventNode.ChoiceList.AsReadOnly())
        {
          if (!newChoice.Contains(choice))
          {
            forDelete.Add(choice);
          }
        }

        foreach (string choice in forDelete)
        {
          eventNode.ChoiceList.Remove(choice);
        }
      }
    }

    /// <summary>
    /// Collects distinct IPv4 addresses: first those resolved for the machine's host name, then
    /// those for "localhost"; IPv6 entries are skipped. DNS failures propagate to the caller, which
    /// in the telemetry loop means OnErrorEvent.
    /// </summary>
    private List<IPAddress> GetLocalIpList()
    {
      List<IPAddress> list = new List<IPAddress>();

      // get IPv4
      // ReSharper disable once LoopCanBeConvertedToQuery
      foreach (var ip in Dns.GetHostEntry(Dns.GetHostName()).AddressList)
      {
        if (ip.AddressFamily == AddressFamily.InterNetwork && !list.Contains(ip))
          list.Add(ip);
      }

      // get localhost IPv4
      // ReSharper disable once LoopCanBeConvertedToQuery
      foreach (var ip in Dns.GetHostAddresses("localhost"))
      {
        if (ip.AddressFamily == AddressFamily.InterNetwork && !list.Contains(ip))
          list.Add(ip);
      }

      return list;
    }



    /// <summary>
    /// Handles a device event. The sender is matched to accounts by remote IP address and login,
    /// and each account to operator settings by login and password. For an enabled component and
    /// operator, the event is dispatched as ActionMobileCamEvent targeted at that operator. If
    /// either is disabled, only a warning is logged.
    /// </summary>
    private void MobileCamIntegrationServer_EventEvent(object sender, EventEventArgs e)
    {
      foreach (var account in MobileCamIntegration.Instance.MobileCamIntegrationServer.Accounts)
      {
        if (Equals(account.Value.EndpointData?.ControlProtocolEndpointData?.RemoteIpEndPoint?.Address, e.RemoteEndPoint.Address) && account.Value.Login == e.Login)
          foreach (MobileCamOperatorSettings operatorSettings in OperatorSettingsCollection.AsReadOnly())
          {
            if (operatorSettings.AccountData.Login == account.Value.Login && operatorSettings.AccountData.Password == account.Value.Password)
            {
              if (IsEnabled)
              {
                if (!operatorSettings.AccountData.IsEnabled)
                {
                  AppendLogMessage(new LogRecord(DateTime.Now, new List<string> { $"Operator with Login \"{operatorSettings.AccountData.Login}\": Disabled. Enable Operator to process events" }, LogRecordLevel.Warning));
                }
                else
                {
                  // The operator Guid comes from the matched settings, not from the incoming
                  // event.
                  SendEvent(e.Id, e.DeviceId, e.Login, operatorSettings.Operator, e.Location.DateTime,
                      e.Location.Longitude, e.Location.Latitude, e.Location.Altitude, e.Location.Vertical,
                      e.Location.Bearing, e.Location.Speed, e.Type, e.Name, e.Value);

                  EventStartedWaiter waiter = new EventStartedWaiter();
                  AppendLogMessage(new LogRecord(DateTime.Now, new List<string> { $"{this}: Wait for event from {e.DeviceId} with ID {e.Id}" }, LogRecordLevel.Info));

                  // The wait runs on the thread that raised EventEvent, so that thread does not
                  // continue until WaitForEvent returns or EventSyncTimeoutMs elapses.
                  waiter.WaitForEvent(e.DeviceId, e.Id, MobileCamIntegration.Instance.EventSyncTimeoutMs);
                  AppendLogMessage(new LogRecord(DateTime.Now, new List<string> { $"{this}: Wait of {e.DeviceId} with ID {e.Id} finished" }, LogRecordLevel.Info));
                }
              }
              else
              {
                AppendLogMessage(new LogRecord(DateTime.Now, new List<string> { $"{this}: Disabled. Enable this component to process events" }, LogRecordLevel.Warning));
              }
            }
          }
      }
    }


    /// <summary>
    /// Public entry point, also used for the peer's SendEvent messages. It wraps every value in an
    /// ActionMobileCamEvent with this component as source and dispatches it through
    /// ActionDispatcher.
    /// </summary>
    public void SendEvent(uint id, string deviceId, string login, Guid operatorGuid, DateTime locationDateTime,
        float longitude, float latitude, float altitude, float vertical, float bearing, float speed, string type,
        string name, string value)
    {
      ActionDispatcher.Instance.DispatchAction(new ActionMobileCamEvent(this, deviceId, login, operatorGuid, id, locationDateTime,
          longitude, latitude, altitude, vertical, bearing, speed, type, name, value)); //target operator
    }

    /// <summary>
    /// Uses the same matching and gating as the event handler, but dispatches
    /// ActionMobileCamLocation and then waits on the location's id.
    /// </summary>
    private void MobileCamIntegrationServer_LocationEvent(object sender, LocationEventArgs e)
    {
      foreach (var account in MobileCamIntegration.Instance.MobileCamIntegrationServer.Accounts)
      {
        if (Equals(account.Value.EndpointData?.ControlProtocolEndpointData?.RemoteIpEndPoint?.Address, e.RemoteEndPoint.Address) && account.Value.Login == e.Login)
          foreach (MobileCamOperatorSettings operatorSettings in OperatorSettingsCollection.AsReadOnly())
          {
            if (operatorSettings.AccountData.Login == account.Value.Login && operatorSettings.AccountData.Password == account.Value.Password)
            {
              if (IsEnabled)
              {
                if (!operatorSettings.AccountData.IsEnabled)
                {
                  AppendLogMessage(new LogRecord(DateTime.Now, new List<string> { $"Operator with Login \"{operatorSettings.AccountData.Login}\": Disabled. Enable Operator to process events" }, LogRecordLevel.Warning));
                }
                else
                {
                  // The operator Guid again comes from the matched settings; the location fields
                  // are passed through unchanged.
                  SendLocation(e.Id, e.DeviceId, e.Login, operatorSettings.Operator, e.Location.DateTime, e.Location.Longitude,
                      e.Location.Latitude, e.Location.Altitude, e.Location.Vertical, e.Location.Bearing,
                      e.Location.Speed);

                  EventStartedWaiter waiter = new EventStartedWaiter();
                  AppendLogMessage(new LogRecord(DateTime.Now, new List<string> { $"{this}: Wait for event from {e.DeviceId} with ID {e.Id}" }, LogRecordLevel.Info));

                  waiter.WaitForEvent(e.DeviceId, e.Id, MobileCamIntegration.Instance.EventSyncTimeoutMs);
                  AppendLogMessage(new LogRecord(DateTime.Now, new List<string> { $"{this}: Wait of {e.DeviceId} with ID {e.Id} finished" }, LogRecordLevel.Info));
                }
              }
              else
              {
                AppendLogMessage(new LogRecord(DateTime.Now, new List<string> { $"{this}: Disabled. Enable this component to process events" }, LogRecordLevel.Warning));
              }
            }
          }
      }
    }

    /// <summary>
    /// Location counterpart of SendEvent, dispatched through ActionDispatcher with this component
    /// as source.
    /// </summary>
    public void SendLocation(uint id, string deviceId, string login, Guid operatorGuid, DateTime locationDateTime, float longitude,
        float latitude, float altitude, float vertical, float bearing, float speed)
    {
      ActionDispatcher.Instance.DispatchAction(new ActionMobileCamLocation(this, deviceId, login, operatorGuid, id, locationDateTime, longitude,
          latitude, altitude, vertical, bearing, speed)); //target operator
    }

    private void _server_DisconnectedEvent(object sender, DeviceConnectionEventArgs e)
    {
      // The device disconnect is passed to the video server, then re-raised as this component's
      // disconnect event.
      _videoServer.SendDeviceDisconnectedEvent(e.DeviceId);
      OnDisconnectedEvent();
    }

    private void _server_ConnectedEvent(object sender, DeviceConnectionEventArgs e)
    {
      // The device connect is passed to the video server first, then re-raised as this component's
      // connect event.
      _videoServer.SendDeviceConnectedEvent(e.DeviceId);
      OnConnectedEvent();
    }

    private void _server_ErrorEvent(object sender, System.IO.ErrorEventArgs e)
    {
      OnErrorEvent(e.GetException());
    }

    private void ExternalSystemMobileCam_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Pushes this component's enabled flag to the shared integration; Instance_PropertyChanged
      // carries changes the other way.
      if (e.PropertyName == nameof(IsEnabled)) MobileCamIntegration.Instance.IsEnabled = IsEnabled;
    }

    private void Instance_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == nameof(IsEnabled)) IsEnabled = MobileCamIntegration.Instance.IsEnabled;
      // EventSyncTimeoutMs lives on the shared instance, so its change is re-raised here to reach
      // bindings and SendChangedProperty.
      if (e.PropertyName == nameof(EventSyncTimeoutMs))
        OnPropertyChanged(nameof(EventSyncTimeoutMs));
    }

    #endregion Private Methods (9)

    /// <summary>
    /// Aligns operator settings with the host's operator collection. It first drops settings, and
    /// their accounts, whose operator no longer exists. It then adds a fresh settings entry and
    /// account for each operator in the collection, and subscribes to later changes.
    /// </summary>
    public override void SetCollections(CollectionsHolder collectionsHolder)
    {
      base.SetCollections(collectionsHolder);

      // remove settings and accounts of deleted operators
      List<MobileCamOperatorSettings> operatorSettingsList = new List<MobileCamOperatorSettings>();
      foreach (MobileCamOperatorSettings operatorSettings in OperatorSettingsCollection)
      {
        if (!CollectionsHolder.OperatorCollection.ContainsKey(operatorSettings.Operator))
        {
          operatorSettingsList.Add(operatorSettings);
        }
      }

      // Removal happens after the scan, because OperatorSettingsCollection cannot change while it
      // is being enumerated.
      foreach (MobileCamOperatorSettings operatorSetting in operatorSettingsList)
      {
        MobileCamIntegration.Instance.MobileCamIntegrationServer.Accounts.Remove(operatorSetting.Operator);
        OperatorSettingsCollection.Remove(operatorSetting.Operator);
      }

      foreach (IOperator operatorItem in CollectionsHolder.OperatorCollection.AsReadOnly())
      {
        var settings = new MobileCamOperatorSettings(operatorItem);
        OperatorSettingsCollection.Add(operatorItem.Guid, settings);
        MobileCamIntegration.Instance.MobileCamIntegrationServer.Accounts.Add(settings.AccountData);
      }

      // From here on, operator changes flow through OperatorCollection_CollectionChanged; Dispose
      // detaches this handler when CollectionsHolder is set.
      CollectionsHolder.OperatorCollection.CollectionChanged += OperatorCollection_CollectionChanged;

      OnPropertyChanged(nameof(OperatorSettingsCollection));
    }

    /// <summary>
    /// Keeps settings and integration accounts in step with operator additions, removals and
    /// resets; Replace and Move actions pass through the switch with no change. A notification for
    /// OperatorSettingsCollection is raised after every action.
    /// </summary>
    private void OperatorCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      switch (e.Action)
      {
        case NotifyCollectionChangedAction.Add:
          foreach (IOperator item in e.NewItems)
          {
            var settings = new MobileCamOperatorSettings(item);
            OperatorSettingsCollection.Add(item.Guid, settings);
            MobileCamIntegration.Instance.MobileCamIntegrationServer.Accounts.Add(settings.AccountData);
          }
          break;
        case NotifyCollectionChangedAction.Remove:
          foreach (IOperator item in e.OldItems)
          {
            if (OperatorSettingsCollection.ContainsKey(item.Guid))
            {
              OperatorSettingsCollection.Remove(item.Guid);
            }
            // Account removal runs even when no settings entry existed for that operator.
            MobileCamIntegration.Instance.MobileCamIntegrationServer.Accounts.Remove(item.Guid);
          }
          break;
        case NotifyCollectionChangedAction.Reset:
          // Accounts are removed using the current settings before Clear, because after Clear
          // their operator Guids are no longer available.
          foreach (MobileCamOperatorSettings operatorSettings in OperatorSettingsCollection.AsReadOnly())
          {
            MobileCamIntegration.Instance.MobileCamIntegrationServer.Accounts.Remove(operatorSettings.Operator);
          }
          OperatorSettingsCollection.Clear();
          break;
      }
      OnPropertyChanged(nameof(OperatorSettingsCollection));
    }

    #region Private Fields (5)

    /// <summary>
    /// Token handed to the telemetry thread by SetTransferDriver; Dispose cancels it.
    /// </summary>
    private readonly CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
    /// <summary>
    /// Manual-reset, so the single Set at thread exit releases Dispose's WaitOne whether it comes
    /// before or after that call.
    /// </summary>
    private readonly EventWaitHandle _threadFinishedWaitHandle = new EventWaitHandle(false, EventResetMode.ManualReset);
    private readonly Thread _sendTelemetryThread;
    /// <summary>
    /// Guards ConnectedClients for the telemetry loop, SendState, the disconnect diff and the
    /// add/remove helpers.
    /// </summary>
    private readonly object _connectedClientsLock = new object();

    #endregion Private Fields (5)

    #region Dispose

    /// <summary>
    /// Detaches from the shared integration server and instance first, because they outlive this
    /// object. It then stops the telemetry thread and waits for its exit signal, and only after
    /// that disposes the token source, wait handle, video server and settings collection.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        MobileCamIntegration.Instance.MobileCamIntegrationServer.PropertyChanged -= _server_PropertyChanged;
        MobileCamIntegration.Instance.MobileCamIntegrationServer.ErrorEvent -= _server_ErrorEvent;
        MobileCamIntegration.Instance.MobileCamIntegrationServer.ConnectedEvent -= _server_ConnectedEvent;
        MobileCamIntegration.Instance.MobileCamIntegrationServer.DisconnectedEvent -= _server_DisconnectedEvent;
        MobileCamIntegration.Instance.MobileCamIntegrationServer.EventEvent -= MobileCamIntegrationServer_EventEvent;
        MobileCamIntegration.Instance.MobileCamIntegrationServer.LocationEvent -= MobileCamIntegrationServer_LocationEvent;
        MobileCamIntegration.Instance.MobileCamIntegrationServer.MediaFrameEvent -= MobileCamIntegrationServer_MediaFrameEvent;
        MobileCamIntegration.Instance.PropertyChanged -= Instance_PropertyChanged;
        ConnectedDevices.CollectionChanged -= ConnectedDevices_CollectionChanged;
        ConnectedDevices.PropertyChanged -= ConnectedDevices_PropertyChanged;
        if (CollectionsHolder != null) CollectionsHolder.OperatorCollection.CollectionChanged -= OperatorCollection_CollectionChanged;
        if (_dataTransferDriver != null) _dataTransferDriver.PluginChangedEvent -= _dataTransferDriver_PluginChangedEvent;

        // Waits only when the thread is alive, so Dispose does not block if SetTransferDriver
        // never started the thread.
        if (_sendTelemetryThread != null && _sendTelemetryThread.IsAlive)
        {
          _cancellationTokenSource.Cancel();
          _threadFinishedWaitHandle.WaitOne();
        }
        _cancellationTokenSource.Dispose();
        _threadFinishedWaitHandle?.Dispose();

        _videoServer.Dispose();
        OperatorSettingsCollection.Dispose();
      }

      base.Dispose(disposing);
    }
    #endregion Dispose
  }
}
