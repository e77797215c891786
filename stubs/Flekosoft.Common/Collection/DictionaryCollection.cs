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
    /// A keyed collection that raises CollectionChanged (with the values as items) and passes
    /// the property changes of its items on as "InstanceName[key].Property". Enumeration yields
    /// the values. With autoDisposeOnRemove the removed items are disposed.
    /// </summary>
    public class DictionaryCollection<TKey, TValue> : PropertyChangedErrorNotifyDisposableBase, INotifyCollectionChanged, IEnumerable<TValue>
    {
        private readonly Dictionary<TKey, TValue> _items = new Dictionary<TKey, TValue>();
        private readonly Dictionary<object, TKey> _itemKeys = new Dictionary<object, TKey>();
        private readonly object _syncObject = new object();
        private readonly bool _autoDisposeOnRemove;

        public DictionaryCollection(string instanceName, bool autoDisposeOnRemove) : base(instanceName)
        {
            _autoDisposeOnRemove = autoDisposeOnRemove;
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public int Count
        {
            get { lock (_syncObject) return _items.Count; }
        }

        /// <summary>The value stored under the key, or the default value when there is none.</summary>
        public TValue this[TKey key]
        {
            get
            {
                lock (_syncObject)
                {
                    return _items.TryGetValue(key, out var value) ? value : default(TValue);
                }
            }
        }

        public bool ContainsKey(TKey key)
        {
            return InternalContainsKey(key);
        }

        public void Add(TKey key, TValue value)
        {
            InternalAdd(key, value);
            AppendDebugLogMessage($"{this}: Added {key}");
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, new List<TValue> { value }));
        }

        public bool Remove(TKey key)
        {
            TValue value;
            lock (_syncObject)
            {
                if (!_items.TryGetValue(key, out value)) return false;
                InternalRemove(key);
            }
            AppendDebugLogMessage($"{this}: Removed {key}");
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, new List<TValue> { value }));
            if (_autoDisposeOnRemove) TryToDispose(value);
            return true;
        }

        public void Clear()
        {
            List<TValue> values;
            lock (_syncObject)
            {
                values = new List<TValue>(_items.Values);
                foreach (var key in new List<TKey>(_items.Keys)) InternalRemove(key);
            }
            AppendDebugLogMessage($"{this}: Cleared");
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            if (_autoDisposeOnRemove)
            {
                foreach (var value in values) TryToDispose(value);
            }
        }

        /// <summary>A snapshot of the values.</summary>
        public ReadOnlyCollection<TValue> AsReadOnly()
        {
            lock (_syncObject)
            {
                return new List<TValue>(_items.Values).AsReadOnly();
            }
        }

        public IEnumerator<TValue> GetEnumerator()
        {
            return AsReadOnly().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        protected bool InternalContainsKey(TKey key)
        {
            lock (_syncObject)
            {
                return _items.ContainsKey(key);
            }
        }

        /// <summary>Adds without raising CollectionChanged.</summary>
        protected void InternalAdd(TKey key, TValue value)
        {
            lock (_syncObject)
            {
                _items.Add(key, value);
                if (value is INotifyPropertyChanged notify)
                {
                    _itemKeys[value] = key;
                    notify.PropertyChanged += Item_PropertyChanged;
                }
            }
        }

        /// <summary>Removes without raising CollectionChanged and without disposing.</summary>
        protected bool InternalRemove(TKey key)
        {
            lock (_syncObject)
            {
                if (!_items.TryGetValue(key, out var value)) return false;
                _items.Remove(key);
                if (value is INotifyPropertyChanged notify)
                {
                    _itemKeys.Remove(value);
                    notify.PropertyChanged -= Item_PropertyChanged;
                }
                return true;
            }
        }

        protected void TryToDispose(object item)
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

        protected void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            CollectionChanged?.Invoke(this, e);
        }

        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            TKey key;
            lock (_syncObject)
            {
                if (sender == null || !_itemKeys.TryGetValue(sender, out key)) return;
            }
            OnPropertyChanged($"{InstanceName}[{key}].{e.PropertyName}");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                List<TValue> values;
                lock (_syncObject)
                {
                    values = new List<TValue>(_items.Values);
                    foreach (var key in new List<TKey>(_items.Keys)) InternalRemove(key);
                }
                if (_autoDisposeOnRemove)
                {
                    foreach (var value in values) TryToDispose(value);
                }
                CollectionChanged = null;
            }
            base.Dispose(disposing);
        }
    }
}
