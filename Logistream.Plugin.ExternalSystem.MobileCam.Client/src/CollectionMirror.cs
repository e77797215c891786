/*
 * Client-side mirror of one server collection of the SmartphoneConnect external system.
 * The server sends (all messages carry the owner entity's "Guid"):
 *   {"Action":<NotifyCollectionChangedAction>, "CollectionName":<name>, "ChangedItems":[{"Key":...}, ...]}
 *   {"ItemName":<item name>, "Key":<key>, "<Property>":<value>}
 * Items are added and removed by the first form and updated by the second. An item edit made here is
 * sent back in the second form. Changes are made under the collection's SyncRoot, so a view may
 * enable collection synchronization with it.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

using Logistream.Interaction;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Logistream.Plugin.ExternalSystem.MobileCam.Client
{
    public abstract class CollectionMirror<TItem> : ObservableCollection<TItem>, IDisposable where TItem : CollectionMirrorItem
    {
        private readonly Guid _ownerGuid;
        private readonly string _collectionName;
        private readonly string _itemName;
        private IClientSideDataTransferDriver? _dataTransferDriver;

        protected CollectionMirror(Guid ownerGuid, string collectionName, string itemName)
        {
            _ownerGuid = ownerGuid;
            _collectionName = collectionName;
            _itemName = itemName;
        }

        /// <summary>The item with the given key, or null.</summary>
        public TItem? this[string key]
        {
            get
            {
                lock (((ICollection)this).SyncRoot)
                    return this.FirstOrDefault(i => i.Key == key);
            }
        }

        protected abstract TItem CreateItem(string key);

        public void SetDataTransferDriver(IClientSideDataTransferDriver dataTransferDriver)
        {
            _dataTransferDriver = dataTransferDriver;
            _dataTransferDriver.PluginChangedEvent += _dataTransferDriver_PluginChangedEvent;
        }

        private void _dataTransferDriver_PluginChangedEvent(object? sender, StateSyncEventArgs e)
        {
            var stateJson = JObject.Parse(e.StateString);

            if (!stateJson.ContainsKey("Guid") || (Guid)stateJson.GetValue("Guid")! != _ownerGuid)
                return;

            if ((string?)stateJson.GetValue("CollectionName") == _collectionName)
                SyncCollection(stateJson);
            else if ((string?)stateJson.GetValue("ItemName") == _itemName && stateJson.ContainsKey("Key"))
                this[(string)stateJson.GetValue("Key")!]?.UpdateFromServer(stateJson);
        }

        private void SyncCollection(JObject stateJson)
        {
            var action = (NotifyCollectionChangedAction)(int)stateJson.GetValue("Action")!;
            var changedItems = stateJson.GetValue("ChangedItems") as JArray ?? new JArray();

            lock (((ICollection)this).SyncRoot)
            {
                switch (action)
                {
                    case NotifyCollectionChangedAction.Add:
                        foreach (JToken changedItem in changedItems)
                        {
                            var key = (string)changedItem["Key"]!;
                            if (this.All(i => i.Key != key))
                                Add(CreateItem(key));
                        }
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        foreach (JToken changedItem in changedItems)
                        {
                            var item = this.FirstOrDefault(i => i.Key == (string)changedItem["Key"]!);
                            if (item is null)
                                continue;
                            Remove(item);
                            item.Dispose();
                        }
                        break;
                    case NotifyCollectionChangedAction.Reset:
                        foreach (var item in this.ToList())
                            item.Dispose();
                        Clear();
                        break;
                }
            }
        }

        /// <summary>Sends an edit of an item to the server in the form its item messages have.</summary>
        internal void SendItemProperty(string key, string propertyName, JToken value)
        {
            if (_dataTransferDriver is null)
                return;

            var json = new JObject
            {
                {"Guid", new JValue(_ownerGuid)},
                {"ItemName", new JValue(_itemName)},
                {"Key", new JValue(key)},
                {propertyName, value}
            };

            _dataTransferDriver.SendPluginChanges(json.ToString(Formatting.Indented));
        }

        public void Dispose()
        {
            if (_dataTransferDriver is not null)
                _dataTransferDriver.PluginChangedEvent -= _dataTransferDriver_PluginChangedEvent;

            lock (((ICollection)this).SyncRoot)
            {
                foreach (var item in this.ToList())
                    item.Dispose();
                Clear();
            }
        }
    }
}
