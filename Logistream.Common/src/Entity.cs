/*
 * Base for named, enableable objects identified by Guid, existing either as a server-side instance
 * or as a client-side mirror. Every instance registers in EntityManager on construction and leaves
 * it on Dispose. Setters raise PropertyChangedInternal; server-side instances forward that to
 * PropertyChanged, while client-side ones raise PropertyChanged only when incoming state is
 * applied. CheckAndUpdateProperty reads one property from a JSON state object and hands it to
 * SetValueInternal. On the client that writes the backing field; on the server it goes through the
 * public setter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Flekosoft.Common;
using Flekosoft.Common.Logging;
using Flekosoft.Common.Serialization;
using Logistream.Common.Interfaces;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Logistream.Common
{
    /// <inheritdoc cref="IEntity" />
    public abstract class Entity : PropertyChangedErrorNotifyDisposableBase, IEntity
    {
        /// <inheritdoc />
        protected Entity(Guid guid, bool isClientSide, string instanceName) : base(instanceName)
        {
            EntityManager.Instance.Add(this);
            Guid = guid;
            
            _isClientSide = isClientSide;
            // Server-side instances log at Debug level; client-side mirrors do not log.
            if (!_isClientSide)
            {
                LogLevel = LogRecordLevel.Debug;
            }
            else
            {
                LogLevel = LogRecordLevel.NoLogging;
            }
            // Subscribed before IsEnabled is set, so on a server-side instance the initial change
            // from false to true already raises PropertyChanged.
            PropertyChangedInternal += Entity_PropertyChangedInternal;
            IsEnabled = true;
        }

        /// <summary>
        /// Client-side mirrors never raise PropertyChanged from their own setters; their local
        /// changes surface only through PropertyChangedInternal.
        /// </summary>
        private void Entity_PropertyChangedInternal(object sender, PropertyChangedEventArgs e)
        {
            if (!_isClientSide)
            {
                OnPropertyChanged(e.PropertyName);
            }
        }

        /// <inheritdoc />
        public Guid Guid { get; }

        /// <inheritdoc />
        protected string _name = string.Empty;

        /// <inheritdoc />
        public string Name
        {
            get { return _name; }
            set
            {
                // Assigning an equal value is ignored, so no log line or notification is produced.
                if (_name != value)
                {
                    AppendDebugLogMessage($"{this}.{nameof(Name)} was changed from {_name} to {value}");
                    _name = value;
                    OnPropertyChangedInternal(nameof(Name));
                }
            }
        }

        /// <inheritdoc />
        protected string _comment = string.Empty;

        /// <inheritdoc />
        public string Comment
        {
            get { return _comment; }
            set
            {
                if (_comment != value)
                {
                    AppendDebugLogMessage($"{this}.{nameof(Comment)} was changed from {_comment} to {value}");
                    _comment = value;
                    OnPropertyChangedInternal(nameof(Comment));
                }
            }
        }

        /// <inheritdoc />
        protected bool _isEnabled;

        /// <summary>
        /// Fixed at construction; it chooses between the field-writing client path and the setter
        /// path throughout the class.
        /// </summary>
        private readonly bool _isClientSide;

        /// <inheritdoc />
        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                if (_isEnabled != value)
                {
                    AppendDebugLogMessage($"{this}.{nameof(IsEnabled)} was changed from {_isEnabled} to {value}");
                    _isEnabled = value;
                    OnPropertyChangedInternal(nameof(IsEnabled));
                }
            }
        }

        /// <summary>
        /// Applies a value received from the other side. The client path writes the field directly,
        /// with no log line or PropertyChangedInternal, then raises PropertyChanged. The server
        /// path calls the public setter, which logs and notifies only on a real change. Unknown
        /// names are ignored, and an empty name throws.
        /// </summary>
        internal void SetValueInternal(string name, object value)
        {
            if (_isClientSide)
            {
                // Derives the backing field from the property name, e.g. "IsEnabled" becomes
                // "_isEnabled" and "Name" becomes "_name", so backing fields must follow this
                // convention.
                var field = $"_{char.ToLowerInvariant(name[0])}{name.Substring(1)}";
                var fieldInfo = GetFieldInfo(GetType(), field);
                if (fieldInfo != null)
                {
                    // Bypasses the setter, so an applied value is not reported again through
                    // PropertyChangedInternal.
                    fieldInfo.SetValue(this, value);
                    OnPropertyChanged(name);
                }
            }
            else
            {
                var propertyInfo = GetPropertyInfo(GetType(), name);
                if (propertyInfo != null)
                {
                    propertyInfo.SetValue(this, value);
                }
            }
        }

        /// <summary>
        /// Does nothing if the key is absent, the runtime type has no such public property, or
        /// GetValue returns null. Otherwise the token is converted to the property's type with a
        /// default serializer, and a conversion failure throws.
        /// </summary>
        protected void CheckAndUpdateProperty(JObject state, string propertyName)
        {
            if (state.ContainsKey(propertyName))
            {
                var propertyInfo = GetType().GetProperty(propertyName);
                if (propertyInfo == null)
                {
                    return;
                }
                var json = state.GetValue(propertyName);
                if (json == null)
                {
                    return;
                }
                var value = json.ToObject(propertyInfo.PropertyType, JsonSerializer.Create());
                SetValueInternal(propertyName, value);
            }
        }

        /// <summary>
        /// Walks up the base-type chain, because GetField with NonPublic does not return private
        /// fields declared on base classes.
        /// </summary>
        private FieldInfo GetFieldInfo(Type t, string fieldName)
        {
            var fieldInfo= t.GetField(fieldName, BindingFlags.Instance | BindingFlags.NonPublic);

            if (fieldInfo!= null)
            {
                return fieldInfo;
            }

            if (t.BaseType!=null)
            {
                return GetFieldInfo(t.BaseType, fieldName);
            }
            return null;
        }

        /// <summary>
        /// Same base-type walk for public properties; it returns null when no type in the chain has
        /// the property.
        /// </summary>
        private PropertyInfo GetPropertyInfo(Type t, string propertyName)
        {
            var propertyInfo = t.GetProperty(propertyName);

            if (propertyInfo != null)
            {
                return propertyInfo;
            }

            if (t.BaseType != null)
            {
                return GetPropertyInfo(t.BaseType, propertyName);
            }
            return null;
        }

        /// <summary>
        /// Is called to notifiy about PropertyChanges that must be send to the server side instance.
        /// Internal use only!
        /// </summary>
        public event PropertyChangedEventHandler PropertyChangedInternal;

        /// <summary>
        /// Method used by derived classes to mark a Property that was changed.
        /// </summary>
        /// <param name="propertyName">Use nameof()</param>
        protected void OnPropertyChangedInternal([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            PropertyChangedInternal?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Unregisters from EntityManager and drops PropertyChangedInternal subscribers before the
        /// base dispose runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                EntityManager.Instance.Remove(this);
                PropertyChangedInternal = null;
            }
            
            base.Dispose(disposing);
        }
    }
}
