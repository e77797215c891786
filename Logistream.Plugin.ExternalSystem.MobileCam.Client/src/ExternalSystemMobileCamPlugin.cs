using System;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Windows.Controls;

using Logistream.Common;
using Logistream.Common.Plugins.Windows;
using Logistream.Interaction;

namespace Logistream.Plugin.ExternalSystem.MobileCam.Client
{
    public class ExternalSystemMobileCamPlugin : WpfControlPlugin
    {
        private readonly ExternalSystemMobileCam _externalSystem;
        private readonly ExternalSystemMobileCamUserControl _userControl = new ExternalSystemMobileCamUserControl();

        public ExternalSystemMobileCamPlugin() : base(new Guid("99579e95-bebe-410b-80f9-68bc7d815ad0"), typeof(ExternalSystemMobileCam),
            "SmartphoneConnect integration", "Integration with SmartphoneConnect mobile app", true, Assembly.GetAssembly(typeof(ExternalSystemMobileCamPlugin))!.GetName().Version!)
        {
            _externalSystem = new ExternalSystemMobileCam(new Guid("c38da3d3-e972-41fd-b815-fb008801254b"), this);
        }

        protected override object InternalGetInstance(ReadOnlyCollection<object> param)
        {
            CollectionsHolder? collectionHolder = null;
            IClientSideDataTransferDriver? dataTransferDriver = null;

            foreach (object o in param)
            {
                if (o is CollectionsHolder holder)
                    collectionHolder = holder;
                if (o is IClientSideDataTransferDriver driver)
                    dataTransferDriver = driver;
            }

            if (collectionHolder == null || dataTransferDriver == null)
            {
                ArgumentException exception = new($"{this}: InternalGetInstance param must contain instance of {typeof(IClientSideDataTransferDriver)} and instance of {typeof(CollectionsHolder)}");
                AppendExceptionLogMessage(exception);
                throw exception;
            }
            _externalSystem.SetCollections(collectionHolder);
            _externalSystem.SetTransferDriver(dataTransferDriver);
            return _externalSystem;
        }

        protected override ContentControl InternalGetControl(object instance)
        {
            _userControl.ExternalSystem = (ExternalSystemMobileCam)instance;
            return _userControl;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _externalSystem.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
