using System;
using System.Collections.Generic;
using Flekosoft.Common;
using Flekosoft.Common.Collection;
using Flekosoft.Common.Logging;
using Logistream.Common;
using Logistream.Common.Actions;
using Logistream.Common.Interfaces;

namespace LogistreamHost
{
    /// <summary>The host's collection of one kind of entity, keyed by Guid; new entities are made by the given factory.</summary>
    public class HostEntityCollection<TV> : EntityCollection<TV>
    {
        private readonly Func<Guid, EntityCollection<TV>, TV> _create;

        public HostEntityCollection(string name, Func<Guid, EntityCollection<TV>, TV> create) : base(name)
        {
            _create = create;
        }

        public override void InternalAddNew(Guid guid) => Add(guid, _create(guid, this));

        public override void InternalSilentAddNew(Guid guid) => InternalAdd(guid, _create(guid, this));
    }

    /// <summary>A reference from one entity to another (a scanner's area and operator, an operator's camera).</summary>
    public class DynamicEntityReference : PropertyChangedErrorNotifyDisposableBase, IDynamicEntityReference
    {
        private bool _isStatic = true;
        private Guid _currentEntity;
        private Guid _defaultEntity;
        private int _resetTimeoutMs;

        public bool IsStatic { get => _isStatic; set { if (_isStatic != value) { _isStatic = value; OnPropertyChanged(); } } }
        public Guid CurrentEntity { get => _currentEntity; set { if (_currentEntity != value) { _currentEntity = value; OnPropertyChanged(); } } }
        public Guid DefaultEntity { get => _defaultEntity; set { if (_defaultEntity != value) { _defaultEntity = value; OnPropertyChanged(); } } }
        public int ResetTimeoutMs { get => _resetTimeoutMs; set { if (_resetTimeoutMs != value) { _resetTimeoutMs = value; OnPropertyChanged(); } } }
        public event EventHandler WasResetToDefaultEvent;
    }

    public class HostCamera : Entity, ICamera
    {
        public HostCamera(Guid guid, EntityCollection<ICamera> parentCollection) : base(guid, false, $"Camera {guid}")
        {
            ParentCollection = parentCollection;
        }

        public EntityCollection<ICamera> ParentCollection { get; }
        public string RegistrationString { get; set; }
        public string UnRegistrationString { get; set; }
        public bool CheckRegistrationString(string value) => !string.IsNullOrEmpty(RegistrationString) && RegistrationString == value;
        public bool CheckUnRegistrationString(string value) => !string.IsNullOrEmpty(UnRegistrationString) && UnRegistrationString == value;
    }

    public class HostArea : Entity, IArea
    {
        public HostArea(Guid guid, EntityCollection<IArea> parentCollection) : base(guid, false, $"Area {guid}")
        {
            ParentCollection = parentCollection;
        }

        public EntityCollection<IArea> ParentCollection { get; }
        public ListCollection<string> RegistrationStrings { get; } = new ListCollection<string>("Registration strings");
        public ListCollection<string> UnRegistrationStrings { get; } = new ListCollection<string>("Unregistration strings");
        public ListCollection<Guid> CameraList { get; } = new ListCollection<Guid>("Cameras");
        public bool CheckRegistrationStrings(string value) => RegistrationStrings.Contains(value);
        public bool CheckUnRegistrationStrings(string value) => UnRegistrationStrings.Contains(value);

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                RegistrationStrings.Dispose();
                UnRegistrationStrings.Dispose();
                CameraList.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    public class HostOperator : Entity, IOperator
    {
        private readonly DynamicEntityReference _camera = new DynamicEntityReference();

        public HostOperator(Guid guid, EntityCollection<IOperator> parentCollection) : base(guid, false, $"Operator {guid}")
        {
            ParentCollection = parentCollection;
            _camera.WasResetToDefaultEvent += (s, e) => CameraWasResetToDefaultEvent?.Invoke(this, e);
        }

        public EntityCollection<IOperator> ParentCollection { get; }
        public IDynamicEntityReference Camera => _camera;
        public string RegistrationString { get; set; }
        public string UnRegistrationString { get; set; }
        public bool CheckRegistrationString(string value) => !string.IsNullOrEmpty(RegistrationString) && RegistrationString == value;
        public bool CheckUnRegistrationString(string value) => !string.IsNullOrEmpty(UnRegistrationString) && UnRegistrationString == value;
        public event EventHandler CameraWasResetToDefaultEvent;

        protected override void Dispose(bool disposing)
        {
            if (disposing) _camera.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>A scanner: takes the scans of its hardware provider and dispatches them on the action bus,
    /// as ActionMobileCamScannerData when they come from a phone (they carry its device id), else as ActionScannedData.</summary>
    public class HostScanner : Entity, IScanner
    {
        private readonly DynamicEntityReference _area = new DynamicEntityReference();
        private readonly DynamicEntityReference _operator = new DynamicEntityReference();
        private IScannerHardwareProvider _hardwareProvider;

        public HostScanner(Guid guid, EntityCollection<IScanner> parentCollection) : base(guid, false, $"Scanner {guid}")
        {
            ParentCollection = parentCollection;
            _area.WasResetToDefaultEvent += (s, e) => AreaWasResetToDefaultEvent?.Invoke(this, e);
            _operator.WasResetToDefaultEvent += (s, e) => OperatorWasResetToDefaultEvent?.Invoke(this, e);
        }

        public EntityCollection<IScanner> ParentCollection { get; }
        public IDynamicEntityReference Area => _area;
        public IDynamicEntityReference Operator => _operator;
        public event EventHandler AreaWasResetToDefaultEvent;
        public event EventHandler OperatorWasResetToDefaultEvent;

        public IScannerHardwareProvider HardwareProvider
        {
            get => _hardwareProvider;
            set
            {
                if (_hardwareProvider == value) return;
                if (_hardwareProvider != null) _hardwareProvider.ScannedDataEvent -= HardwareProvider_ScannedDataEvent;
                _hardwareProvider = value;
                if (_hardwareProvider != null) _hardwareProvider.ScannedDataEvent += HardwareProvider_ScannedDataEvent;
                OnPropertyChanged();
            }
        }

        private void HardwareProvider_ScannedDataEvent(object sender, ScannedDataEventArgs e)
        {
            NewScannedData(e);
        }

        public void NewScannedData(ScannedDataEventArgs e)
        {
            if (!IsEnabled) return;
            AppendLogMessage(new LogRecord(DateTime.Now, new List<string> { $"{this}: Scanned data: {e.Data}" }, LogRecordLevel.Info));
            if (string.IsNullOrEmpty(e.DeviceId))
            {
                ActionDispatcher.Instance.DispatchAction(new ActionScannedData(this, e.Data));
                return;
            }

            // The phone's account is the one of its operator (the account's Guid is the operator's Guid).
            var account = Logistream.Integration.MobileCam.MobileCamIntegration.Instance.MobileCamIntegrationServer.Accounts.GetAccountByDeviceId(e.DeviceId);
            var location = e.Location ?? new Location(DateTime.MinValue, 0, 0, 0, 0, 0, 0);
            ActionDispatcher.Instance.DispatchAction(new ActionMobileCamScannerData(this, e.DeviceId, account?.Login, account?.Guid ?? Operator.CurrentEntity, e.MessageId,
                location.DateTime, location.Longitude, location.Latitude, location.Altitude, location.Vertical, location.Bearing, location.Speed, e.Data));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                HardwareProvider = null;
                _area.Dispose();
                _operator.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
