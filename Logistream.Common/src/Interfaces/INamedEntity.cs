/*
 * Base entity contract that is unique, named, observable, disposable and serializable, with an
 * extra PropertyChangedInternal event beside the standard one.
 */
using System;
using System.ComponentModel;
using Flekosoft.Common;
using Flekosoft.Common.Serialization;

namespace Logistream.Common.Interfaces
{
    public interface INamedEntity : IUniqueEntity, INotifyPropertyChanged, IDisposable, ISerializable
    {
        string Name { get; set; }
        event PropertyChangedEventHandler PropertyChangedInternal;
    }
}
