using System;
using System.Collections.ObjectModel;
using System.Reflection;

using Logistream.Common;
using Logistream.Interaction;

namespace Logistream.Plugin.ExternalSystem.Alvezo.Server
{
    /// <summary>Represents the server side ExternalSystemAlvezo Plugin.</summary>
    public class ExternalSystemAlvezoPlugin : Logistream.Common.Plugins.Plugin
    {
        private readonly ExternalSystemAlvezo _externalSystem;

        public ExternalSystemAlvezoPlugin() : base(new Guid("5b0c2a4e-7f1d-4c8e-9a53-2f7e1d6b8c41"), typeof(ExternalSystemAlvezo),
            "Alvezo integration", "Sends scans and SmartphoneConnect events to video management servers", false, Assembly.GetAssembly(typeof(ExternalSystemAlvezoPlugin)).GetName().Version)
        {
            _externalSystem = new ExternalSystemAlvezo(new Guid("0d3f6c1a-94b2-4e57-8a1e-6c2b9f4d7e30"), this);
        }

        protected override object InternalGetInstance(ReadOnlyCollection<object> param)
        {
            CollectionsHolder collectionHolder = null;
            IServerSideDataTransferDriver dataTransferDriver = null;

            foreach (object o in param)
            {
                if (o is CollectionsHolder holder)
                    collectionHolder = holder;
                if (o is IServerSideDataTransferDriver driver)
                    dataTransferDriver = driver;
            }

            if (collectionHolder == null || dataTransferDriver == null)
            {
                ArgumentException exception = new ArgumentException($"{this}: InternalGetInstance param must contain instance of {typeof(IServerSideDataTransferDriver)} and instance of {typeof(CollectionsHolder)}");
                AppendExceptionLogMessage(exception);
                throw exception;
            }
            _externalSystem.SetCollections(collectionHolder);
            _externalSystem.SetTransferDriver(dataTransferDriver);
            return _externalSystem;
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
