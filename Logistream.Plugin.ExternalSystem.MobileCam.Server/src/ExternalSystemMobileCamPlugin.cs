using System;
using System.Collections.ObjectModel;
using System.Reflection;

using Logistream.Common;
using Logistream.Common.Plugins;
using Logistream.Interaction;


namespace Logistream.Plugin.ExternalSystem.MobileCam.Server
{
    /// <summary>Represents the server side of the SmartphoneConnect integration plugin.</summary>
    /// <seealso cref="Logistream.Common.Plugins.Plugin" />
    public class ExternalSystemMobileCamPlugin : Logistream.Common.Plugins.Plugin
    {
        private ExternalSystemMobileCam _externalSystem;

        /// <summary>Initializes a new instance of the <see cref="ExternalSystemMobileCamPlugin"/> class.</summary>
        public ExternalSystemMobileCamPlugin()
            : base(new Guid("99579e95-bebe-410b-80f9-68bc7d815ad0"),
                typeof(ExternalSystemMobileCam),
                "SmartphoneConnect integration",
                "Integration with SmartphoneConnect mobile app",
                false,
                Assembly.GetAssembly(typeof(ExternalSystemMobileCamPlugin)).GetName().Version)
        {
        }

        /// <summary>Get the instance of ExternalSystemMobileCam; it is created on the first call.</summary>
        protected override object InternalGetInstance(ReadOnlyCollection<object> param)
        {
            CollectionsHolder collectionsHolder = null;
            IServerSideDataTransferDriver dataTransferDriver = null;
            foreach (var o in param)
            {
                if (o is CollectionsHolder holder)
                    collectionsHolder = holder;

                if (o is IServerSideDataTransferDriver driver)
                    dataTransferDriver = driver;
            }

            if (collectionsHolder == null || dataTransferDriver == null)
            {
                ArgumentException ex = new ArgumentException($"{this}: InternalGetInstance param must contain instance of {typeof(IServerSideDataTransferDriver)} and instance of {typeof(CollectionsHolder)}");
                AppendExceptionLogMessage(ex);
                throw ex;
            }

            if (_externalSystem == null)
            {
                _externalSystem = new ExternalSystemMobileCam(new Guid("c38da3d3-e972-41fd-b815-fb008801254b"), this);
                _externalSystem.SetCollections(collectionsHolder);
                _externalSystem.SetTransferDriver(dataTransferDriver);
            }
            return _externalSystem;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _externalSystem?.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
