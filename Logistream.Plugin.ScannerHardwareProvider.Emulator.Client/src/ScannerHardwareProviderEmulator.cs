/*
 * Client side of the scanner emulator: mirrors the server-side provider's Name, Comment and IsEnabled,
 * sends the user's edits of them, and sends the text typed into the emulator control to the server
 * side as {"Guid":..., "NewScannedData":"<text>"}, where it becomes a scan of the provider's scanner.
 */
using System;
using System.ComponentModel;

using Logistream.Common.Plugins;
using Logistream.Interaction;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Logistream.Plugin.ScannerHardwareProvider.Emulator.Client
{
    public class ScannerHardwareProviderEmulator : Logistream.Common.ScannerHardwareProvider
    {
        private IClientSideDataTransferDriver _dataTransferDriver;

        public ScannerHardwareProviderEmulator(Guid guid, IPlugin parentPlugin)
            : base(guid, true, $"Scanner Hardware Provider Emulator {guid}", parentPlugin)
        {
        }

        internal void SetTransferDriver(IClientSideDataTransferDriver dataTransferDriver)
        {
            _dataTransferDriver = dataTransferDriver;
            _dataTransferDriver.PluginChangedEvent += _dataTransferDriver_PluginChangedEvent;
            PropertyChangedInternal += ScannerHardwareProviderEmulator_PropertyChangedInternal;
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
        }

        private void ScannerHardwareProviderEmulator_PropertyChangedInternal(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(Name):
                case nameof(Comment):
                case nameof(IsEnabled):
                    Send(new JObject { { nameof(Guid), Guid }, { e.PropertyName, new JValue(GetType().GetProperty(e.PropertyName).GetValue(this)) } });
                    break;
            }
        }

        /// <summary>Sends the text to the server side, which passes it on as a scan.</summary>
        public void SendNewScannedData(string data)
        {
            Send(new JObject { { nameof(Guid), Guid }, { "NewScannedData", data } });
        }

        private void Send(JObject json)
        {
            _dataTransferDriver?.SendPluginChanges(json.ToString(Formatting.Indented));
        }

        public override void SendState() { }
    }
}
