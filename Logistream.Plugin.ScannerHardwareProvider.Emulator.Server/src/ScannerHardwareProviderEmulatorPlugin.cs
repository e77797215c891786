/*
 * Server-side plug-in of the scanner emulator: one provider per scanner, as the SmartphoneConnect
 * provider plug-in does it (the host passes the scanner, the server-side data transfer driver and,
 * optionally, the provider's Guid, which its client side uses too).
 */
using System;
using System.Collections.ObjectModel;
using System.Reflection;

using Logistream.Common.Interfaces;
using Logistream.Interaction;

namespace Logistream.Plugin.ScannerHardwareProvider.Emulator.Server
{
    public class ScannerHardwareProviderEmulatorPlugin : Logistream.Common.Plugins.Plugin
    {
        public ScannerHardwareProviderEmulatorPlugin()
            : base(new Guid("6B0E3C52-5D7A-4F0B-9C2E-3A1D8E4F7B60"),
                typeof(ScannerHardwareProviderEmulator),
                "Scanner emulator",
                "Sends typed text as scanned data",
                false,
                Assembly.GetAssembly(typeof(ScannerHardwareProviderEmulatorPlugin)).GetName().Version)
        {
        }

        protected override object InternalGetInstance(ReadOnlyCollection<object> param)
        {
            IScanner scanner = null;
            IServerSideDataTransferDriver dataTransferDriver = null;
            Guid deviceGuid = Guid.Empty;
            foreach (var o in param)
            {
                if (o is IScanner s)
                    scanner = s;

                if (o is IServerSideDataTransferDriver dtd)
                    dataTransferDriver = dtd;

                if (o is Guid g)
                    deviceGuid = g;
            }

            if (scanner == null || dataTransferDriver == null)
            {
                ArgumentException ex = new ArgumentException($"{this}: InternalGetInstance param must contain instance of {typeof(IServerSideDataTransferDriver)} and instance of {typeof(IScanner)}");
                AppendExceptionLogMessage(ex);
                throw ex;
            }

            if (deviceGuid == Guid.Empty)
            {
                deviceGuid = Guid.NewGuid();
            }

            var hwProv = new ScannerHardwareProviderEmulator(deviceGuid, this, scanner);
            hwProv.SetTransferDriver(dataTransferDriver);
            return hwProv;
        }
    }
}
