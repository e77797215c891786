/*
 * Converts scan, mobile-camera event and location actions from the action dispatcher into text
 * commands. Each command goes to every server in GSrvCollection and is also raised through
 * ActionFiredEvent. The class also mirrors its configuration to a remote peer as JSON through the
 * data transfer driver, tagging every message with this instance's Guid. Inbound JSON from the
 * driver's PluginChangedEvent can add or remove servers, start or stop them, edit per-camera
 * settings, and set Name, Comment and IsEnabled. CameraSettingsCollection tracks the shared camera
 * collection: SetCollections prunes and fills it, then camera add, remove and reset events keep it
 * in step. The event-driven send paths do nothing until SetTransferDriver has run, but SendState
 * writes to the driver directly and so needs that call first.
 */
using Flekosoft.Common.Collection;
using Flekosoft.Common.Logging;
using Flekosoft.Common.Serialization;
using Integration.Velrodex.Common;
using Integration.Velrodex.Common.Gng;
using Integration.Velrodex.Common.Gsc;
using Integration.Velrodex.Common.Helpers;
using Logistream.Common;
using Logistream.Common.Actions;
using Logistream.Common.Interfaces;
using Logistream.Common.Plugins;
using Logistream.Interaction;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Flekosoft.Common;

namespace Logistream.Plugin.ExternalSystem.Alvezo.Server
{
    /// <summary>
    /// Acts as an IActionHandler, so the dispatcher delivers the subscribed action types to
    /// HandleAction. The rest of the class keeps the server list and the camera settings in sync
    /// with a remote peer.
    /// </summary>
    public class ExternalSystemAlvezo : ExternalSystemIntegration, IActionHandler
    {
        /// <summary>
        /// Stays null until SetTransferDriver is called. Every event-driven sender checks it and
        /// returns early, so changes made before then are never transmitted; a later SendState call
        /// has to replay them.
        /// </summary>
        private IServerSideDataTransferDriver _dataTransferDriver;
        /// <summary>
        /// Per-camera settings keyed by the camera's Guid. Outbound messages use that Guid's string
        /// form as "Key", and inbound "AlvezoCameraSettings" updates parse the key back to look the
        /// entry up.
        /// </summary>
        public DictionaryCollection<Guid, AlvezoCameraSettings> CameraSettingsCollection;

        public ExternalSystemAlvezo(Guid guid, IPlugin parentPlugin) : base(guid, false, $"External System Alvezo {guid}", parentPlugin)
        {
            // The handlers are attached here, before SetCollections fills the collection. That way
            // the adds made there are reported too, once a driver exists.
            CameraSettingsCollection = new DictionaryCollection<Guid, AlvezoCameraSettings>("Camera settings collection of " + InstanceName, true) { LogLevel = LogRecordLevel.Info };
            CameraSettingsCollection.CollectionChanged += CameraSettingsCollection_CollectionChanged;
            CameraSettingsCollection.PropertyChanged += CameraSettingsCollection_PropertyChanged;

            // Picks the data folder. If the base directory contains "test" in any letter case, the
            // temp folder is used instead, so test runs do not write beside the binaries.
            var path = AppDomain.CurrentDomain.BaseDirectory;
            if (path!.ToLower().Contains("test"))
            {
                path = Path.GetTempPath();
            }
            // Ensures a trailing separator before appending. For example, "/opt/app" becomes
            // "/opt/app/" and then "/opt/app/Data/AlvezoIntegration/"; a path already ending in
            // the separator is left as it is.
            if (path![path.Length - 1] != Path.DirectorySeparatorChar)
            {
                path += Path.DirectorySeparatorChar;
            }

            path += "Data" + Path.DirectorySeparatorChar + "AlvezoIntegration" + Path.DirectorySeparatorChar;

            // The handlers are attached before LoadCollection, so any change notifications raised
            // while loading reach them. Those handlers wire per-server events and forward property
            // changes.
            GSrvCollection = new GServerCollection(IntPtr.Zero, 32, path);
            GSrvCollection.CollectionChanged += GSrvCollection_CollectionChanged;
            GSrvCollection.ItemPropertyChanged += GSrvCollection_ItemPropertyChanged;
            GSrvCollection.LoadCollection();
            // The XML serializer is given the same folder, so it and the server collection share
            // one data location.
            Serializers.Add(new ExternalSystemAlvezoSerializerXml(this, path));
            // Only these four action types reach HandleAction. A new action kind needs an entry
            // here as well as a branch there.
            ActionDispatcher.Instance.Subscribe(this, new List<ActionType>() { ActionType.ActionScannedData, ActionType.ActionMobileCamEvent, ActionType.ActionMobileCamScannerData, ActionType.ActionMobileCamLocation }.AsReadOnly());
        }

        /// <summary>
        /// Forwards one changed server property to the peer. Senders that are not GServer instances
        /// are ignored. A property name outside SendGServerProperty's list still sends a message,
        /// but it carries only Guid, ItemName and Key.
        /// </summary>
        private void GSrvCollection_ItemPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var gServer = sender as GServer;
            if (gServer is null)
            {
                return;
            }
            SendGServerProperty(gServer, e.PropertyName!);
        }
        /// <summary>
        /// Connects the driver in both directions: inbound through PluginChangedEvent and outbound
        /// through this object's own PropertyChanged. Calling it more than once attaches the
        /// handlers again, so each message would be handled or sent repeatedly.
        /// </summary>
        internal void SetTransferDriver(IServerSideDataTransferDriver dataTransferDriver)
        {
            _dataTransferDriver = dataTransferDriver;
            _dataTransferDriver.PluginChangedEvent += _dataTransferDriver_PluginChangedEvent;
            PropertyChanged += ExternalSystemAlvezo_PropertyChanged;
        }

        /// <summary>
        /// Forwards each change to this integration's own properties. SendProperty decides which
        /// names carry a value.
        /// </summary>
        private void ExternalSystemAlvezo_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            SendProperty(e.PropertyName!);
        }

        /// <summary>
        /// Builds {"Guid": ..., name: value} for Name, Comment or IsEnabled and sends it. For
        /// example, disabling gives {"Guid": "...", "IsEnabled": false}. Any other property name
        /// sends a message holding only the Guid.
        /// </summary>
        private void SendProperty(string propertyName)
        {
            if (_dataTransferDriver is null)
            {
                return;
            }

            var jObject = new JObject
            {
                new JProperty("Guid", new JValue(Guid)),
            };

            JToken? value = null;

            switch (propertyName)
            {
                case "Name":
                case "Comment":
                case "IsEnabled":
                    // Reads the property by reflection on the runtime type. If no such property is
                    // found, the null result becomes a JSON null value rather than a C# null, so
                    // the key is still added.
                    value = new JValue(GetType().GetProperty(propertyName)?.GetValue(this));
                    break;
            }

            // value stays null only for property names outside the switch. In that case the
            // message goes out without a value field.
            if (value != null)
            {
                jObject.Add(propertyName, value);
            }
            var data = jObject.ToString(Formatting.Indented);
            _dataTransferDriver.SendPluginChanges(data);
        }

        /// <summary>
        /// Handles inbound JSON from the peer and ignores messages whose Guid is missing or belongs
        /// to another instance. It then runs up to three sections in order: AddServer,
        /// RemoveServer, and then either the Key/ItemName item update or, when Key is absent, the
        /// three top-level properties. A failed check in any section returns from the whole handler
        /// and skips the sections after it.
        /// </summary>
        private void _dataTransferDriver_PluginChangedEvent(object? sender, StateSyncEventArgs e)
        {

            // JObject.Parse throws on malformed JSON. Nothing here catches that, so the exception
            // reaches whoever raised the driver event.
            var jObject = JObject.Parse(e.StateString);
            if (!jObject.ContainsKey("Guid"))
            {
                return;
            }
            if ((Guid)jObject.GetValue("Guid")! != Guid)
            {
                return;
            }
            // Expects {"AddServer": {"type": n, "address": ..., "username": ..., "password":
            // ...}}. If any of the four fields is missing, nothing is added and the rest of the
            // message is dropped.
            if (jObject.ContainsKey("AddServer"))
            {
                var addServerObject = (JObject?)jObject.GetValue("AddServer");
                if (addServerObject is null)
                {
                    return;
                }
                if (!addServerObject.ContainsKey("type"))
                {
                    return;
                }
                if (!addServerObject.ContainsKey("address"))
                {
                    return;
                }
                if (!addServerObject.ContainsKey("username"))
                {
                    return;
                }
                if (!addServerObject.ContainsKey("password"))
                {
                    return;
                }

                // type must equal one of the GType values as an integer; any other number adds
                // nothing. SendGServerProperty sends GType in this same integer form, so a peer
                // can send back the value it received.
                var type = (int)addServerObject.GetValue("type")!;
                var address = (string)addServerObject.GetValue("address")!;
                var username = (string)addServerObject.GetValue("username")!;
                var password = (string)addServerObject.GetValue("password")!;
                switch (type)
                {
                    case (int)GType.Gng:
                        {
                            // The new server gets the current process's main window handle. Adding
                            // it raises GSrvCollection_CollectionChanged, which wires the server's
                            // events and echoes the addition and its properties back to the peer.
                            GSrvCollection.Add(new GngGCoreServer(Process.GetCurrentProcess().MainWindowHandle, address, username, password));
                            break;
                        }
                    case (int)GType.Gsc:
                        {
                            GSrvCollection.Add(new GscGeViScopeServer(Process.GetCurrentProcess().MainWindowHandle, address, username, password));
                            break;
                        }
                }
            }
            // Removes by address. The server is stopped and disposed before it leaves the
            // collection, so the removal notification sent afterwards refers to a server that is
            // already shut down. An unknown address is ignored.
            if (jObject.ContainsKey("RemoveServer"))
            {
                var removeServerObject = (JObject?)jObject.GetValue("RemoveServer");
                if (removeServerObject is null)
                {
                    return;
                }
                if (!removeServerObject.ContainsKey("address"))
                {
                    return;
                }
                var address = (string)removeServerObject.GetValue("address")!;
                var gServer = GSrvCollection.Find(address);
                if (gServer != null)
                {
                    gServer.Started = false;
                    gServer.Dispose();
                    GSrvCollection.Remove(gServer);
                }
            }
            // Item-level update, addressed by ItemName plus Key. A message that has Key but no
            // ItemName returns here, so it never reaches the else branch.
            if (jObject.ContainsKey("Key"))
            {
                if (!jObject.ContainsKey("ItemName"))
                {
                    return;
                }
                var key = (string)jObject.GetValue("Key")!;
                var itemName = (string)jObject.GetValue("ItemName")!;
                // For servers, Key is the address, and Started is the only field applied; setting
                // it starts or stops the server.
                if (itemName == "GServer")
                {
                    var gServer = GSrvCollection.Find(key);
                    if (gServer is null)
                    {
                        return;
                    }
                    if (!jObject.ContainsKey("Started"))
                    {
                        return;
                    }
                    var started = (bool)jObject.GetValue("Started")!;
                    gServer.Started = started;
                }
                // For camera settings, Key must parse as a Guid. Only the fields present in the
                // message are copied, so a partial update such as {"IsPtz": true} leaves
                // CameraGlobalNum and PtzCameraPreposition untouched.
                if (itemName == "AlvezoCameraSettings")
                {
                    if (!Guid.TryParse(key, out var guid))
                    {
                        return;
                    }

                    var cameraSettings = CameraSettingsCollection[guid];
                    if (cameraSettings is null)
                    {
                        return;
                    }
                    if (jObject.ContainsKey("IsPtz"))
                    {
                        cameraSettings.IsPtz = (bool)jObject.GetValue("IsPtz")!;
                    }
                    if (jObject.ContainsKey("CameraGlobalNum"))
                    {
                        cameraSettings.CameraGlobalNum = (int)jObject.GetValue("CameraGlobalNum")!;
                    }
                    if (jObject.ContainsKey("PtzCameraPreposition"))
                    {
                        cameraSettings.PtzCameraPreposition = (int)jObject.GetValue("PtzCameraPreposition")!;
                    }
                }
            }
            else
            {
                // Reached only when there is no Key, and that includes messages that also carried
                // AddServer or RemoveServer. Each property name is passed to the base helper
                // CheckAndUpdateProperty.
                CheckAndUpdateProperty(jObject, "Name");
                CheckAndUpdateProperty(jObject, "Comment");
                CheckAndUpdateProperty(jObject, "IsEnabled");

            }
        }

        /// <summary>
        /// Rewires every current server, not just the new ones, and does this before the driver
        /// check. The handlers are removed before being added back, which is harmless even if they
        /// were never attached, so each server ends up with exactly one subscription per event
        /// however often this runs.
        /// </summary>
        private void GSrvCollection_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (var item in GSrvCollection.AsArray())
            {
                item.ConnectedEvent -= Server_ConnectedEvent;
                item.DisconnectedEvent -= Server_DisconnectedEvent;
                item.ReconnectingEvent -= Server_ReconnectingEvent;
                item.EventStartedEvent -= Server_EventStartedEvent;
                item.EventStartedEvent += Server_EventStartedEvent;
                item.ConnectedEvent += Server_ConnectedEvent;
                item.DisconnectedEvent += Server_DisconnectedEvent;
                item.ReconnectingEvent += Server_ReconnectingEvent;
            }
            if (_dataTransferDriver is null)
            {
                return;
            }

            // The collection message carries the NotifyCollectionChangedAction and the name
            // "GServerCollection", so the peer knows which list the ChangedItems apply to.
            var jObject = new JObject
            {
                new JProperty("Guid", new JValue(Guid)),
                new JProperty("Action", new JValue(e.Action)),
                new JProperty("CollectionName", new JValue("GServerCollection"))
            };

            var jArrayChangedItems = new JArray();

            // Removals list only the Key, which is the server address. Additions list Key and
            // Address, both set to the address. Reset, Replace and Move produce an empty
            // ChangedItems array.
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (var item in e.OldItems!)
                {
                    jArrayChangedItems.Add(new JObject()
                    {
                        new JProperty("Key", new JValue(((GServer)item).Address))
                    });
                }
            }
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var item in e.NewItems!)
                {
                    jArrayChangedItems.Add(new JObject()
                    {
                        new JProperty("Key", new JValue(((GServer)item).Address)),
                        new JProperty("Address", new JValue(((GServer)item).Address)),
                    });
                }
            }
            jObject.Add("ChangedItems", jArrayChangedItems);
            var data = jObject.ToString(Formatting.Indented);
            _dataTransferDriver.SendPluginChanges(data);
            // The property messages are sent after the collection message, so the peer already has
            // an item for the Key when the values arrive.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var item in e.NewItems!)
                {
                    SendGServerProperty((GServer)item!, nameof(GServer.Address));
                    SendGServerProperty((GServer)item!, nameof(GServer.Password));
                    SendGServerProperty((GServer)item!, nameof(GServer.UserName));
                    SendGServerProperty((GServer)item!, nameof(GServer.Connected));
                    SendGServerProperty((GServer)item!, nameof(GServer.Started));
                    SendGServerProperty((GServer)item!, nameof(GServer.GType));
                }
            }
        }
        /// <summary>
        /// Sends one server property as {"Guid", "ItemName": "GServer", "Key": address, name:
        /// value}. Address, Password, UserName, Connected and Started are read by reflection. GType
        /// is cast to int, matching the "type" number that AddServer expects.
        /// </summary>
        private void SendGServerProperty(GServer server, string propertyName)
        {
            if (_dataTransferDriver is null)
            {
                return;
            }

            var jObject = new JObject
            {
                new JProperty("Guid", new JValue(Guid)),
                new JProperty("ItemName", new JValue("GServer")),
                new JProperty("Key", new JValue(server.Address))
            };

            JToken? value = null;

            switch (propertyName)
            {
                case nameof(GServer.Address):
                case nameof(GServer.Password):
                case nameof(GServer.UserName):
                case nameof(GServer.Connected):
                case nameof(GServer.Started):
                    value = new JValue(typeof(GServer).GetProperty(propertyName)?.GetValue(server));
                    break;
                case nameof(GServer.GType):
                    value = new JValue((int)server.GType);
                    break;
            }

            if (value != null)
            {
                jObject.Add(propertyName, value);
            }
            var data = jObject.ToString(Formatting.Indented);
            _dataTransferDriver.SendPluginChanges(data);
        }

        /// <summary>
        /// Mirrors GSrvCollection_CollectionChanged for camera settings. Here the Key is the camera
        /// Guid as a string, and items that are not AlvezoCameraSettings are left out of
        /// ChangedItems.
        /// </summary>
        private void CameraSettingsCollection_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            if (_dataTransferDriver is null)
            {
                return;
            }

            var jObject = new JObject
            {
                new JProperty("Guid", new JValue(Guid)),
                new JProperty("Action", new JValue(e.Action)),
                new JProperty("CollectionName", new JValue("CameraSettingsCollection"))
            };

            var jArrayChangedItems = new JArray();

            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (var item in e.OldItems!)
                {
                    var cameraSettings = item as AlvezoCameraSettings;
                    if (cameraSettings is null)
                    {
                        continue;
                    }
                    jArrayChangedItems.Add(new JObject()
                    {
                        new JProperty("Key", new JValue(cameraSettings.Camera.ToString()))
                    });
                }
            }
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var item in e.NewItems!)
                {
                    var cameraSettings = item as AlvezoCameraSettings;
                    if (cameraSettings is null)
                    {
                        continue;
                    }
                    jArrayChangedItems.Add(new JObject()
                    {
                        new JProperty("Key", new JValue(cameraSettings.Camera.ToString())),
                        new JProperty("Camera", new JValue(cameraSettings.Camera.ToString())),
                    });
                }
            }
            jObject.Add("ChangedItems", jArrayChangedItems);
            var data = jObject.ToString(Formatting.Indented);
            _dataTransferDriver.SendPluginChanges(data);
            // After the Add message, the four setting values follow for each new entry, so the
            // peer can fill in the item it just created.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var item in e.NewItems!)
                {
                    SendAlvezoCameraSettingsProperty((AlvezoCameraSettings)item!, nameof(AlvezoCameraSettings.IsPtz));
                    SendAlvezoCameraSettingsProperty((AlvezoCameraSettings)item!, nameof(AlvezoCameraSettings.Camera));
                    SendAlvezoCameraSettingsProperty((AlvezoCameraSettings)item!, nameof(AlvezoCameraSettings.CameraGlobalNum));
                    SendAlvezoCameraSettingsProperty((AlvezoCameraSettings)item!, nameof(AlvezoCameraSettings.PtzCameraPreposition));
                }
            }
        }
        /// <summary>
        /// Sends one camera setting under ItemName "AlvezoCameraSettings". Camera goes out as its
        /// Guid string so it matches the Key. IsPtz, CameraGlobalNum and PtzCameraPreposition are
        /// read by reflection.
        /// </summary>
        private void SendAlvezoCameraSettingsProperty(AlvezoCameraSettings cameraSettings, string propertyName)
        {
            if (_dataTransferDriver is null)
            {
                return;
            }

            var jObject = new JObject
            {
                new JProperty("Guid", new JValue(Guid)),
                new JProperty("ItemName", new JValue("AlvezoCameraSettings")),
                new JProperty("Key", new JValue(cameraSettings.Camera.ToString()))
            };

            JToken? value = null;

            switch (propertyName)
            {
                case nameof(AlvezoCameraSettings.IsPtz):
                case nameof(AlvezoCameraSettings.CameraGlobalNum):
                case nameof(AlvezoCameraSettings.PtzCameraPreposition):
                    value = new JValue(typeof(AlvezoCameraSettings).GetProperty(propertyName)?.GetValue(cameraSettings));
                    break;
                case nameof(AlvezoCameraSettings.Camera):
                    value = new JValue(cameraSettings.Camera.ToString());
                    break;
            }

            if (value != null)
            {
                jObject.Add(propertyName, value);
            }
            var data = jObject.ToString(Formatting.Indented);
            _dataTransferDriver.SendPluginChanges(data);
        }
        /// <summary>
        /// Parses the collection's item-change name by splitting on '[', ']' and '.'. A name shaped
        /// like "X[guid].IsPtz" splits into "X", guid, "" and "IsPtz", four parts, and part 3 is
        /// sent. A five-part name such as "X[guid].A.B" passes the checks but sends nothing, and
        /// any other shape is ignored.
        /// </summary>
        private void CameraSettingsCollection_PropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var propertyString = e.PropertyName!.Split('[', ']', '.');
            if (propertyString.Length != 4)
            {
                if (propertyString.Length != 5)
                {
                    return;
                }
            }
            if (!Guid.TryParse(propertyString[1], out var cameraKeyGuid))
            {
                return;
            }
            var cameraSettings = CameraSettingsCollection[cameraKeyGuid];
            if (cameraSettings is null)
            {
                return;
            }
            if (propertyString.Length == 4)
            {
                SendAlvezoCameraSettingsProperty(cameraSettings, propertyString[3]);
            }
        }
        /// <summary>
        /// Tells the peer that the server at this address is reconnecting. The event name is used
        /// as both the JSON key and its value.
        /// </summary>
        private void Server_ReconnectingEvent(object? sender, EventArgs e)
        {
            if (_dataTransferDriver is null)
            {
                return;
            }
            var gServer = sender as GServer;
            if (gServer is null)
            {
                return;
            }
            var jObject = new JObject
            {
                new JProperty("Guid", new JValue(Guid)),
                new JProperty("ItemName", new JValue("GServer")),
                new JProperty("Key", new JValue(gServer.Address)),
                new JProperty("ReconnectingEvent", new JValue("ReconnectingEvent"))
            };
            var data = jObject.ToString(Formatting.Indented);
            _dataTransferDriver.SendPluginChanges(data);
        }
        /// <summary>
        /// Sends the disconnect marker, then the current Connected value, so the peer's stored
        /// state follows the event.
        /// </summary>
        private void Server_DisconnectedEvent(object? sender, EventArgs e)
        {
            if (_dataTransferDriver is null)
            {
                return;
            }
            var gServer = sender as GServer;
            if (gServer is null)
            {
                return;
            }
            var jObject = new JObject
            {
                new JProperty("Guid", new JValue(Guid)),
                new JProperty("ItemName", new JValue("GServer")),
                new JProperty("Key", new JValue(gServer.Address)),
                new JProperty("DisconnectedEvent", new JValue("DisconnectedEvent"))
            };
            var data = jObject.ToString(Formatting.Indented);
            _dataTransferDriver.SendPluginChanges(data);
            SendGServerProperty(gServer, nameof(GServer.Connected));
        }
        /// <summary>
        /// Same pattern as the disconnect handler: a marker first, then Connected, so the peer sees
        /// the event before the new value.
        /// </summary>
        private void Server_ConnectedEvent(object? sender, EventArgs e)
        {
            if (_dataTransferDriver is null)
            {
                return;
            }
            var gServer = sender as GServer;
            if (gServer is null)
            {
                return;
            }
            var jObject = new JObject
            {
                new JProperty("Guid", new JValue(Guid)),
                new JProperty("ItemName", new JValue("GServer")),
                new JProperty("Key", new JValue(gServer.Address)),
                new JProperty("ConnectedEvent", new JValue("ConnectedEvent"))
            };
            var data = jObject.ToString(Formatting.Indented);
            _dataTransferDriver.SendPluginChanges(data);
            SendGServerProperty(gServer, nameof(GServer.Connected));
        }

        /// <summary>
        /// Turns a server event into an ActionEventStart, using only the first data entry. "Name
        /// 42" gives the name "Name" and the value 42. "A B C", "Name -1" or a double space fail
        /// the two-token or uint check and are dropped. Text with no space is used whole as the
        /// name, with Eventint64_b cast to uint as the value.
        /// </summary>
        private void Server_EventStartedEvent(object? sender, EventStartedEventArgs e)
        {
            if (e.Data.Count == 0)
            {
                return;
            }
            if (e.Data[0].AsEventData().Eventstring_d.Contains(" "))
            {
                string[] data = e.Data[0].AsEventData().Eventstring_d.Split(' ');
                if (data.Length != 2)
                {
                    return;
                }
                string eventName = data[0];
                if (!uint.TryParse(data[1], out uint value))
                {
                    return;
                }
                ActionDispatcher.Instance.DispatchAction(new ActionEventStart(this, eventName, value));
            }
            else
            {
                // In the default unchecked context the cast keeps only the low 32 bits. For
                // example, -1 becomes 4294967295.
                ActionDispatcher.Instance.DispatchAction(new ActionEventStart(this, e.Data[0].AsEventData().Eventstring_d, (uint)e.Data[0].AsEventData().Eventint64_b));
            }
        }
        /// <summary>
        /// Raised once for every command text sent to the servers, after SendActionToAll has been
        /// called for it.
        /// </summary>
        public event EventHandler<ActionEventArgs>? ActionFiredEvent;
        /// <summary>
        /// ActionScannedData is tested on its own, and the other three types are tested in an
        /// if/else chain. An object that matched ActionScannedData and one of the mobile-camera
        /// types would therefore run both parsers.
        /// </summary>
        public void HandleAction(IAction action)
        {
            if (action is ActionScannedData actionScannedData)
            {
                ParseScannedData(actionScannedData);
            }
            if (action is ActionMobileCamScannerData actionMobileCamScannedData)
            {
                ParseMobileCamScannedData(actionMobileCamScannedData);
            }
            else if (action is ActionMobileCamEvent actionMobileCamEvent)
            {
                ParseActionMobileCamEvent(actionMobileCamEvent);
            }
            else if (action is ActionMobileCamLocation actionMobileCamLocationEvent)
            {
                ParseActionMobileCamLocationEvent(actionMobileCamLocationEvent);
            }
        }

        /// <summary>
        /// Builds an LPSPositionData command, or nothing while the integration is disabled. If the
        /// operator is known, their name goes in Data. TagID is added only when the operator's
        /// current camera exists and has settings. A CameraGlobalNum of 0 logs an error and sends
        /// nothing.
        /// </summary>
        private void ParseActionMobileCamLocationEvent(ActionMobileCamLocation actionMobileCamLocationEvent)
        {
            if (!IsEnabled)
            {
                return;
            }
            var outputString = string.Empty;
            // The timestamp comes from the action itself, as yyyy/MM/dd HH:mm:ss,fff followed by "
            // GMT" and the "K" offset. The suffix reads "GMT+02:00" for local times, "GMTZ" for
            // UTC and plain "GMT" for an unspecified kind.
            var timeStamp = actionMobileCamLocationEvent.DateTime.ToString("yyyy/MM/dd HH:mm:ss,fff", CultureInfo.InvariantCulture) + " GMT" + actionMobileCamLocationEvent.DateTime.ToString("%K");
            if (CollectionsHolder.OperatorCollection.ContainsKey(actionMobileCamLocationEvent.Operator))
            {
                var @operator = CollectionsHolder.OperatorCollection[actionMobileCamLocationEvent.Operator];
                var cameraGuid = @operator.Camera.CurrentEntity;
                if (CollectionsHolder.CameraCollection.ContainsKey(cameraGuid) && CameraSettingsCollection.ContainsKey(cameraGuid))
                {
                    var cameraSettings = CameraSettingsCollection[cameraGuid];
                    if (cameraSettings.CameraGlobalNum == 0)
                    {
                        AppendLogMessage(new LogRecord(DateTime.Now, new List<string>() { $"{this}: Camera global number can't be 0" }, LogRecordLevel.Error));
                        return;
                    }
                    // Invariant culture keeps the decimal point as '.', for example 55.75 rather
                    // than 55,75, so the command syntax is the same on every machine locale.
                    outputString = $"LPSPositionData (TagID: {cameraSettings.CameraGlobalNum}, ScannerID: \"{actionMobileCamLocationEvent.DeviceId}\", Latitude: {actionMobileCamLocationEvent.Latitude.ToString(CultureInfo.InvariantCulture)}, Longitude: {actionMobileCamLocationEvent.Longitude.ToString(CultureInfo.InvariantCulture)}, Z: {actionMobileCamLocationEvent.Altitude.ToString(CultureInfo.InvariantCulture)}, TimeStamp: \"{timeStamp}\", Data: \"{@operator.Name}\")";
                }
                else
                {
                    outputString = $"LPSPositionData (ScannerID: \"{actionMobileCamLocationEvent.DeviceId}\", Latitude: {actionMobileCamLocationEvent.Latitude.ToString(CultureInfo.InvariantCulture)}, Longitude: {actionMobileCamLocationEvent.Longitude.ToString(CultureInfo.InvariantCulture)}, Z: {actionMobileCamLocationEvent.Altitude.ToString(CultureInfo.InvariantCulture)}, TimeStamp: \"{timeStamp}\", Data: \"{@operator.Name}\")";
                }
            }
            else
            {
                outputString = $"LPSPositionData (ScannerID: \"{actionMobileCamLocationEvent.DeviceId}\", Latitude: {actionMobileCamLocationEvent.Latitude.ToString(CultureInfo.InvariantCulture)}, Longitude: {actionMobileCamLocationEvent.Longitude.ToString(CultureInfo.InvariantCulture)}, Z: {actionMobileCamLocationEvent.Altitude.ToString(CultureInfo.InvariantCulture)}, TimeStamp: \"{timeStamp}\")";
            }
            // Every path that reaches this point has assigned a command. The command is logged,
            // sent to all servers, and then raised to local listeners, in that order.
            if (!string.IsNullOrEmpty(outputString))
            {
                AppendLogMessage(new LogRecord(DateTime.Now, new List<string>() { $"{this}: Send action: {outputString}" }, LogRecordLevel.Error));
                GSrvCollection.SendActionToAll(outputString);
                OnActionFired(outputString);
            }
        }

        /// <summary>
        /// Builds a LogBarcodeID command plus an optional LogBarcodeDataLPS command (UserParam 2).
        /// The Channel and Item fields depend on whether the operator and their camera settings are
        /// known. A zero CameraGlobalNum aborts both commands.
        /// </summary>
        private void ParseActionMobileCamEvent(ActionMobileCamEvent actionMobileCamEvent)
        {
            if (!IsEnabled)
            {
                return;
            }
            var outputString = string.Empty;
            var outputLPSString = string.Empty;
            var timeStamp = actionMobileCamEvent.DateTime.ToString("yyyy/MM/dd HH:mm:ss,fff", CultureInfo.InvariantCulture) + " GMT" + actionMobileCamEvent.DateTime.ToString("%K");
            // Each fragment carries its own separators. With Value "A", Name "B", Type "C", Id 7
            // and DeviceId "D", the unknown-operator form is LogBarcodeID (ID: "A", ID2: "B",
            // Type: "C", TimeStamp: "ts",AreaID: 7, Scanner: "D").
            var id = $"ID: \"{actionMobileCamEvent.Value}\",";
            var id2 = $" ID2: \"{actionMobileCamEvent.Name}\",";
            var type = $" Type: \"{actionMobileCamEvent.Type}\",";
            var time = $" TimeStamp: \"{timeStamp}\",";
            var areaid = $"AreaID: {actionMobileCamEvent.Id},";
            var scanner = $" Scanner: \"{actionMobileCamEvent.DeviceId}\"";
            if (CollectionsHolder.OperatorCollection.ContainsKey(actionMobileCamEvent.Operator))
            {
                var @operator = CollectionsHolder.OperatorCollection[actionMobileCamEvent.Operator];
                var name = $", Item: \"{@operator.Name}\"";
                var cameraGuid = @operator.Camera.CurrentEntity;
                if (CollectionsHolder.CameraCollection.ContainsKey(cameraGuid) && CameraSettingsCollection.ContainsKey(cameraGuid))
                {
                    var cameraSettings = CameraSettingsCollection[cameraGuid];
                    if (cameraSettings.CameraGlobalNum == 0)
                    {
                        AppendLogMessage(new LogRecord(DateTime.Now, new List<string>() { $"{this}: Camera global number can't be 0" }, LogRecordLevel.Error));
                        return;
                    }
                    // The doubled braces come out as literal braces. A CameraGlobalNum of 5 gives
                    // Channel: {0, 5, "virtual"},.
                    var channel = $" Channel: {{0, {cameraSettings.CameraGlobalNum}, \"virtual\"}},";
                    outputString = $"LogBarcodeID ({id}{id2}{type}{channel}{time}{areaid}{scanner}{name})";
                    // The LPS command is skipped only when Longitude equals float.Epsilon exactly.
                    // A longitude of 0 still produces it.
                    if (actionMobileCamEvent.Longitude != float.Epsilon)
                    {
                        outputLPSString = $"LogBarcodeDataLPS(Scanner: \"{actionMobileCamEvent.DeviceId}\", AreaID: {actionMobileCamEvent.Id}, AreaName: \"{@operator.Name}\", Channel: {{0, {cameraSettings.CameraGlobalNum}, \"virtual\"}}, TimeStamp: \"{timeStamp}\", Item: \"{actionMobileCamEvent.Value}\", Shipment: \"{actionMobileCamEvent.Name}\", Order: \"{actionMobileCamEvent.Type}\", Latitude: {actionMobileCamEvent.Latitude.ToString(CultureInfo.InvariantCulture)}, Longitude: {actionMobileCamEvent.Longitude.ToString(CultureInfo.InvariantCulture)}, Z: {actionMobileCamEvent.Altitude.ToString(CultureInfo.InvariantCulture)}, UserParam: 2)";
                    }
                }
                else
                {
                    outputString = $"LogBarcodeID ({id}{id2}{type}{time}{areaid}{scanner}{name})";
                    if (actionMobileCamEvent.Longitude != float.Epsilon)
                    {
                        outputLPSString = $"LogBarcodeDataLPS(Scanner: \"{actionMobileCamEvent.DeviceId}\", AreaID: {actionMobileCamEvent.Id}, AreaName: \"{@operator.Name}\", TimeStamp: \"{timeStamp}\", Item: \"{actionMobileCamEvent.Value}\", Shipment: \"{actionMobileCamEvent.Name}\", Order: \"{actionMobileCamEvent.Type}\", Latitude: {actionMobileCamEvent.Latitude.ToString(CultureInfo.InvariantCulture)}, Longitude: {actionMobileCamEvent.Longitude.ToString(CultureInfo.InvariantCulture)}, Z: {actionMobileCamEvent.Altitude.ToString(CultureInfo.InvariantCulture)}, UserParam: 2)";
                    }
                }
            }
            else
            {
                outputString = $"LogBarcodeID ({id}{id2}{type}{time}{areaid}{scanner})";
                if (actionMobileCamEvent.Longitude != float.Epsilon)
                {
                    outputLPSString = $"LogBarcodeDataLPS(Scanner: \"{actionMobileCamEvent.DeviceId}\", AreaID: {actionMobileCamEvent.Id}, TimeStamp: \"{timeStamp}\", Item: \"{actionMobileCamEvent.Value}\", Shipment: \"{actionMobileCamEvent.Name}\", Order: \"{actionMobileCamEvent.Type}\", Latitude: {actionMobileCamEvent.Latitude.ToString(CultureInfo.InvariantCulture)}, Longitude: {actionMobileCamEvent.Longitude.ToString(CultureInfo.InvariantCulture)}, Z: {actionMobileCamEvent.Altitude.ToString(CultureInfo.InvariantCulture)}, UserParam: 2)";
                }
            }
            if (!string.IsNullOrEmpty(outputString))
            {
                AppendLogMessage(new LogRecord(DateTime.Now, new List<string>() { $"{this}: Send action: {outputString}" }, LogRecordLevel.Error));
                GSrvCollection.SendActionToAll(outputString);
                OnActionFired(outputString);
            }
            // The LPS command follows the LogBarcodeID command, so servers receive the ID command
            // first.
            if (!string.IsNullOrEmpty(outputLPSString))
            {
                AppendLogMessage(new LogRecord(DateTime.Now, new List<string>() { $"{this}: Send action: {outputLPSString}" }, LogRecordLevel.Error));
                GSrvCollection.SendActionToAll(outputLPSString);
                OnActionFired(outputLPSString);
            }
        }

        /// <summary>
        /// Sends LogBarcodeData commands for a mobile-camera scan. Each command has an Order field
        /// made of the device id and the action id, plus a LogBarcodeDataLPS twin (UserParam 1)
        /// unless Longitude is float.Epsilon. Cameras in the scanner's area fire first, then the
        /// operator's camera. When neither fires, a fallback without Channel is sent.
        /// </summary>
        private void ParseMobileCamScannedData(ActionMobileCamScannerData actionScannedData)
        {
            if (!IsEnabled)
            {
                return;
            }
            // Unlike the event and location handlers, the timestamp is the local time of handling,
            // not a time taken from the action.
            var dateTime = DateTime.Now;
            var timeStamp = dateTime.ToString("yyyy/MM/dd HH:mm:ss,fff", CultureInfo.InvariantCulture) + " GMT" + dateTime.ToString("%K");
            bool isSystemBarcode = false;
            var areaCollection = CollectionsHolder.AreaCollection.AsReadOnly();
            var operatorCollection = CollectionsHolder.OperatorCollection.AsReadOnly();
            var cameraCollection = CollectionsHolder.CameraCollection.AsReadOnly();
            // A barcode counts as a system barcode when any area, operator or camera recognises it
            // as a registration or unregistration string. The search stops at the first match, and
            // such barcodes are tagged with Item: " - 1".
            foreach (var area in areaCollection)
            {
                if (area.CheckUnRegistrationStrings(actionScannedData.String))
                {
                    isSystemBarcode = true;
                    break;
                }
                if (area.CheckRegistrationStrings(actionScannedData.String))
                {
                    isSystemBarcode = true;
                    break;
                }
            }
            if (!isSystemBarcode)
            {
                foreach (var @operator in operatorCollection)
                {
                    if (@operator.CheckUnRegistrationString(actionScannedData.String))
                    {
                        isSystemBarcode = true;
                        break;
                    }
                    if (@operator.CheckRegistrationString(actionScannedData.String))
                    {
                        isSystemBarcode = true;
                        break;
                    }
                }
            }
            if (!isSystemBarcode)
            {
                foreach (var camera in cameraCollection)
                {
                    if (camera.CheckUnRegistrationString(actionScannedData.String))
                    {
                        isSystemBarcode = true;
                        break;
                    }
                    if (camera.CheckRegistrationString(actionScannedData.String))
                    {
                        isSystemBarcode = true;
                        break;
                    }
                }
            }
            string actionsBarcode = "Barcode: \"" + actionScannedData.String + "\"";
            string actionsScanner = string.Empty;
            string actionsShipment = string.Empty;
            string actionsArea = string.Empty;
            string actionsTimeString = ", TimeStamp: \"" + timeStamp + "\"";
            string actionsOrderNum = $", Order: \"{actionScannedData.DeviceId} {actionScannedData.Id}\"";
            string actionsItem = string.Empty;
            if (isSystemBarcode)
            {
                actionsItem = ", Item: \" - 1\"";
            }
            var firedAction = false;
            // Scanner, Shipment and Area fields are filled only when the sender is an IScanner.
            // Other senders always fall through to the fallback command.
            if (actionScannedData.Sender is IScanner scanner)
            {
                actionsScanner = ", Scanner: \"" + scanner.Name + "\"";
                actionsShipment = $" Shipment: \"{scanner.Guid}\"";
                if (scanner.Area.CurrentEntity != Guid.Empty && CollectionsHolder.AreaCollection.ContainsKey(scanner.Area.CurrentEntity))
                {
                    var area = CollectionsHolder.AreaCollection[scanner.Area.CurrentEntity];
                    if (area is not null)
                    {
                        // AreaID is the Guid hash widened to ulong. A positive hash such as 5
                        // stays "5", while a negative one sign-extends, so -1 becomes
                        // "18446744073709551615".
                        var guidHash = ((ulong)area.Guid.GetHashCode()).ToString();
                        actionsArea = ", AreaID: " + guidHash + ", AreaName: \"" + area.Name + "\"";
                        // Each camera in the area that has settings with a non-zero global number
                        // fires its own commands. A camera with global number 0 is logged and
                        // skipped, so the other cameras still fire.
                        foreach (var cameraGuid in area.CameraList.AsReadOnly())
                        {
                            if (CollectionsHolder.CameraCollection.ContainsKey(cameraGuid) && CameraSettingsCollection.ContainsKey(cameraGuid))
                            {
                                var cameraSettings = CameraSettingsCollection[cameraGuid];
                                if (cameraSettings.CameraGlobalNum == 0)
                                {
                                    AppendLogMessage(new LogRecord(DateTime.Now, new List<string>() { $"{this}: Camera global number can't be 0" }, LogRecordLevel.Error));
                                    continue;
                                }
                                // For PTZ cameras the preposition call-up is sent before the
                                // barcode log, so the camera turns toward its preset first.
                                if (cameraSettings.IsPtz)
                                {
                                    var ptzCommand = $"PrePosCallUp(Camera: {{0, {cameraSettings.CameraGlobalNum}, \"virtual\" }}, Position: {cameraSettings.PtzCameraPreposition})";
                                    AppendLogMessage(new LogRecord(DateTime.Now, new List<string>() { $"{this}: Send action: {ptzCommand}" }, LogRecordLevel.Error));
                                    GSrvCollection.SendActionToAll(ptzCommand);
                                    OnActionFired(ptzCommand);
                                }
                                // The channel fragment also carries the timestamp and item. With
                                // camera 5 and Order "D 7", the result is LogBarcodeData (Barcode:
                                // "X", Scanner: "S", AreaID: 5, AreaName: "A", Channel: {0, 5,
                                // "virtual"}, TimeStamp: "ts", Shipment: "g", Order: "D 7").
                                var channel = $", Channel: {{0, {cameraSettings.CameraGlobalNum}, \"virtual\"}}{actionsTimeString}{actionsItem},";
                                string commandData = $"LogBarcodeData ({actionsBarcode}{actionsScanner}{actionsArea}{channel}{actionsShipment}{actionsOrderNum})";
                                AppendLogMessage(new LogRecord(DateTime.Now, new List<string>() { $"{this}: Send action: {commandData}" }, LogRecordLevel.Error));
                                GSrvCollection.SendActionToAll(commandData);
                                OnActionFired(commandData);
                                if (actionScannedData.Longitude != float.Epsilon)
                                {
                                    commandData = $"LogBarcodeDataLPS({actionsBarcode}{actionsScanner}{actionsArea}{channel}{actionsShipment}{actionsOrderNum}, Latitude: {actionScannedData.Latitude.ToString(CultureInfo.InvariantCulture)}, Longitude: {actionScannedData.Longitude.ToString(CultureInfo.InvariantCulture)}, Z: {actionScannedData.Altitude.ToString(CultureInfo.InvariantCulture)}, UserParam: 1)";
                                    AppendLogMessage(new LogRecord(DateTime.Now, new List<string>() { $"{this}: Send action: {commandData}" }, LogRecordLevel.Error));
                                    GSrvCollection.SendActionToAll(commandData);
                                    OnActionFired(commandData);
                                }
                                firedAction = true;
                            }
                        }
                    }
                }
                // The operator branch runs even when area cameras already fired, so one scan can
                // produce commands for both. A zero global number only logs here, because the
                // branch has a single camera.
                if (scanner.Operator.CurrentEntity != Guid.Empty && CollectionsHolder.OperatorCollection.ContainsKey(scanner.Operator.CurrentEntity))
                {
                    var @operator = CollectionsHolder.OperatorCollection[scanner.Operator.CurrentEntity];
                    if (@operator is not null)
                    {
                        var cameraGuid = @operator.Camera.CurrentEntity;
                        if (CollectionsHolder.CameraCollection.ContainsKey(cameraGuid) && CameraSettingsCollection.ContainsKey(cameraGuid))
                        {
                            var cameraSettings = CameraSettingsCollection[cameraGuid];
                            if (cameraSettings.CameraGlobalNum == 0)
                            {
                                AppendLogMessage(new LogRecord(DateTime.Now, new List<string>() { $"{this}: Camera global number can't be 0" }, LogRecordLevel.Error));
                            }
                            else
                            {
                                if (cameraSettings.IsPtz)
                                {
                                    var ptzCommand = $"PrePosCallUp(Camera: {{0, {cameraSettings.CameraGlobalNum}, \"virtual\" }}, Position: {cameraSettings.PtzCameraPreposition})";
                                    AppendLogMessage(new LogRecord(DateTime.Now, new List<string>() { $"{this}: Send action: {ptzCommand}" }, LogRecordLevel.Error));
                                    GSrvCollection.SendActionToAll(ptzCommand);
                                    OnActionFired(ptzCommand);
                                }
                                var channel = $", Channel: {{0, {cameraSettings.CameraGlobalNum}, \"virtual\"}}{actionsTimeString}{actionsItem},";
                                string commandData = $"LogBarcodeData ({actionsBarcode}{actionsScanner}{actionsArea}{channel}{actionsShipment}{actionsOrderNum})";
                                AppendLogMessage(new LogRecord(DateTime.Now, new List<string>() { $"{this}: Send action: {commandData}" }, LogRecordLevel.Error));
                                GSrvCollection.SendActionToAll(commandData);
                                firedAction = true;
                                OnActionFired(commandData);
                                if (actionScannedData.Longitude != float.Epsilon)
                                {
                                    commandData = $"LogBarcodeDataLPS({actionsBarcode}{actionsScanner}{actionsArea}{channel}{actionsShipment}{actionsOrderNum}, Latitude: {actionScannedData.Latitude.ToString(CultureInfo.InvariantCulture)}, Longitude: {actionScannedData.Longitude.ToString(CultureInfo.InvariantCulture)}, Z: {actionScannedData.Altitude.ToString(CultureInfo.InvariantCulture)}, UserParam: 1)";
                                    AppendLogMessage(new LogRecord(DateTime.Now, new List<string>() { $"{this}: Send action: {commandData}" }, LogRecordLevel.Error));
                                    GSrvCollection.SendActionToAll(commandData);
                                    OnActionFired(commandData);
                                }
                            }
                        }
                    }
                }
            }
            // This fallback runs when no camera fired, including when every matching camera had
            // global number 0. A comma before Shipment is added only when a scanner supplied one;
            // a non-scanner sender gives LogBarcodeData (Barcode: "X", TimeStamp: "ts", Order: "D
            // 7").
            if (!firedAction)
            {
                string commandData = $"LogBarcodeData ({actionsBarcode}{actionsScanner}{actionsArea}{actionsTimeString}{actionsItem}{(actionsShipment.Length > 0 ? "," : "")}{actionsShipment}{actionsOrderNum})";
                AppendLogMessage(new LogRecord(DateTime.Now, new List<string>() { $"{this}: Send action: {commandData}" }, LogRecordLevel.Error));
                GSrvCollection.SendActionToAll(commandData);
                OnActionFired(commandData);
                if (actionScannedData.Longitude != float.Epsilon)
                {
                    commandData = $"LogBarcodeDataLPS({actionsBarcode}{actionsScanner}{actionsArea}{actionsTimeString}{actionsItem}{(actionsShipment.Length > 0 ? "," : "")}{actionsShipment}{actionsOrderNum}, Latitude: {actionScannedData.Latitude.ToString(CultureInfo.InvariantCulture)}, Longitude: {actionScannedData.Longitude.ToString(CultureInfo.InvariantCulture)}, Z: {actionScannedData.Altitude.ToString(CultureInfo.InvariantCulture)}, UserParam: 1)";
                    AppendLogMessage(new LogRecord(DateTime.Now, new List<string>() { $"{this}: Send action: {commandData}" }, LogRecordLevel.Error));
                    GSrvCollection.SendActionToAll(commandData);
                    OnActionFired(commandData);
                }
            }
        }

        /// <summary>
        /// Handles plain scanner data with the same area and operator camera logic as the
        /// mobile-camera variant. The commands have no Order field, and no LPS command is sent.
        /// </summary>
        private void ParseScannedData(ActionScannedData actionScannedData)
        {
            if (!IsEnabled)
            {
                return;
            }
            var dateTime = DateTime.Now;
            var timeStamp = dateTime.ToString("yyyy/MM/dd HH:mm:ss,fff", CultureInfo.InvariantCulture) + " GMT" + dateTime.ToString("%K");
            bool isSystemBarcode = false;
            var areaCollection = CollectionsHolder.AreaCollection.AsReadOnly();
            var operatorCollection = CollectionsHolder.OperatorCollection.AsReadOnly();
            var cameraCollection = CollectionsHolder.CameraCollection.AsReadOnly();
            foreach (var area in areaCollection)
            {
                if (area.CheckUnRegistrationStrings(actionScannedData.String))
                {
                    isSystemBarcode = true;
                    break;
                }
                if (area.CheckRegistrationStrings(actionScannedData.String))
                {
                    isSystemBarcode = true;
                    break;
                }
            }
            if (!isSystemBarcode)
            {
                foreach (var @operator in operatorCollection)
                {
                    if (@operator.CheckUnRegistrationString(actionScannedData.String))
                    {
                        isSystemBarcode = true;
                        break;
                    }
                    if (@operator.CheckRegistrationString(actionScannedData.String))
                    {
                        isSystemBarcode = true;
                        break;
                    }
                }
            }
            if (!isSystemBarcode)
            {
                foreach (var camera in cameraCollection)
                {
                    if (camera.CheckUnRegistrationString(actionScannedData.String))
                    {
                        isSystemBarcode = true;
                        break;
                    }
                    if (camera.CheckRegistrationString(actionScannedData.String))
                    {
                        isSystemBarcode = true;
                        break;
                    }
                }
            }
            // The same fragments as in ParseMobileCamScannedData, without Order. With camera 5 the
            // command reads LogBarcodeData (Barcode: "X", Scanner: "S", AreaID: 5, AreaName: "A",
            // Channel: {0, 5, "virtual"}, TimeStamp: "ts", Shipment: "g").
            string actionsBarcode = "Barcode: \"" + actionScannedData.String + "\"";
            string actionsScanner = string.Empty;
            string actionsArea = string.Empty;
            string actionsTimeString = ", TimeStamp: \"" + timeStamp + "\"";
            string actionsShipment = string.Empty;
            string actionsItem = string.Empty;
            if (isSystemBarcode)
            {
                actionsItem = ", Item: \" - 1\"";
            }
            var firedAction = false;
            if (actionScannedData.Sender is IScanner scanner)
            {
                actionsScanner = ", Scanner: \"" + scanner.Name + "\"";
                actionsShipment = $" Shipment: \"{scanner.Guid}\"";
                if (scanner.Area.CurrentEntity != Guid.Empty && CollectionsHolder.AreaCollection.ContainsKey(scanner.Area.CurrentEntity))
                {
                    var area = CollectionsHolder.AreaCollection[scanner.Area.CurrentEntity];
                    if (area is not null)
                    {
                        var guidHash = ((ulong)area.Guid.GetHashCode()).ToString();
                        actionsArea = ", AreaID: " + guidHash + ", AreaName: \"" + area.Name + "\"";
                        foreach (var cameraGuid in area.CameraList.AsReadOnly())
                        {
                            if (CollectionsHolder.CameraCollection.ContainsKey(cameraGuid) && CameraSettingsCollection.ContainsKey(cameraGuid))
                            {
                                var cameraSettings = CameraSettingsCollection[cameraGuid];
                                if (cameraSettings.CameraGlobalNum == 0)
                                {
                                    AppendLogMessage(new LogRecord(DateTime.Now, new List<string>() { $"{this}: Camera global number can't be 0" }, LogRecordLevel.Error));
                                    continue;
                                }
                                if (cameraSettings.IsPtz)
                                {
                                    var ptzCommand = $"PrePosCallUp(Camera: {{0, {cameraSettings.CameraGlobalNum}, \"virtual\" }}, Position: {cameraSettings.PtzCameraPreposition})";
                                    AppendLogMessage(new LogRecord(DateTime.Now, new List<string>() { $"{this}: Send action: {ptzCommand}" }, LogRecordLevel.Error));
                                    GSrvCollection.SendActionToAll(ptzCommand);
                                    OnActionFired(ptzCommand);
                                }
                                var channel = $", Channel: {{0, {cameraSettings.CameraGlobalNum}, \"virtual\"}}{actionsTimeString}{actionsItem},";
                                string commandData = $"LogBarcodeData ({actionsBarcode}{actionsScanner}{actionsArea}{channel}{actionsShipment})";
                                AppendLogMessage(new LogRecord(DateTime.Now, new List<string>() { $"{this}: Send action: {commandData}" }, LogRecordLevel.Error));
                                GSrvCollection.SendActionToAll(commandData);
                                OnActionFired(commandData);

                                firedAction = true;
                            }
                        }
                    }
                }
                // As in the mobile-camera variant, the operator's camera fires independently of
                // the area cameras, and a zero global number only logs.
                if (scanner.Operator.CurrentEntity != Guid.Empty && CollectionsHolder.OperatorCollection.ContainsKey(scanner.Operator.CurrentEntity))
                {
                    var @operator = CollectionsHolder.OperatorCollection[scanner.Operator.CurrentEntity];
                    if (@operator is not null)
                    {
                        var cameraGuid = @operator.Camera.CurrentEntity;
                        if (CollectionsHolder.CameraCollection.ContainsKey(cameraGuid) && CameraSettingsCollection.ContainsKey(cameraGuid))
                        {
                            var cameraSettings = CameraSettingsCollection[cameraGuid];
                            if (cameraSettings.CameraGlobalNum == 0)
                            {
                                AppendLogMessage(new LogRecord(DateTime.Now, new List<string>() { $"{this}: Camera global number can't be 0" }, LogRecordLevel.Error));
                            }
                            else
                            {
                                if (cameraSettings.IsPtz)
                                {
                                    var ptzCommand = $"PrePosCallUp(Camera: {{0, {cameraSettings.CameraGlobalNum}, \"virtual\" }}, Position: {cameraSettings.PtzCameraPreposition})";
                                    AppendLogMessage(new LogRecord(DateTime.Now, new List<string>() { $"{this}: Send action: {ptzCommand}" }, LogRecordLevel.Error));
                                    GSrvCollection.SendActionToAll(ptzCommand);
                                    OnActionFired(ptzCommand);
                                }
                                var channel = $", Channel: {{0, {cameraSettings.CameraGlobalNum}, \"virtual\"}}{actionsTimeString}{actionsItem},";
                                string commandData = $"LogBarcodeData ({actionsBarcode}{actionsScanner}{actionsArea}{channel}{actionsShipment})";
                                AppendLogMessage(new LogRecord(DateTime.Now, new List<string>() { $"{this}: Send action: {commandData}" }, LogRecordLevel.Error));
                                GSrvCollection.SendActionToAll(commandData);
                                firedAction = true;
                                OnActionFired(commandData);
                            }
                        }
                    }
                }
            }
            // The fallback without a channel. A non-scanner sender reduces it to LogBarcodeData
            // (Barcode: "X", TimeStamp: "ts").
            if (!firedAction)
            {
                string commandData = $"LogBarcodeData ({actionsBarcode}{actionsScanner}{actionsArea}{actionsTimeString}{actionsItem}{(actionsShipment.Length > 0 ? "," : "")}{actionsShipment})";
                AppendLogMessage(new LogRecord(DateTime.Now, new List<string>() { $"{this}: Send action: {commandData}" }, LogRecordLevel.Error));
                GSrvCollection.SendActionToAll(commandData);
                OnActionFired(commandData);
            }
        }

        /// <summary>
        /// Assigned once, in the constructor. Both the sync handlers and the command senders work
        /// on this one instance.
        /// </summary>
        public GServerCollection GSrvCollection { get; }

        /// <summary>
        /// Brings the camera settings in line with the shared camera collection, then follows that
        /// collection's changes. The stale entries are collected into a list first, so
        /// CameraSettingsCollection is not modified while it is being enumerated.
        /// </summary>
        public override void SetCollections(CollectionsHolder collectionsHolder)
        {
            base.SetCollections(collectionsHolder);
            var toDelete = new List<AlvezoCameraSettings>();
            foreach (AlvezoCameraSettings item in CameraSettingsCollection)
            {
                if (!CollectionsHolder.CameraCollection.ContainsKey(item.Camera))
                {
                    toDelete.Add(item);
                }
            }
            foreach (var cameraSettings in toDelete)
            {
                CameraSettingsCollection.Remove(cameraSettings.Camera);
            }
            // Add is called for every current camera, including those whose settings survived the
            // pruning above.
            foreach (var camera in CollectionsHolder.CameraCollection.AsReadOnly())
            {
                CameraSettingsCollection.Add(camera.Guid, new AlvezoCameraSettings(camera));
            }
            // Subscribed after the initial sync. Calling SetCollections again would subscribe a
            // second time.
            CollectionsHolder.CameraCollection.CollectionChanged += CameraCollection_CollectionChanged;
        }

        /// <summary>
        /// Replays the full state to the peer, servers first and then camera settings. Each item
        /// gets its own single-item Add message, followed by its property messages, and the pattern
        /// matches what the change handlers send.
        /// </summary>
        public override void SendState()
        {
            foreach (var server in GSrvCollection)
            {
                var jObject = new JObject
                {
                    new JProperty("Guid", new JValue(Guid)),
                    new JProperty("Action", new JValue(NotifyCollectionChangedAction.Add)),
                    new JProperty("CollectionName", new JValue("GServerCollection"))
                };

                JToken? jArrayChangedItems = new JArray
                {
                    new JObject()
                    {
                        new JProperty("Key", new JValue(server.Address)),
                        new JProperty("Address", new JValue(server.Address))
                    }
                };
                jObject.Add("ChangedItems", jArrayChangedItems);
                var data = jObject.ToString(Formatting.Indented);
                _dataTransferDriver.SendPluginChanges(data);
            }
            foreach (var item in GSrvCollection)
            {
                SendGServerProperty(item, nameof(GServer.Address));
                SendGServerProperty(item, nameof(GServer.Password));
                SendGServerProperty(item, nameof(GServer.UserName));
                SendGServerProperty(item, nameof(GServer.Connected));
                SendGServerProperty(item, nameof(GServer.Started));
                SendGServerProperty(item, nameof(GServer.GType));
            }
            foreach (var cameraSettings in CameraSettingsCollection.AsReadOnly())
            {

                var jObject = new JObject
                {
                    new JProperty("Guid", new JValue(Guid)),
                    new JProperty("Action", new JValue(NotifyCollectionChangedAction.Add)),
                    new JProperty("CollectionName", new JValue("CameraSettingsCollection"))
                };

                JToken? jArrayChangedItems = new JArray
                    {
                    new JObject()
                    {
                        new JProperty("Key", new JValue(cameraSettings.Camera.ToString())),
                        new JProperty("Camera", new JValue(cameraSettings.Camera.ToString()))
                    }
                };
                jObject.Add("ChangedItems", jArrayChangedItems);
                var data = jObject.ToString(Formatting.Indented);
                _dataTransferDriver.SendPluginChanges(data);
            }
            foreach (var item in CameraSettingsCollection.AsReadOnly())
            {
                SendAlvezoCameraSettingsProperty(item, nameof(AlvezoCameraSettings.IsPtz));
                SendAlvezoCameraSettingsProperty(item, nameof(AlvezoCameraSettings.Camera));
                SendAlvezoCameraSettingsProperty(item, nameof(AlvezoCameraSettings.CameraGlobalNum));
                SendAlvezoCameraSettingsProperty(item, nameof(AlvezoCameraSettings.PtzCameraPreposition));
            }
        }
        /// <summary>
        /// Keeps the settings keyed by camera Guid. Each added camera gets a new
        /// AlvezoCameraSettings, removals check the key first, Reset clears everything, and Replace
        /// or Move change nothing.
        /// </summary>
        private void CameraCollection_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (ICamera item in e.NewItems!)
                    {
                        CameraSettingsCollection.Add(item.Guid, new AlvezoCameraSettings(item));
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (ICamera item in e.OldItems!)
                    {
                        if (CameraSettingsCollection.ContainsKey(item.Guid))
                        {
                            CameraSettingsCollection.Remove(item.Guid);
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Reset:
                    CameraSettingsCollection.Clear();
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Raises the event with the exact command text that was sent to the servers.
        /// </summary>
        private void OnActionFired(string action)
        {
            ActionFiredEvent?.Invoke(this, new ActionEventArgs(action));
        }
#pragma warning disable S2953 // Methods named "Dispose" should implement "IDisposable.Dispose"
        /// <summary>
        /// Unsubscribes from the dispatcher first, so no new action arrives during teardown, then
        /// detaches the driver and camera handlers. Exceptions from disposing the server collection
        /// are swallowed, so base.Dispose always runs.
        /// </summary>
        protected override void Dispose(bool disposing)
#pragma warning restore S2953 // Methods named "Dispose" should implement "IDisposable.Dispose"
        {
            if (disposing)
            {
                ActionDispatcher.Instance.Unsubscribe(this);
                if (_dataTransferDriver is not null)
                {
                    _dataTransferDriver.PluginChangedEvent -= _dataTransferDriver_PluginChangedEvent;
                }
                if (CollectionsHolder is not null)
                {
                    CollectionsHolder.CameraCollection.CollectionChanged -= CameraCollection_CollectionChanged;
                }
                ActionFiredEvent = null;
                CameraSettingsCollection.Dispose();
                try
                {
                    GSrvCollection.Dispose();
                }
                catch (Exception)
                {
                }
            }
            base.Dispose(disposing);
        }
    }
}
