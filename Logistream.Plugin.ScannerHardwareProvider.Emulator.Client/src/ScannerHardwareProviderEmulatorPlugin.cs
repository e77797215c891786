/*
 * Client-side plug-in of the scanner emulator: gives the host the client entity for the provider's
 * Guid (the one the server-side provider has) and the emulator control for it.
 */
using System;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Windows.Controls;

using Logistream.Common.Plugins.Windows;
using Logistream.Interaction;

namespace Logistream.Plugin.ScannerHardwareProvider.Emulator.Client
{
    public class ScannerHardwareProviderEmulatorPlugin : WpfControlPlugin
    {
        public ScannerHardwareProviderEmulatorPlugin()
            : base(new Guid("6B0E3C52-5D7A-4F0B-9C2E-3A1D8E4F7B60"),
                typeof(ScannerHardwareProviderEmulator),
                "Scanner emulator",
                "Sends typed text as scanned data",
                true,
                Assembly.GetAssembly(typeof(ScannerHardwareProviderEmulatorPlugin)).GetName().Version)
        {
        }

        protected override object InternalGetInstance(ReadOnlyCollection<object> param)
        {
            IClientSideDataTransferDriver dataTransferDriver = null;
            Guid deviceGuid = Guid.Empty;
            foreach (var o in param)
            {
                if (o is IClientSideDataTransferDriver dtd)
                    dataTransferDriver = dtd;

                if (o is Guid g)
                    deviceGuid = g;
            }

            if (dataTransferDriver == null)
            {
                ArgumentException ex = new ArgumentException($"{this}: InternalGetInstance param must contain instance of {typeof(IClientSideDataTransferDriver)}");
                AppendExceptionLogMessage(ex);
                throw ex;
            }

            if (deviceGuid == Guid.Empty)
            {
                deviceGuid = Guid.NewGuid();
            }

            var hwProv = new ScannerHardwareProviderEmulator(deviceGuid, this);
            hwProv.SetTransferDriver(dataTransferDriver);
            return hwProv;
        }

        protected override ContentControl InternalGetControl(object instance)
        {
            return new EmulatorUserControl { HardwareProvider = (ScannerHardwareProviderEmulator)instance };
        }
    }
}
