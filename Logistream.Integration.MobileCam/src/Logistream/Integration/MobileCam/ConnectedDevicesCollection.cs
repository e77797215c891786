/*
 * Tracks the devices currently connected, keyed by device id. They can be looked up by id or by
 * the remote network end point of either of a device's two channels, control and media. Adding,
 * removing and clearing are internal, so outside code can only read, count, enumerate and
 * subscribe. A single private lock guards the inner DictionaryCollection, and its
 * CollectionChanged and PropertyChanged events are re-raised from this object.
 */
using Flekosoft.Common;
using Flekosoft.Common.Collection;
using Flekosoft.Common.Logging;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Net;

namespace Logistream.Integration.MobileCam
{
    public class ConnectedDevicesCollection : PropertyChangedErrorNotifyDisposableBase, INotifyCollectionChanged, IEnumerable<EndpointData>
    {
        private readonly DictionaryCollection<string, EndpointData> _internalCollection;
        private readonly object _lockObject;
        /// <summary>
        /// Collection changed event.
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public ConnectedDevicesCollection()
        {
            _internalCollection = new DictionaryCollection<string, EndpointData>(string.Empty, true) { LogLevel = LogRecordLevel.Warn };
            _lockObject = new object();
            _internalCollection.CollectionChanged += new NotifyCollectionChangedEventHandler(_internalCollection_CollectionChanged);
            _internalCollection.PropertyChanged += new PropertyChangedEventHandler(_internalCollection_PropertyChanged);
        }

        private void _internalCollection_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(e.PropertyName);
        }

        /// <summary>
        /// Returns null for an unknown id instead of throwing, because the key is checked before
        /// the indexer is used, under the same lock.
        /// </summary>
        public EndpointData GetConnection(string deviceId)
        {
            lock (_lockObject)
            {
                if (_internalCollection.ContainsKey(deviceId))
                {
                    return _internalCollection[deviceId];
                }
                return null;
            }
        }



        public EndpointData GetConnectionByRemoteEndpoint(EndPoint remoteEndPoint)
        {
            lock (_lockObject)
            {
                foreach (EndpointData endpointData in _internalCollection.AsReadOnly())
                {
                    if (endpointData.ControlProtocolEndpointData.RemoteIpEndPoint != null && endpointData.ControlProtocolEndpointData.RemoteIpEndPoint.Equals(remoteEndPoint))
                    {
                        return endpointData;
                    }
                    if (endpointData.MediaProtocolEndpointData.RemoteIpEndPoint != null && endpointData.MediaProtocolEndpointData.RemoteIpEndPoint.Equals(remoteEndPoint))
                    {
                        return endpointData;
                    }
                }
                return null;
            }
        }
        /// <summary>
        /// Keyed by the endpoint's DeviceId at the moment of adding, and a second endpoint with the
        /// same id is rejected with false rather than replacing the first. DeviceId can still be
        /// set afterwards, and a later change does not move the entry to a new key.
        /// </summary>
        internal bool Add(EndpointData endpointData)
        {
            lock (_lockObject)
            {
                if (!_internalCollection.ContainsKey(endpointData.DeviceId))
                {
                    _internalCollection.Add(endpointData.DeviceId, endpointData);
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Returns false for an unknown id, so callers can tell whether anything was removed.
        /// </summary>
        internal bool Remove(string deviceId)
        {
            lock (_lockObject)
            {
                if (_internalCollection.ContainsKey(deviceId))
                {
                    _internalCollection.Remove(deviceId);
                    return true;
                }
            }
            return false;
        }
        internal void Clear()
        {
            lock (_lockObject)
            {
                _internalCollection.Clear();
            }
        }

        void _internalCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            CollectionChanged?.Invoke(this, e);
        }
        /// <summary>
        /// Read under the lock so it agrees with concurrent Add, Remove and Clear calls.
        /// </summary>
        public int Count
        {
            get
            {
                lock (_lockObject)
                {
                    return _internalCollection.Count;
                }
            }
        }
        /// <summary>
        /// The lock covers only creating the enumerator; the caller iterates after it has been
        /// released.
        /// </summary>
        public IEnumerator<EndpointData> GetEnumerator()
        {
            lock (_lockObject)
            {
                return _internalCollection.AsReadOnly().GetEnumerator();
            }
        }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        /// <summary>
        /// Subscribers are dropped and the inner collection is disposed before the base disposal
        /// runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                CollectionChanged = null;
                _internalCollection.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
