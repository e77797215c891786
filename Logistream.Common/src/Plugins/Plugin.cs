using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Flekosoft.Common;
using Flekosoft.Common.Logging;

namespace Logistream.Common.Plugins
{
    /// <inheritdoc cref="IPlugin" />
    public abstract class Plugin : PropertyChangedErrorNotifyDisposableBase, IPlugin
    {
        /// <inheritdoc />
        protected Plugin(Guid guid, Type entityType, string name, string description, bool isClientSide, Version version) : base(name)
        {
            Guid = guid;
            EntityType = entityType;
            Name = name;
            Description = description;
            IsClientSide = isClientSide;
            Version = version;
        }

        /// <inheritdoc />
        public Guid Guid { get; }

        /// <inheritdoc />
        public Type EntityType { get; }

        /// <inheritdoc />
        public string Name { get; }

        /// <inheritdoc />
        public string Description { get; }

        /// <inheritdoc />
        public bool IsClientSide { get; }

        /// <inheritdoc />
        public Version Version { get; }

        /// <inheritdoc />
        public object GetInstance(ReadOnlyCollection<object> param)
        {
            var instance = InternalGetInstance(param ?? new List<object>().AsReadOnly());
            AppendLogMessage(new LogRecord(DateTime.Now, new List<string> { $"{this}: Instance got: {instance}" }, LogRecordLevel.Info));
            return instance;
        }

        /// <summary>
        /// Returns the plug-in's entity for the objects the host passes (collections, data transfer driver, scanner...).
        /// </summary>
        protected abstract object InternalGetInstance(ReadOnlyCollection<object> param);
    }
}
