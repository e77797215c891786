using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Logistream.Common;
using Logistream.Common.Interfaces;
using Logistream.Interaction;
using Newtonsoft.Json.Linq;
using Xunit;
using MobileCamClient = Logistream.Plugin.ExternalSystem.MobileCam.Client;
using EmulatorClient = Logistream.Plugin.ScannerHardwareProvider.Emulator.Client;
using EmulatorServer = Logistream.Plugin.ScannerHardwareProvider.Emulator.Server;

namespace Tests
{
    /// <summary>The WPF client plug-ins (MobileCam and scanner emulator): their controls need WPF and do not load under Mono; the
    /// entities do, and are joined here the way their plug-ins join them (internal SetTransferDriver).</summary>
    public class WpfPluginsTests
    {
        /// <summary>The two ends of the host's server/client channel: what one end sends the other raises.</summary>
        private class DriverEnd : IClientSideDataTransferDriver, IServerSideDataTransferDriver
        {
            public DriverEnd Other;
            public readonly List<JObject> Sent = new List<JObject>();
            public event EventHandler<StateSyncEventArgs> PluginChangedEvent;
            public void SendPluginChanges(string stateString)
            {
                Sent.Add(JObject.Parse(stateString));
                Other?.Raise(stateString);
            }
            public void Raise(string stateString) => PluginChangedEvent?.Invoke(this, new StateSyncEventArgs(stateString));
        }

        private class TestScanner : Entity, IScanner
        {
            public TestScanner() : base(Guid.NewGuid(), false, "Test scanner") { }
            public EntityCollection<IScanner> ParentCollection => null;
            public IDynamicEntityReference Area => null;
            public IDynamicEntityReference Operator => null;
            public event EventHandler AreaWasResetToDefaultEvent;
            public event EventHandler OperatorWasResetToDefaultEvent;
            public IScannerHardwareProvider HardwareProvider { get; set; }
            public void NewScannedData(ScannedDataEventArgs scannedDataEventArgs) { }
        }

        private static void SetTransferDriver(object entity, object driver) =>
            entity.GetType().GetMethod("SetTransferDriver", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(entity, new[] { driver });

        [Fact]
        public void ScannerEmulator_TextSentByClientSide_IsScanOfServerSideProvider()
        {
            var serverEnd = new DriverEnd();
            var clientEnd = new DriverEnd { Other = serverEnd };
            serverEnd.Other = clientEnd;
            var providerGuid = Guid.NewGuid();
            using (var scanner = new TestScanner())
            using (var serverPlugin = new EmulatorServer.ScannerHardwareProviderEmulatorPlugin())
            using (var server = (ScannerHardwareProvider)serverPlugin.GetInstance(new List<object> { scanner, serverEnd, providerGuid }.AsReadOnly()))
            using (var client = new EmulatorClient.ScannerHardwareProviderEmulator(providerGuid, null))
            {
                SetTransferDriver(client, clientEnd);
                var scans = new List<ScannedDataEventArgs>();
                server.ScannedDataEvent += (s, e) => scans.Add(e);

                server.Name = "Emulator at the dock";
                client.SendNewScannedData("ABC-1");
                server.IsEnabled = false;
                client.SendNewScannedData("ABC-2");

                Assert.Equal("Emulator at the dock", client.Name);
                Assert.False(client.IsEnabled);
                Assert.Equal(new[] { "ABC-1" }, scans.Select(e => e.Data));
                Assert.Throws<ArgumentException>(() => serverPlugin.GetInstance(new List<object> { serverEnd }.AsReadOnly()));
            }
        }

        [Fact]
        public void MobileCamClient_MirrorsServerMessages_AndSendsEditsInServerForm()
        {
            var guid = new Guid("c38da3d3-e972-41fd-b815-fb008801254b");
            var op = Guid.NewGuid().ToString();
            var driver = new DriverEnd();
            using (var client = new MobileCamClient.ExternalSystemMobileCam(guid, null))
            {
                SetTransferDriver(client, driver);
                // Messages in the form the server plug-in's entity writes them
                driver.Raise($"{{'Guid':'{guid}','VideoServerPort':'8082'}}");
                driver.Raise($"{{'Guid':'{guid}','IpAddressList':['127.0.0.1']}}");
                driver.Raise($"{{'Guid':'{guid}','Action':0,'CollectionName':'ConnectedDevices','ChangedItems':[{{'Key':'dev-1','DeviceId':'dev-1'}}]}}");
                driver.Raise($"{{'Guid':'{guid}','ItemName':'EndpointData','Key':'dev-1','Username':'Dock1'}}");
                driver.Raise($"{{'Guid':'{guid}','Action':0,'CollectionName':'MobileCamOperatorSettings','ChangedItems':[{{'Key':'{op}','Operator':'{op}'}}]}}");
                driver.Raise($"{{'Guid':'{guid}','ItemName':'MobileCamOperatorSettings','Key':'{op}','Login':'Dock1'}}");
                driver.Raise($"{{'Guid':'{guid}','ItemName':'MobileCamOperatorSettings','Key':'{op}','Flash':2}}");
                driver.Raise($"{{'Guid':'{guid}','ItemName':'MobileCamOperatorSettings','Key':'{op}','Menu':{{'MenuType':'Menu','Name':'Main','Id':1," +
                             "'Nodes':[{'MenuType':'Event','Name':'Damage','Id':2,'Type':2,'ChoiceList':['box','pallet']}]}}");
                driver.Raise($"{{'Guid':'{Guid.NewGuid()}','Action':1,'CollectionName':'ConnectedDevices','ChangedItems':[{{'Key':'dev-1'}}]}}");

                Assert.Equal("8082", client.VideoServerPort);
                Assert.Equal("127.0.0.1", client.LocalIpList.Single().ToString());
                Assert.Equal("Dock1", client.ConnectedDevices["dev-1"].Username);
                var settings = client.OperatorSettingsCollection[op];
                Assert.Equal(("Dock1", 2), (settings.Login, settings.Flash));
                var ev = (MobileCamClient.Event)settings.Menu.Nodes.Single();
                Assert.Equal(("Damage", 2, "pallet"), (ev.Name, ev.Type, ev.ChoiceList[1]));

                // Edits go back as the server reads them
                client.EventSyncTimeoutMs = 700;
                settings.Password = "secret";
                client.ConnectedDevices["dev-1"].SaveRawFrames = true;
                settings.AddEvent(settings.Menu, "Late");
                ev.Name = "Damaged";
                settings.RemoveMenu(settings.Menu);
                var sent = driver.Sent.Select(j => j.ToString(Newtonsoft.Json.Formatting.None)).ToList();
                Assert.Equal($"{{\"Guid\":\"{guid}\",\"EventSyncTimeoutMs\":700}}", sent[0]);
                Assert.Equal($"{{\"Guid\":\"{guid}\",\"ItemName\":\"MobileCamOperatorSettings\",\"Key\":\"{op}\",\"Password\":\"secret\"}}", sent[1]);
                Assert.Equal($"{{\"Guid\":\"{guid}\",\"ItemName\":\"EndpointData\",\"Key\":\"dev-1\",\"SaveRawFrames\":true}}", sent[2]);
                Assert.Equal("{\"newId\":3,\"newName\":\"Late\",\"parentId\":1}", driver.Sent[3]["AddEvent"].ToString(Newtonsoft.Json.Formatting.None));
                Assert.Equal("Damaged", (string)driver.Sent[4]["Menu"]["Nodes"][0]["Name"]);
                Assert.Equal(new[] { "box", "pallet" }, driver.Sent[4]["Menu"]["Nodes"][0]["ChoiceList"].Values<string>());
                Assert.Equal(op, (string)driver.Sent[5]["RemoveMenu"]["operatorGuid"]);

                // A removal addressed to this entity empties the list
                driver.Raise($"{{'Guid':'{guid}','Action':1,'CollectionName':'ConnectedDevices','ChangedItems':[{{'Key':'dev-1'}}]}}");
                Assert.Empty(client.ConnectedDevices);
            }
        }
    }
}
