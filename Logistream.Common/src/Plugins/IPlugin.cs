using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Flekosoft.Common;

namespace Logistream.Common.Plugins
{
    /// <summary>
    /// A plug-in as the host sees it: what it is, which entity type it makes, on which side it runs,
    /// and GetInstance, which hands out its entity for the objects the host passes.
    /// </summary>
    public interface IPlugin : IUniqueEntity, INotifyPropertyChanged, IDisposable
    {
        Type EntityType { get; }
        string Name { get; }
        string Description { get; }
        bool IsClientSide { get; }
        Version Version { get; }
        object GetInstance(ReadOnlyCollection<object> param);
    }
}
