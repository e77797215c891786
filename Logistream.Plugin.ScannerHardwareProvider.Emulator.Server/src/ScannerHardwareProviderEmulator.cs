/*
 * Server side of the scanner emulator: a scanner hardware provider whose scans are the texts its
 * client side sends ({"Guid":..., "NewScannedData":"<text>"}). Name, Comment and IsEnabled are
 * synchronized with the client side.
 */
using System;
using System.ComponentModel;
using System.Reflection;

using Logistream.Common.Interfaces;
using Logistream.Common.Plugins;
using Logistream.Interaction;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Logistream.Plugin.ScannerHardwareProvider.Emulator.Server
{
    public class ScannerHardwareProviderEmulator : Logistream.Common.ScannerHardwareProvider
    {
        private IServerSideDataTransferDriver _dataTransferDriver;

        internal ScannerHardwareProviderEmulator(Guid guid, IPlugin parentPlugin, IScanner scanner)
            : base(guid, false, $"Scanner Hardware Provider Emulator {guid}", parentPlugin)
        {
        }

        internal void SetTransferDriver(IServerSideDataTransferDriver dataTransferDriver)
        {
            _dataTransferDriver = dataTransferDriver;
            _dataTransferDriver.PluginChangedEvent += _dataTransferDriver_PluginChangedEvent;

            PropertyChanged += ScannerHardwareProviderEmulator_PropertyChanged;
        }

        private void ScannerHardwareProviderEmulator_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            SendProperty(e.PropertyName);
        }

        private void SendProperty(string propertyName)
        {
            if (_dataTransferDriver == null)
                return;

            var json = new JObject { { nameof(Guid), Guid } };

            switch (propertyName)
            {
                case nameof(Name):
                case nameof(Comment):
                case nameof(IsEnabled):
                    PropertyInfo propertyInfo = GetType().GetProperty(propertyName);
                    json.Add(propertyName, new JValue(propertyInfo.GetValue(this)));
                    break;
            }

            _dataTransferDriver.SendPluginChanges(json.ToString(Formatting.Indented));
        }

        public override void SendState()
        {
            SendProperty(nameof(Name));
            SendProperty(nameof(Comment));
            SendProperty(nameof(IsEnabled));
        }

        private void _dataTransferDriver_PluginChangedEvent(object sender, StateSyncEventArgs e)
        {
            JObject json = JObject.Parse(e.StateString);
            if (!json.ContainsKey(nameof(Guid)))
                return;

            if ((Guid)json.GetValue(nameof(Guid)) != Guid)
                return;

            CheckAndUpdateProperty(json, nameof(Name));
            CheckAndUpdateProperty(json, nameof(Comment));
            CheckAndUpdateProperty(json, nameof(IsEnabled));

            if (json.ContainsKey("NewScannedData"))
            {
                SendNewScannedDataInternal((string)json.GetValue("NewScannedData"));
            }
        }
    }
}
