/*
 * Keeps the known accounts keyed by their Guid and lets callers find one by login or by the device
 * id of its attached endpoint. Every read and write takes one private lock object. The inner
 * DictionaryCollection's CollectionChanged and PropertyChanged events are re-raised from this
 * object, so listeners subscribe here only. Lookups by login or device id scan all accounts in the
 * order the inner collection yields them and return the first match, so their cost grows with the
 * account count.
 */
using Flekosoft.Common;
using Flekosoft.Common.Collection;
using Flekosoft.Common.Logging;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace Logistream.Integration.MobileCam
{
    public class AccountsCollection : PropertyChangedErrorNotifyDisposableBase, INotifyCollectionChanged, IEnumerable<KeyValuePair<Guid, AccountData>>
    {
        /// <summary>
        /// Owned by this collection: the forwarded events come from it, and Dispose disposes it.
        /// </summary>
        private readonly DictionaryCollection<Guid, AccountData> _internalCollection;
        private readonly object _lockObject;
        /// <summary>
        /// Collection changed event.
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public AccountsCollection()
        {
            _internalCollection = new DictionaryCollection<Guid, AccountData>(string.Empty, true) { LogLevel = LogRecordLevel.Warn };
            _lockObject = new object();
            _internalCollection.CollectionChanged += new NotifyCollectionChangedEventHandler(_internalCollection_CollectionChanged);
            _internalCollection.PropertyChanged += new PropertyChangedEventHandler(_internalCollection_PropertyChanged);
        }

        private void _internalCollection_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(e.PropertyName);
        }
        /// <summary>
        /// string.Equals compares ordinally and case-sensitively, and a null login matches an
        /// account whose Login is null. Returns null when nothing matches.
        /// </summary>
        public AccountData GetAccount(string login)
        {
            lock (_lockObject)
            {
                foreach (AccountData accountData in _internalCollection.AsReadOnly())
                {
                    if (string.Equals(accountData.Login, login))
                    {
                        return accountData;
                    }
                }
                return null;
            }
        }
        /// <summary>
        /// Accounts without an EndpointData, i.e. not logged on, are skipped. Returns null when no
        /// logged-on account has that device id.
        /// </summary>
        public AccountData GetAccountByDeviceId(string deviceId)
        {
            lock (_lockObject)
            {
                foreach (AccountData accountData in _internalCollection.AsReadOnly())
                {
                    if (accountData.EndpointData != null && accountData.EndpointData.DeviceId == deviceId)
                    {
                        return accountData;
                    }
                }
                return null;
            }
        }
        /// <summary>
        /// Returns false and keeps the stored account when one with the same Guid is already
        /// present. The key check and the insert run under one lock, so two concurrent Adds of the
        /// same Guid cannot both succeed.
        /// </summary>
        public bool Add(AccountData accountData)
        {
            lock (_lockObject)
            {
                if (!_internalCollection.ContainsKey(accountData.Guid))
                {
                    _internalCollection.Add(accountData.Guid, accountData);
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Matches by Guid only, so a different AccountData instance with the same Guid removes the
        /// stored one.
        /// </summary>
        public bool Remove(AccountData accountData)
        {
            lock (_lockObject)
            {
                if (_internalCollection.ContainsKey(accountData.Guid))
                {
                    _internalCollection.Remove(accountData.Guid);
                    return true;
                }
            }
            return false;
        }
        public bool Remove(Guid accountGuid)
        {
            lock (_lockObject)
            {
                if (_internalCollection.ContainsKey(accountGuid))
                {
                    _internalCollection.Remove(accountGuid);
                    return true;
                }
            }
            return false;
        }

        void _internalCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            CollectionChanged?.Invoke(this, e);
        }
        public IEnumerator<KeyValuePair<Guid, AccountData>> GetEnumerator()
        {
            lock (_lockObject)
            {
                // The accounts are copied into a list while the lock is held, so the caller
                // iterates a snapshot that later Add or Remove calls do not change.
                return _internalCollection.AsReadOnly().Select(a => new KeyValuePair<Guid, AccountData>(a.Guid, a)).ToList().GetEnumerator();
            }
        }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        /// <summary>
        /// Clearing the event drops all subscribers before the inner collection is disposed.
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
