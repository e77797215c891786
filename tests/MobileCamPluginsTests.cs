using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Logistream.Common.Actions;
using Logistream.Integration.MobileCam;
using Logistream.Integration.MobileCam.Interaction;
using Logistream.Integration.MobileCam.Interaction.Frames;
using Logistream.Integration.MobileCam.VideoClient;
using Logistream.Plugin.ExternalSystem.MobileCam.Server;
using LogistreamHost;
using Newtonsoft.Json.Linq;
using PhoneStandIn;
using Xunit;
using static Tests.TestHelpers;

namespace Tests
{
    /// <summary>
    /// The host example joining the SmartphoneConnect server plug-ins (plain phone and video servers on free ports, written to the
    /// external system's settings file before it loads), its data-transfer driver writing into Lines, and a handler
    /// recording every action of the bus. One per process: the phone server is a process-wide singleton.
    /// </summary>
    public class MobileCamPluginsFixture : IDisposable, IActionHandler
    {
        public const string ExternalSystemGuid = "c38da3d3-e972-41fd-b815-fb008801254b";
        public readonly int ControlPort = FreePort(), MediaPort = FreePort(), VideoPort = FreePort();
        public readonly BlockingCollection<JObject> Lines = new BlockingCollection<JObject>();
        public readonly BlockingCollection<IAction> Actions = new BlockingCollection<IAction>();
        public readonly Guid ScannerGuid = Guid.NewGuid(), ProviderGuid = Guid.NewGuid();
        public readonly string DataFolder;
        public readonly List<string> Files = new List<string>();
        public readonly ConsoleDataTransferDriver Driver;
        public readonly Host Host;

        public MobileCamPluginsFixture()
        {
            // the data folder as the plug-ins take it
            DataFolder = AppDomain.CurrentDomain.BaseDirectory;
            if (DataFolder.ToLower().Contains("test") || DataFolder.ToLower().Contains("dotnet")) DataFolder = Path.GetTempPath();
            DataFolder = Path.Combine(DataFolder, "Data", "MobileCamIntegration");
            Directory.CreateDirectory(Path.Combine(DataFolder, "ExternalSystemMobileCam"));
            File.WriteAllText(Path.Combine(DataFolder, "ExternalSystemMobileCam", ExternalSystemGuid + ".xml"),
                $"<ExternalSystemMobileCam><Comment>from file</Comment><ControlProtocolPort>{ControlPort}</ControlProtocolPort><MediaProtocolPort>{MediaPort}</MediaProtocolPort>" +
                $"<VideoServerPort>{VideoPort}</VideoServerPort><MobileCamUseEncryption>False</MobileCamUseEncryption><VideoServerUseEncryption>False</VideoServerUseEncryption>" +
                "<EventSyncTimeoutMs>0</EventSyncTimeoutMs></ExternalSystemMobileCam>");

            ActionDispatcher.Instance.Subscribe(this);
            Driver = new ConsoleDataTransferDriver(new LineWriter(Lines));
            var settings = new HostSettings();
            settings.Scanners.Add(new HostSettings.ScannerEntry { Guid = ScannerGuid, Name = "Phone scanner", ProviderPlugin = new Guid("C8209687-8361-4BD6-B41B-891F0047B9D7"), ProviderGuid = ProviderGuid });
            Host = new Host(settings, Driver, new List<Logistream.Common.Plugins.Plugin> { new ExternalSystemMobileCamPlugin(), new ScannerHardwareProviderMobileCamPlugin() });
            Host.Start();
        }

        public ExternalSystemMobileCam ExternalSystem => Host.Instances.OfType<ExternalSystemMobileCam>().Single();

        public void HandleAction(IAction action) => Actions.Add(action);

        public void Dispose()
        {
            ActionDispatcher.Instance.Unsubscribe(this);
            Host.Dispose();
            MobileCamIntegration.Instance.MobileCamIntegrationServer.Stop();
            Files.Add(Path.Combine(DataFolder, "ScannerHardwareProviderMobileCam", ScannerGuid + ".xml"));
            Files.ForEach(File.Delete);
        }
    }

    public class MobileCamPluginsTests : IClassFixture<MobileCamPluginsFixture>
    {
        private readonly MobileCamPluginsFixture _f;

        public MobileCamPluginsTests(MobileCamPluginsFixture fixture)
        {
            _f = fixture;
            while (_f.Actions.TryTake(out _)) { }
        }

        private JObject TakeLine(string property, int timeoutMs = 5000) => Take(_f.Lines, l => l[property] != null, timeoutMs);

        private void Send(string json) => _f.Driver.RaisePluginChanged(json);

        private void SendOperator(HostOperator oper, string properties) =>
            Send($"{{\"Guid\":\"{MobileCamPluginsFixture.ExternalSystemGuid}\",\"ItemName\":\"MobileCamOperatorSettings\",\"Key\":\"{oper.Guid}\",{properties}}}");

        private HostOperator AddOperator()
        {
            var guid = Guid.NewGuid();
            _f.Files.Add(Path.Combine(_f.DataFolder, "Operators", guid + ".xml"));
            return _f.Host.AddOperator(new HostSettings.OperatorEntry { Guid = guid, Name = "Op" + guid.ToString("N").Substring(0, 8) });
        }

        /// <summary>Gives the operator a menu (menu 1 holding event 2) by JSON and logs a phone in with its account.</summary>
        private Phone LogIn(HostOperator oper, string device, out JObject login)
        {
            SendOperator(oper, "\"AddMenu\":{\"newId\":1,\"newName\":\"Main\",\"operatorGuid\":\"" + oper.Guid + "\"}");
            SendOperator(oper, "\"AddEvent\":{\"newId\":2,\"newName\":\"Damage\",\"parentId\":1}");
            var phone = new Phone("127.0.0.1", _f.ControlPort, false, oper.Name, oper.Name + "pass", device) { Output = null };
            login = phone.LogIn(phone.ConnectControl());
            Assert.True(phone.ConnectMedia());
            return phone;
        }

        [Fact]
        public void ExternalSystemStartsItsServersWithTheSettingsOfItsFileAndSavesChanges()
        {
            var system = _f.ExternalSystem;
            Assert.Equal(new Guid(MobileCamPluginsFixture.ExternalSystemGuid), system.Guid);
            Assert.True(system.IsMobileCamServerStarted && system.IsVideoServerStarted);
            Assert.Equal(new[] { _f.ControlPort.ToString(), _f.MediaPort.ToString(), _f.VideoPort.ToString(), "from file" },
                new[] { system.ControlProtocolPort, system.MediaProtocolPort, system.VideoServerPort, system.Comment });

            Send($"{{\"Guid\":\"{MobileCamPluginsFixture.ExternalSystemGuid}\",\"Comment\":\"changed\",\"VideoServerPollFailLimit\":5}}");
            var file = File.ReadAllText(Path.Combine(_f.DataFolder, "ExternalSystemMobileCam", MobileCamPluginsFixture.ExternalSystemGuid + ".xml"));
            Assert.Contains("<Comment>changed</Comment>", file);
            Assert.Contains("<VideoServerPollFailLimit>5</VideoServerPollFailLimit>", file);
        }

        [Fact]
        public void OperatorsBecomeAccountsAndPhoneGetsMenuAndButtons()
        {
            var oper = AddOperator();
            Assert.NotNull(Take(_f.Lines, l => (string)l["CollectionName"] == "MobileCamOperatorSettings" && (string)l["ChangedItems"][0]["Key"] == oper.Guid.ToString()));
            Assert.True(File.Exists(Path.Combine(_f.DataFolder, "Operators", oper.Guid + ".xml")));
            SendOperator(oper, "\"Disconnect\":3");

            var phone = LogIn(oper, "phone-accounts", out var login);
            Assert.Equal("login", (string)login["command"]);
            Assert.Equal("Main", (string)login["events"]["name"]);
            Assert.Equal("Damage", (string)login["events"]["list"][0]["name"]);
            Assert.Equal(3, (int)login["buttons"]["disconnect"]);
            LogOut(phone);

            _f.Host.Operators.Remove(oper.Guid);
            using (phone = new Phone("127.0.0.1", _f.ControlPort, false, oper.Name, oper.Name + "pass", "phone-accounts") { Output = null })
                Assert.Equal("User doesn't exist", (string)phone.LogIn(phone.ConnectControl())["error"]);

            oper = AddOperator(); // a reset of the operators removes their accounts too
            _f.Host.Operators.Clear();
            using (phone = new Phone("127.0.0.1", _f.ControlPort, false, oper.Name, oper.Name + "pass", "phone-accounts") { Output = null })
                Assert.Equal("User doesn't exist", (string)phone.LogIn(phone.ConnectControl())["error"]);
        }

        [Fact]
        public void ClientJsonChangesSettingsServersOperatorsAndSendsEvents()
        {
            var system = _f.ExternalSystem;
            Send($"{{\"Guid\":\"{MobileCamPluginsFixture.ExternalSystemGuid}\",\"VideoServerStop\":true}}");
            Assert.False(system.IsVideoServerStarted);
            Send($"{{\"Guid\":\"{MobileCamPluginsFixture.ExternalSystemGuid}\",\"VideoServerStart\":true}}");
            Assert.True(system.IsVideoServerStarted);

            var oper = AddOperator();
            var settings = system.OperatorSettingsCollection[oper.Guid];
            SendOperator(oper, "\"Login\":\"new\",\"Password\":\"secret\",\"IsAdmin\":true,\"BarcodeString\":\"B1\",\"Flash\":0");
            Assert.Equal(new object[] { "new", "secret", true, "B1", 0 },
                new object[] { settings.AccountData.Login, settings.AccountData.Password, settings.AccountData.IsAdmin, settings.AccountData.BarcodeString, settings.AccountData.ButtonsState.flash });

            SendOperator(oper, "\"Menu\":{\"MenuType\":\"Menu\",\"Name\":\"Root\",\"Id\":1,\"Nodes\":[{\"MenuType\":\"Menu\",\"Name\":\"Sub\",\"Id\":2,\"Nodes\":[" +
                "{\"MenuType\":\"Event\",\"Name\":\"Pick\",\"Id\":3,\"Type\":2,\"ChoiceList\":[\"a\",\"b\"]}]}]}");
            var choice = (Logistream.Integration.MobileCam.Json.EventChoice)((Logistream.Integration.MobileCam.Json.Menu)settings.AccountData.Menu.list[0]).list[0];
            Assert.Equal(new[] { "a", "b" }, choice.choice);
            SendOperator(oper, "\"AddEvent\":{\"newId\":4,\"newName\":\"Note\",\"parentId\":2}");
            Assert.Equal(2, ((Logistream.Integration.MobileCam.Json.Menu)settings.AccountData.Menu.list[0]).list.Count);
            SendOperator(oper, "\"RemoveMenu\":{\"parentId\":1,\"id\":2}");
            Assert.Empty(settings.AccountData.Menu.list);

            Send($"{{\"Guid\":\"{MobileCamPluginsFixture.ExternalSystemGuid}\",\"SendEvent\":{{\"Id\":7,\"DeviceId\":\"d\",\"Login\":\"new\",\"OperatorGuid\":\"{oper.Guid}\",\"Type\":\"simple\",\"Name\":\"n\",\"Value\":\"v\"," +
                "\"Location.DateTime\":\"2026-01-01T00:00:00\",\"Location.Longitude\":1,\"Location.Latitude\":2,\"Location.Altitude\":0,\"Location.Vertical\":0,\"Location.Bearing\":0,\"Location.Speed\":0}}");
            var action = (ActionMobileCamEvent)Take(_f.Actions, a => a is ActionMobileCamEvent);
            Assert.Equal(new object[] { 7u, oper.Guid, "n", 2f }, new object[] { action.Id, action.Operator, action.Name, action.Latitude });

            system.SendState();
            Assert.NotNull(Take(_f.Lines, l => (string)l["Key"] == oper.Guid.ToString() && (string)l["Login"] == "new"));
            Assert.NotNull(TakeLine("IpAddressList", 3000));
            _f.Host.Operators.Remove(oper.Guid);
        }

        [Fact]
        public void PhoneEventAndLocationBecomeActionsThatWaitForEventStart()
        {
            var oper = AddOperator();
            var phone = LogIn(oper, "phone-events", out _);
            var raw = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RawFrames");
            _f.ExternalSystem.EventSyncTimeoutMs = 2000;
            try
            {
                Send($"{{\"Guid\":\"{MobileCamPluginsFixture.ExternalSystemGuid}\",\"ItemName\":\"EndpointData\",\"Key\":\"{phone.DeviceId}\",\"SaveRawFrames\":true}}");
                Assert.True(MobileCamIntegration.Instance.MobileCamIntegrationServer.ConnectedDevices.GetConnection(phone.DeviceId).MediaProtocolEndpointData.SaveRawFrames);

                phone.SendEvent(2, 0, null);
                phone.SendLocation(50f, 8f);
                var ev = (ActionMobileCamEvent)Take(_f.Actions, a => a is ActionMobileCamEvent);
                Assert.Equal(new object[] { phone.DeviceId, oper.Guid, "Damage" }, new object[] { ev.DeviceId, ev.Operator, ev.Name });
                var started = Stopwatch.StartNew();
                Thread.Sleep(200); // the packet's wait has begun
                ActionDispatcher.Instance.DispatchAction(new ActionEventStart(this, ev.DeviceId, ev.Id));
                var location = (ActionMobileCamLocation)Take(_f.Actions, a => a.GetType() == typeof(ActionMobileCamLocation));
                Assert.True(started.ElapsedMilliseconds < 1500);
                Assert.Equal(50f, location.Latitude);

                started.Restart(); // nothing starts an event for the location: the next packet waits the whole timeout
                phone.SendEvent(2, 0, null);
                Assert.NotNull(Take(_f.Actions, a => a is ActionMobileCamEvent));
                Assert.True(started.ElapsedMilliseconds >= 1800);

                oper.IsEnabled = false; // a disabled operator's events give no action
                Assert.True(phone.WaitAck(phone.SendEvent(2, 0, null)));
                Assert.Null(Take(_f.Actions, a => a is ActionMobileCamEvent, 500));
            }
            finally
            {
                _f.ExternalSystem.EventSyncTimeoutMs = 0;
                LogOut(phone);
                _f.Host.Operators.Remove(oper.Guid);
                if (Directory.Exists(raw)) Directory.Delete(raw, true);
            }
        }

        [Fact]
        public void PhoneFramesAndLoginsReachVideoClients()
        {
            var oper = AddOperator();
            var cameraEvents = new BlockingCollection<string>();
            var frames = new BlockingCollection<Frame>();
            using (var client = new MobileCamVideoClient(null) { RemoteTcpPort = _f.VideoPort, ClientName = "viewer" })
            {
                client.CameraConnectedEvent += (s, e) => cameraEvents.Add("connected");
                client.CameraDisconnectedEvent += (s, e) => cameraEvents.Add("disconnected");
                client.NewDataPacketEvent += (s, e) => frames.Add(e.Frame);
                client.UseEncryption = false;
                Assert.True(WaitFor(() => client.IsConnected));
                var deviceId = Phone.Hex(System.Security.Cryptography.SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes("phone-frames")));
                Assert.Equal(ResultCode.Ok, client.StartFrameStream(deviceId));

                var phone = LogIn(oper, "phone-frames", out _);
                Assert.Equal("connected", Take(cameraEvents, e => true));
                phone.SendJpeg(PhoneStandIn.Program.SyntheticJpeg());
                Assert.NotNull(Take(frames, f => f.FrameType == FrameType.Jpeg));
                phone.SendState(); // the phone is told that someone watches
                JObject gcore;
                while ((gcore = phone.WaitControl("gcore")) != null && !(bool)gcore["state"]) { }
                Assert.NotNull(gcore);
                phone.SendEvent(2, 0, null, PhoneStandIn.Program.SyntheticJpeg());
                var eventFrame = (EventFrame)Take(frames, f => f is EventFrame);
                Assert.Equal(new[] { "Damage", oper.Name }, new[] { eventFrame.EventName, eventFrame.ReceiverName });
                LogOut(phone);
                Assert.Equal("disconnected", Take(cameraEvents, e => true));
            }
            _f.Host.Operators.Remove(oper.Guid);
        }

        [Fact]
        public void ScannerProviderPassesScansOfItsPhoneToItsScanner()
        {
            var provider = _f.Host.Instances.OfType<ScannerHardwareProviderMobileCam>().Single();
            Assert.Same(provider, _f.Host.Scanners[_f.ScannerGuid].HardwareProvider);
            var oper = AddOperator();
            var phone = LogIn(oper, "phone-scans", out _);
            try
            {
                Assert.NotNull(Take(_f.Lines, l => (string)l["Guid"] == _f.ProviderGuid.ToString() && l["ConnectedDevices"]?.Values<string>().Contains(phone.DeviceId) == true));
                phone.WaitAck(phone.SendScan("not mine yet"));
                Send($"{{\"Guid\":\"{_f.ProviderGuid}\",\"DeviceId\":\"{phone.DeviceId}\"}}");
                Assert.Contains($"<DeviceId>{phone.DeviceId}</DeviceId>", File.ReadAllText(Path.Combine(_f.DataFolder, "ScannerHardwareProviderMobileCam", _f.ScannerGuid + ".xml")));

                phone.SendScan("4006381333931");
                var scan = (ActionMobileCamScannerData)Take(_f.Actions, a => a is ActionMobileCamScannerData);
                Assert.Equal(new object[] { "4006381333931", phone.DeviceId, oper.Name, oper.Guid }, new object[] { scan.String, scan.DeviceId, scan.SourceLogin, scan.Operator });
                Assert.Same(_f.Host.Scanners[_f.ScannerGuid], scan.Sender);
                Assert.Null(Take(_f.Actions, a => a is ActionMobileCamScannerData, 200)); // the scan before DeviceId was set was not passed on

                Send($"{{\"Guid\":\"{_f.ProviderGuid}\",\"IsEnabled\":false}}");
                Assert.True(phone.WaitAck(phone.SendScan("disabled")));
                Assert.Null(Take(_f.Actions, a => a is ActionMobileCamScannerData, 500));
            }
            finally
            {
                Send($"{{\"Guid\":\"{_f.ProviderGuid}\",\"IsEnabled\":true,\"DeviceId\":\"\"}}");
                LogOut(phone);
                _f.Host.Operators.Remove(oper.Guid);
            }
        }

        [Fact]
        public void DisposedPluginsNoLongerFollowThePhoneServerTheirOperatorAndTheirDriver()
        {
            var oper = AddOperator();
            var lines = new BlockingCollection<JObject>();
            var driver = new ConsoleDataTransferDriver(new LineWriter(lines));
            var providerGuid = Guid.NewGuid();
            ExternalSystemMobileCam system;
            ScannerHardwareProviderMobileCam provider;
            MobileCamOperatorSettings settings;
            using (var systemPlugin = new ExternalSystemMobileCamPlugin())
            using (var providerPlugin = new ScannerHardwareProviderMobileCamPlugin())
            {
                system = (ExternalSystemMobileCam)systemPlugin.GetInstance(new List<object> { _f.Host.CollectionsHolder, driver }.AsReadOnly());
                settings = system.OperatorSettingsCollection[oper.Guid];
                provider = (ScannerHardwareProviderMobileCam)providerPlugin.GetInstance(new List<object> { _f.Host.Scanners[_f.ScannerGuid], driver, providerGuid }.AsReadOnly());
                provider.Dispose();
            }
            while (lines.TryTake(out _)) { }

            var phone = LogIn(oper, "phone-disposed", out _);
            try
            {
                driver.RaisePluginChanged($"{{\"Guid\":\"{providerGuid}\",\"DeviceId\":\"{phone.DeviceId}\"}}");
                driver.RaisePluginChanged($"{{\"Guid\":\"{MobileCamPluginsFixture.ExternalSystemGuid}\",\"Comment\":\"disposed\"}}");
                oper.IsEnabled = false;
                MobileCamIntegration.Instance.IsEnabled = false;
                Assert.Null(Take(lines, l => true, 1000));
                Assert.Equal(new object[] { true, true, true, "" }, new object[] { settings.AccountData.IsEnabled, system.IsEnabled, provider.IsEnabled, provider.DeviceId });
                Assert.NotEqual("disposed", system.Comment);
            }
            finally
            {
                MobileCamIntegration.Instance.IsEnabled = true;
                LogOut(phone);
                _f.Host.Operators.Remove(oper.Guid);
            }
        }

        [Fact]
        public void EventsOfOneOfTwoPhonesAtOneAddressAreActionsOfItsOperatorOnly()
        {
            var first = AddOperator();
            var second = AddOperator();
            var phone = LogIn(first, "phone-address-1", out _);
            var other = LogIn(second, "phone-address-2", out _);
            try
            {
                Assert.True(phone.WaitAck(phone.SendEvent(2, 0, null)));
                Assert.True(phone.WaitAck(phone.SendLocation(50f, 8f)));
                var operators = new List<Guid>();
                ActionMobileCam action;
                while ((action = (ActionMobileCam)Take(_f.Actions, a => a is ActionMobileCam, 500)) != null) operators.Add(action.Operator);
                Assert.Equal(new[] { first.Guid, first.Guid }, operators);
            }
            finally
            {
                LogOut(phone);
                LogOut(other);
                _f.Host.Operators.Remove(first.Guid);
                _f.Host.Operators.Remove(second.Guid);
            }
        }

        [Fact]
        public void PluginsRefuseInstancesWithoutTheirParameters()
        {
            using (var external = new ExternalSystemMobileCamPlugin())
            using (var provider = new ScannerHardwareProviderMobileCamPlugin())
            {
                Assert.Throws<ArgumentException>(() => external.GetInstance(new List<object> { _f.Host.CollectionsHolder }.AsReadOnly()));
                Assert.Throws<ArgumentException>(() => external.GetInstance(new List<object> { _f.Driver }.AsReadOnly()));
                Assert.Throws<ArgumentException>(() => provider.GetInstance(new List<object> { _f.Driver }.AsReadOnly()));
                Assert.Throws<ArgumentException>(() => provider.GetInstance(new List<object> { _f.Host.Scanners[_f.ScannerGuid] }.AsReadOnly()));
            }
        }
    }
}
