// Stand-in for the maker's base library Flekosoft.Common (not available from any registry),
// written from its callers in this repository.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Flekosoft.Common.Serialization;

namespace Flekosoft.Common
{
    /// <summary>
    /// ErrorNotifyDisposableBase with INotifyPropertyChanged and a list of serializers. While
    /// IsNotifyPropertyChangedEnabled is true a property change is raised and the object is saved
    /// by each of its serializers; serializers turn it off while they load.
    /// </summary>
    public abstract class PropertyChangedErrorNotifyDisposableBase : ErrorNotifyDisposableBase, INotifyPropertyChanged, ISerializable
    {
        protected PropertyChangedErrorNotifyDisposableBase()
        {
        }

        protected PropertyChangedErrorNotifyDisposableBase(string instanceName) : base(instanceName)
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsNotifyPropertyChangedEnabled { get; set; } = true;

        public List<ISerializer> Serializers { get; } = new List<ISerializer>();

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (!IsNotifyPropertyChangedEnabled || IsDisposed)
            {
                return;
            }
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            foreach (var serializer in Serializers.ToArray())
            {
                try
                {
                    serializer.Serialize();
                }
                catch (Exception e)
                {
                    OnErrorEvent(e);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                PropertyChanged = null;
                Serializers.Clear();
            }
            base.Dispose(disposing);
        }
    }
}
