/*
 * Supplies the plugin that creates ScannerHardwareProviderMobileCam instances, handing the base
 * Plugin a fixed plugin Guid, the provider type, display name, description, a false flag and this
 * assembly's version. InternalGetInstance walks the untyped parameter collection, picking out a
 * scanner, a server-side data transfer driver and an optional device Guid. It logs and throws if
 * either required object is missing. It then builds the provider and attaches the driver before
 * returning it.
 */
using System;
using System.Collections.ObjectModel;
using System.Reflection;

using Logistream.Common;
using Logistream.Common.Interfaces;
using Logistream.Common.Plugins;
using Logistream.Interaction;


namespace Logistream.Plugin.ExternalSystem.MobileCam.Server
{
    /// <summary>Represents ScannerHardwareProviderMobileCam Plugin.</summary>
    /// <seealso cref="Logistream.Common.Plugins.Plugin" />
    public class ScannerHardwareProviderMobileCamPlugin : Logistream.Common.Plugins.Plugin
    {
        /// <summary>Initializes a new instance of the <see cref="ScannerHardwareProviderMobileCamPlugin"/> class.</summary>
        public ScannerHardwareProviderMobileCamPlugin()
            : base(new Guid("C8209687-8361-4BD6-B41B-891F0047B9D7"),
                typeof(ScannerHardwareProviderMobileCam),
                $"SmartphoneConnect hardware provider",
                $"Receives scanned data from SmartphoneConnect mobile app",
                false,
                Assembly.GetAssembly(typeof(ScannerHardwareProviderMobileCamPlugin)).GetName().Version)
        {
        }

        /// <summary>Get instance of ScannerHardwareProviderMobileCam</summary>
        protected override object InternalGetInstance(ReadOnlyCollection<object> param)
        {
            IScanner scanner = null;
            IServerSideDataTransferDriver dataTransferDriver = null;
            Guid deviceGuid = Guid.Empty;
            // Items are matched by type, not position, so order does not matter; if several items
            // share a type the last one wins, and one object implementing both interfaces fills
            // both slots.
            foreach (var o in param)
            {
                var s = o as IScanner;
                if (s != null)
                    scanner = s;

                var dtd = o as IServerSideDataTransferDriver;
                if (dtd != null)
                    dataTransferDriver = dtd;

                if (o is Guid)
                {
                    deviceGuid = (Guid)o;
                }
            }

            // Both checks use the same message naming both required types, and each exception is
            // logged through the base class before it is thrown.
            if (scanner == null)
            {
                ArgumentException ex = new ArgumentException($"{this}: InternalGetInstance param must contain instance of {typeof(IServerSideDataTransferDriver)} and instance of {typeof(IScanner)}");
                AppendExceptionLogMessage(ex);
                throw ex;
            }
            if (dataTransferDriver == null)
            {
                ArgumentException ex = new ArgumentException($"{this}: InternalGetInstance param must contain instance of {typeof(IServerSideDataTransferDriver)} and instance of {typeof(IScanner)}");
                AppendExceptionLogMessage(ex);
                throw ex;
            }

            // Passing no Guid, or passing Guid.Empty, gives the provider a new random id, so its
            // id differs on each call unless the caller supplies one.
            if (deviceGuid == Guid.Empty)
            {
                deviceGuid = Guid.NewGuid();
            }

            var hwProv = new ScannerHardwareProviderMobileCam(deviceGuid, this, scanner);
            // The driver is attached before the provider is returned, so callers never receive a
            // provider without its driver.
            hwProv.SetTransferDriver(dataTransferDriver);
            return hwProv;
        }
    }
}
