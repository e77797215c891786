/*
 * An observable license record for one entity type: a name, an expiry date, a maximum instance
 * count and the number of instances in use. Each setter raises PropertyChanged only when the value
 * actually changes. Sentinels mark no limit, DateTime.MinValue for ValidUntil and -1 for
 * MaxInstancesAmount, and both are the defaults. Nothing here compares InstancesUsed with the
 * maximum or ValidUntil with the clock.
 */
using System;
using Flekosoft.Common;
using Logistream.Common.Interfaces;

namespace Logistream.Common
{
    public class EntityLicense : PropertyChangedErrorNotifyDisposableBase, IEntityLicense
    {
        /// <summary>
        /// Code checking expiry must test for this sentinel first, since DateTime.MinValue would
        /// otherwise read as long past.
        /// </summary>
        public static DateTime ValidUntilInfinite { get; } = DateTime.MinValue;
        /// <summary>
        /// Check this sentinel before comparing counts: InstancesUsed 3 with MaxInstancesAmount -1
        /// means within limits, yet a plain 3 &lt;= -1 test would fail.
        /// </summary>
        public static int MaxInstancesUnlimited { get; } = -1;
        
        private DateTime _validUntil = ValidUntilInfinite;
        public DateTime ValidUntil
        {
            get { return _validUntil; }
            set
            {
                if (_validUntil != value)
                {
                    _validUntil = value;
                    OnPropertyChanged(nameof(ValidUntil));
                }

            }
        }

        private string _entityType;
        /// <inheritdoc />
        public string EntityType
        {
            get { return _entityType; }
            set
            {
                if (_entityType != value)
                {
                    _entityType = value;
                    OnPropertyChanged(nameof(EntityType));
                }

            }
        }

        private string _name = string.Empty;

        public string Name
        {
            get => _name;
            set
            {
                if (_name != value)
                {
                    _name = value;
                    OnPropertyChanged(nameof(Name));
                }
            }
        }

        private int _maxInstancesAmount = MaxInstancesUnlimited;

        public int MaxInstancesAmount
        {
            get => _maxInstancesAmount;
            set
            {
                if (_maxInstancesAmount != value)
                {
                    _maxInstancesAmount = value;
                    OnPropertyChanged(nameof(MaxInstancesAmount));
                }
            }
        }

        private int _instancesUsed;
        public int InstancesUsed
        {
            get => _instancesUsed;
            set
            {
                if (_instancesUsed != value)
                {
                    _instancesUsed = value;
                    OnPropertyChanged(nameof(InstancesUsed));
                }
            }
        }

        public EntityLicense()
        {
            
        }
    }
}
