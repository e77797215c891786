// Stand-in for the maker's base library Flekosoft.Common (not available from any registry),
// written from its callers in this repository.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Flekosoft.Common.Collection
{
    /// <summary>
    /// A list that raises CollectionChanged and passes the property changes of its items on as
    /// "InstanceName[index].Property". With autoDisposeOnRemove the removed items are disposed.
    /// </summary>
    public class ListCollection<T> : PropertyChangedErrorNotifyDisposableBase, INotifyCollectionChanged, IEnumerable<T>
    {
        private readonly List<T> _items = new List<T>();
        private readonly object _syncObject = new object();
        private readonly bool _autoDisposeOnRemove;

        public ListCollection(string instanceName) : this(instanceName, false)
        {
        }

        public ListCollection(string instanceName, bool autoDisposeOnRemove) : base(instanceName)
        {
            _autoDisposeOnRemove = autoDisposeOnRemove;
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public int Count
        {
            get { lock (_syncObject) return _items.Count; }
        }

        public void Add(T item)
        {
            lock (_syncObject)
            {
                _items.Add(item);
            }
            if (item is INotifyPropertyChanged notify) notify.PropertyChanged += Item_PropertyChanged;
            AppendDebugLogMessage($"{this}: Added {item}");
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, new List<T> { item }));
        }

        public bool Remove(T item)
        {
            lock (_syncObject)
            {
                if (!_items.Remove(item)) return false;
            }
            if (item is INotifyPropertyChanged notify) notify.PropertyChanged -= Item_PropertyChanged;
            AppendDebugLogMessage($"{this}: Removed {item}");
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, new List<T> { item }));
            if (_autoDisposeOnRemove) TryToDispose(item);
            return true;
        }

        public void Clear()
        {
            var items = RemoveAll();
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            if (_autoDisposeOnRemove)
            {
                foreach (var item in items) TryToDispose(item);
            }
        }

        public bool Contains(T item)
        {
            lock (_syncObject)
            {
                return _items.Contains(item);
            }
        }

        /// <summary>A snapshot of the items.</summary>
        public ReadOnlyCollection<T> AsReadOnly()
        {
            lock (_syncObject)
            {
                return new List<T>(_items).AsReadOnly();
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return AsReadOnly().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private List<T> RemoveAll()
        {
            List<T> items;
            lock (_syncObject)
            {
                items = new List<T>(_items);
                _items.Clear();
            }
            foreach (var item in items)
            {
                if (item is INotifyPropertyChanged notify) notify.PropertyChanged -= Item_PropertyChanged;
            }
            return items;
        }

        private void TryToDispose(object item)
        {
            try
            {
                (item as IDisposable)?.Dispose();
            }
            catch (Exception e)
            {
                OnErrorEvent(e);
            }
        }

        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            int index;
            lock (_syncObject)
            {
                index = sender is T item ? _items.IndexOf(item) : -1;
            }
            if (index >= 0) OnPropertyChanged($"{InstanceName}[{index}].{e.PropertyName}");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                var items = RemoveAll();
                if (_autoDisposeOnRemove)
                {
                    foreach (var item in items) TryToDispose(item);
                }
                CollectionChanged = null;
            }
            base.Dispose(disposing);
        }
    }
}
