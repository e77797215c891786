/*
 * One item of a client-side collection mirror. A value the server sends is written to the backing
 * field named after the property ("_camelCase", as Entity does on the client side) and raised as
 * PropertyChanged; an edit made here is sent to the server through the owner collection.
 */
using System;
using System.Reflection;

using Flekosoft.Common;

using Newtonsoft.Json.Linq;

namespace Logistream.Plugin.ExternalSystem.MobileCam.Client
{
    public abstract class CollectionMirrorItem : PropertyChangedErrorNotifyDisposableBase
    {
        private readonly Action<string, string, JToken> _sendItemProperty;

        protected CollectionMirrorItem(string key, Action<string, string, JToken> sendItemProperty) : base(key)
        {
            Key = key;
            _sendItemProperty = sendItemProperty;
        }

        public string Key { get; }

        internal void UpdateFromServer(JObject stateJson)
        {
            foreach (JProperty property in stateJson.Properties())
            {
                if (property.Name == "Guid" || property.Name == "ItemName" || property.Name == "Key")
                    continue;
                UpdateProperty(property.Name, property.Value);
            }
        }

        protected virtual void UpdateProperty(string propertyName, JToken value)
        {
            var field = GetType().GetField($"_{char.ToLowerInvariant(propertyName[0])}{propertyName.Substring(1)}", BindingFlags.Instance | BindingFlags.NonPublic);
            if (field is null)
                return;

            field.SetValue(this, value.ToObject(field.FieldType));
            OnPropertyChanged(propertyName);
        }

        protected void SendProperty(string propertyName, JToken value)
        {
            _sendItemProperty(Key, propertyName, value);
        }
    }
}
