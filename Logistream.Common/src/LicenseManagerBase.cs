/*
 * Base for license managers. It keeps licenses keyed by string in an editable collection that
 * callers see read-only, along with a demo-mode flag, a computer id and an overall expiry. Setters
 * are limited to derived or same-assembly code, and subclasses decide how AddLicense parses a
 * license string and fills the collection.
 */
using System;
using System.Collections.ObjectModel;
using Flekosoft.Common;
using Flekosoft.Common.Collection;
using Logistream.Common.Interfaces;

namespace Logistream.Common
{
    public abstract class LicenseManagerBase : PropertyChangedErrorNotifyDisposableBase, ILicenseManager
    {
        public ReadOnlyCollection<IEntityLicense> EntityLicenses => EntityLicensesEditable.AsReadOnly();
        /// <summary>
        /// Removing a license from this collection also disposes it, because autoDisposeOnRemove is
        /// set.
        /// </summary>
        protected readonly DictionaryCollection<string, IEntityLicense> EntityLicensesEditable =
            new DictionaryCollection<string, IEntityLicense>("Licenses", autoDisposeOnRemove: true);

        private bool _isDemoMode;
        public bool IsDemoMode
        {
            get => _isDemoMode;
            protected internal set
            {
                if (_isDemoMode != value)
                {
                    _isDemoMode = value;
                    OnPropertyChanged(nameof(IsDemoMode));
                }
            }
        }

        /// <inheritdoc />
        // ReSharper disable once AutoPropertyCanBeMadeGetOnly.Global
        public string ComputerId { get; protected internal set; }
        private DateTime _validUntil;
        /// <inheritdoc />
        public DateTime ValidUntil
        {
            get => _validUntil;
            protected internal set
            {
                // PropertyChanged fires only when the value differs, as with IsDemoMode.
                if (_validUntil != value)
                {
                    _validUntil = value;
                    OnPropertyChanged(nameof(ValidUntil));
                }
            }
        }

        public abstract void AddLicense(string license);
        
        protected LicenseManagerBase()
        {
        }
    }
}
