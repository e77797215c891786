using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Integration.Velrodex.Common;
using Logistream.Common.Actions;
using Logistream.Integration.MobileCam;
using Logistream.Plugin.ExternalSystem.Alvezo.Server;
using LogistreamHost;
using Newtonsoft.Json.Linq;
using PhoneStandIn;
using Xunit;
using static Tests.TestHelpers;

namespace Tests
{
    /// <summary>
    /// The host example with the plug-ins it loads (Host.CreatePlugins) on settings made here: a camera and a PTZ camera in
    /// one area, an operator with the first camera, a phone scanner and a scanner emulator in that area; the phone server
    /// plain on free ports. By client JSON the Alvezo external system gets a server of the stand-in video-management
    /// server (started) and the cameras' channels 1 and 2 (the second PTZ, preset 3). Records the bus, the JSON lines and
    /// the actions the external system fires.
    /// </summary>
    public class AlvezoPluginFixture : IDisposable, IActionHandler
    {
        public const string AlvezoGuid = "0d3f6c1a-94b2-4e57-8a1e-6c2b9f4d7e30";
        public readonly Guid Camera = Guid.NewGuid(), PtzCamera = Guid.NewGuid(), Area = Guid.NewGuid(), Operator = Guid.NewGuid(),
            PhoneScanner = Guid.NewGuid(), PhoneProvider = Guid.NewGuid(), EmulatorScanner = Guid.NewGuid(), Emulator = Guid.NewGuid();
        public readonly int ControlPort = FreePort(), MediaPort = FreePort(), VideoPort = FreePort();
        public readonly BlockingCollection<JObject> Lines = new BlockingCollection<JObject>();
        public readonly BlockingCollection<IAction> Actions = new BlockingCollection<IAction>();
        public readonly BlockingCollection<string> Fired = new BlockingCollection<string>();
        public readonly string OperatorName, AlvezoFolder, MobileCamFolder = Path.Combine(Path.GetTempPath(), "Data", "MobileCamIntegration");
        public readonly HostSettings Settings = new HostSettings();
        public readonly ConsoleDataTransferDriver Driver;
        public readonly Host Host;

        public AlvezoPluginFixture()
        {
            OperatorName = "Alv" + Operator.ToString("N").Substring(0, 8);
            AlvezoFolder = Path.Combine(Path.GetTempPath(), "Data", "AlvezoIntegration");
            DeleteFiles(); // a fresh list of servers and names
            Directory.CreateDirectory(Path.Combine(MobileCamFolder, "ExternalSystemMobileCam"));
            File.WriteAllText(Path.Combine(MobileCamFolder, "ExternalSystemMobileCam", MobileCamPluginsFixture.ExternalSystemGuid + ".xml"),
                $"<ExternalSystemMobileCam><ControlProtocolPort>{ControlPort}</ControlProtocolPort><MediaProtocolPort>{MediaPort}</MediaProtocolPort><VideoServerPort>{VideoPort}</VideoServerPort>" +
                "<MobileCamUseEncryption>False</MobileCamUseEncryption><VideoServerUseEncryption>False</VideoServerUseEncryption><EventSyncTimeoutMs>0</EventSyncTimeoutMs></ExternalSystemMobileCam>");

            Settings.Cameras.Add(new HostSettings.CameraEntry { Guid = Camera, Name = "Cam" });
            Settings.Cameras.Add(new HostSettings.CameraEntry { Guid = PtzCamera, Name = "Ptz" });
            Settings.Areas.Add(new HostSettings.AreaEntry { Guid = Area, Name = "Dock", CameraList = { Camera, PtzCamera } });
            Settings.Operators.Add(new HostSettings.OperatorEntry { Guid = Operator, Name = OperatorName, Camera = Camera });
            Settings.Scanners.Add(new HostSettings.ScannerEntry { Guid = PhoneScanner, Name = "Phone scanner", Area = Area, Operator = Operator, ProviderPlugin = new Guid("C8209687-8361-4BD6-B41B-891F0047B9D7"), ProviderGuid = PhoneProvider });
            Settings.Scanners.Add(new HostSettings.ScannerEntry { Guid = EmulatorScanner, Name = "Emulator", Area = Area, Operator = Operator, ProviderPlugin = new Guid("6B0E3C52-5D7A-4F0B-9C2E-3A1D8E4F7B60"), ProviderGuid = Emulator });

            ActionDispatcher.Instance.Subscribe(this);
            Driver = new ConsoleDataTransferDriver(new LineWriter(Lines));
            Host = new Host(Settings, Driver, Host.CreatePlugins());
            Host.Start();
            Alvezo.ActionFiredEvent += (s, e) => Fired.Add(e.Action);
            // the operator's phone menu holds event 2 (the phone server plug-in's JSON)
            var oper = $"{{\"Guid\":\"{MobileCamPluginsFixture.ExternalSystemGuid}\",\"ItemName\":\"MobileCamOperatorSettings\",\"Key\":\"{Operator}\",";
            Driver.RaisePluginChanged(oper + "\"AddMenu\":{\"newId\":1,\"newName\":\"Main\",\"operatorGuid\":\"" + Operator + "\"}}");
            Driver.RaisePluginChanged(oper + "\"AddEvent\":{\"newId\":2,\"newName\":\"Damage\",\"parentId\":1}}");

            Send("\"AddServer\":{\"type\":2,\"address\":\"127.0.0.1\",\"username\":\"sysadmin\",\"password\":\"masterkey\"}");
            Send("\"Key\":\"127.0.0.1\",\"ItemName\":\"GServer\",\"Started\":true");
            SetCamera(Camera, "\"CameraGlobalNum\":1");
            SetCamera(PtzCamera, "\"CameraGlobalNum\":2,\"IsPtz\":true,\"PtzCameraPreposition\":3");
            Assert.True(WaitFor(() => Alvezo.GSrvCollection.Find("127.0.0.1").Connected, 10000));
        }

        public ExternalSystemAlvezo Alvezo => Host.Instances.OfType<ExternalSystemAlvezo>().Single();

        public static string StandInLog => Path.Combine(Path.GetDirectoryName(new Uri(typeof(ALVEZO.Ellevia.Wrapper.DBI.GngServer).Assembly.CodeBase).LocalPath), "GngStandInServer.log");

        public void Send(string properties) => Driver.RaisePluginChanged($"{{\"Guid\":\"{AlvezoGuid}\",{properties}}}");

        public void SetCamera(Guid camera, string properties) => Send($"\"Key\":\"{camera}\",\"ItemName\":\"AlvezoCameraSettings\",{properties}");

        public void HandleAction(IAction action) => Actions.Add(action);

        private void DeleteFiles()
        {
            foreach (var file in new[] { Path.Combine(AlvezoFolder, "GServerCollection.xml"), Path.Combine(AlvezoFolder, "ExternalSystemAlvezo.xml"),
                Path.Combine(AlvezoFolder, "Cameras", Camera + ".xml"), Path.Combine(AlvezoFolder, "Cameras", PtzCamera + ".xml"),
                Path.Combine(MobileCamFolder, "Operators", Operator + ".xml"), Path.Combine(MobileCamFolder, "ScannerHardwareProviderMobileCam", PhoneScanner + ".xml") })
                if (File.Exists(file)) File.Delete(file);
        }

        public void Dispose()
        {
            ActionDispatcher.Instance.Unsubscribe(this);
            Host.Dispose();
            MobileCamIntegration.Instance.MobileCamIntegrationServer.Stop();
            DeleteFiles();
        }
    }

    public class AlvezoPluginTests : IClassFixture<AlvezoPluginFixture>
    {
        private readonly AlvezoPluginFixture _f;

        public AlvezoPluginTests(AlvezoPluginFixture fixture)
        {
            _f = fixture;
            while (_f.Actions.TryTake(out _)) { }
            while (_f.Fired.TryTake(out _)) { }
            while (_f.Lines.TryTake(out _)) { }
        }

        private JObject TakeLine(string key, string property, int timeoutMs = 5000) => Take(_f.Lines, l => (string)l["Key"] == key && l[property] != null, timeoutMs);

        private static string[] LogLinesWith(string tag) => File.ReadAllLines(AlvezoPluginFixture.StandInLog).Where(l => l.Contains(tag)).ToArray();

        /// <summary>Logs a phone in as the operator and binds it to the phone scanner.</summary>
        private Phone LogIn(string device)
        {
            var phone = new Phone("127.0.0.1", _f.ControlPort, false, _f.OperatorName, _f.OperatorName + "pass", device) { Output = null };
            Assert.Null(phone.LogIn(phone.ConnectControl())["error"]);
            Assert.True(phone.ConnectMedia());
            _f.Driver.RaisePluginChanged($"{{\"Guid\":\"{_f.PhoneProvider}\",\"DeviceId\":\"{phone.DeviceId}\"}}");
            return phone;
        }

        [Fact]
        public void InstanceFromPluginKeepsServersCameraSettingsAndNamesAcrossRestarts()
        {
            Assert.Equal(new Guid(AlvezoPluginFixture.AlvezoGuid), _f.Alvezo.Guid);
            _f.Send("\"Name\":\"Dock VMS\",\"Comment\":\"kept\",\"IsEnabled\":false");
            try
            {
                var driver = new ConsoleDataTransferDriver(new StringWriter());
                ExternalSystemAlvezo restarted;
                using (var plugin = new ExternalSystemAlvezoPlugin())
                using (var host = new Host(_f.Settings, driver, new List<Logistream.Common.Plugins.Plugin> { plugin }))
                {
                    Assert.Throws<ArgumentException>(() => plugin.GetInstance(new List<object> { host.CollectionsHolder }.AsReadOnly()));
                    Assert.Throws<ArgumentException>(() => plugin.GetInstance(new List<object> { driver }.AsReadOnly()));
                    host.Start();
                    restarted = host.Instances.OfType<ExternalSystemAlvezo>().Single();
                    Assert.Equal(new object[] { "Dock VMS", "kept", false }, new object[] { restarted.Name, restarted.Comment, restarted.IsEnabled });
                    var server = restarted.GSrvCollection.Single();
                    Assert.Equal(new object[] { "127.0.0.1", GType.Gng, "sysadmin", true }, new object[] { server.Address, server.GType, server.UserName, server.Started });
                    var ptz = restarted.CameraSettingsCollection[_f.PtzCamera];
                    Assert.Equal(new object[] { 2, true, 3 }, new object[] { ptz.CameraGlobalNum, ptz.IsPtz, ptz.PtzCameraPreposition });

                    // the loaded server has its handlers: its EventStarted becomes an ActionEventStart of the restarted instance
                    restarted.IsEnabled = true;
                    Assert.True(WaitFor(() => server.Connected, 10000));
                    ActionDispatcher.Instance.DispatchAction(new ActionMobileCamEvent(this, "restart-dev", _f.OperatorName, _f.Operator, 41, DateTime.Now,
                        float.Epsilon, float.Epsilon, float.Epsilon, float.Epsilon, float.Epsilon, float.Epsilon, "simple", "Damage", ""));
                    Assert.NotNull(Take(_f.Actions, a => a is ActionEventStart s && s.Sender == restarted && s.DeviceId == "restart-dev" && s.Id == 41));
                }
                // the disposed instance takes no more client changes
                driver.RaisePluginChanged($"{{\"Guid\":\"{AlvezoPluginFixture.AlvezoGuid}\",\"Comment\":\"after dispose\"}}");
                Assert.Equal("kept", restarted.Comment);
            }
            finally
            {
                _f.Send("\"IsEnabled\":true");
            }
        }

        [Fact]
        public void ClientJsonAddsStartsStopsAndRemovesServers_EditsCameras_AndStateIsSentBack()
        {
            _f.Send("\"AddServer\":{\"type\":1,\"address\":\"localhost\",\"username\":\"sysadmin\",\"password\":\"masterkey\"}");
            Assert.Equal("localhost", (string)Take(_f.Lines, l => (string)l["CollectionName"] == "GServerCollection" && (int)l["Action"] == 0)["ChangedItems"][0]["Key"]);
            Assert.Equal((int)GType.Gsc, (int)TakeLine("localhost", "GType")["GType"]);
            _f.Send("\"Key\":\"localhost\",\"ItemName\":\"GServer\",\"Started\":true");
            Assert.NotNull(Take(_f.Lines, l => (string)l["Key"] == "localhost" && (bool?)l["Connected"] == true, 10000));
            _f.Send("\"Key\":\"localhost\",\"ItemName\":\"GServer\",\"Started\":false");
            Assert.NotNull(Take(_f.Lines, l => (string)l["Key"] == "localhost" && (bool?)l["Connected"] == false, 10000));
            _f.Send("\"RemoveServer\":{\"address\":\"localhost\"}");
            Assert.Equal("localhost", (string)Take(_f.Lines, l => (string)l["CollectionName"] == "GServerCollection" && (int)l["Action"] == 1)["ChangedItems"][0]["Key"]);
            Assert.Null(_f.Alvezo.GSrvCollection.Find("localhost"));

            _f.SetCamera(_f.Camera, "\"CameraGlobalNum\":7,\"IsPtz\":true,\"PtzCameraPreposition\":4");
            try
            {
                Assert.Equal(7, (int)TakeLine(_f.Camera.ToString(), "CameraGlobalNum")["CameraGlobalNum"]);
                Assert.Equal(4, (int)TakeLine(_f.Camera.ToString(), "PtzCameraPreposition")["PtzCameraPreposition"]);
                Assert.True(_f.Alvezo.CameraSettingsCollection[_f.Camera].IsPtz);
            }
            finally
            {
                _f.SetCamera(_f.Camera, "\"CameraGlobalNum\":1,\"IsPtz\":false,\"PtzCameraPreposition\":0");
            }

            while (_f.Lines.TryTake(out _)) { }
            _f.Alvezo.SendState();
            var state = _f.Lines.ToArray();
            Assert.Contains(state, l => (string)l["Key"] == "127.0.0.1" && (bool?)l["Connected"] == true);
            Assert.Contains(state, l => (string)l["Key"] == _f.Camera.ToString() && (int?)l["CameraGlobalNum"] == 1);
            Assert.Contains(state, l => (string)l["Key"] == _f.PtzCamera.ToString() && (int?)l["PtzCameraPreposition"] == 3);
        }

        [Fact]
        public void ScansBecomeLogBarcodeDataForTheCamerasOfAreaAndOperator_PtzFirstCalledUp()
        {
            var tag = "scan-" + Guid.NewGuid().ToString("N");
            _f.Driver.RaisePluginChanged($"{{\"Guid\":\"{_f.Emulator}\",\"NewScannedData\":\"{tag}\"}}");
            var fired = Enumerable.Range(0, 4).Select(i => Take(_f.Fired, a => a.Contains(tag) || a.StartsWith("PrePosCallUp"))).ToArray();
            Assert.StartsWith($"LogBarcodeData (Barcode: \"{tag}\", Scanner: \"Emulator\", AreaID: {(ulong)_f.Area.GetHashCode()}, AreaName: \"Dock\", Channel: {{0, 1, \"virtual\"}}", fired[0]);
            Assert.Equal("PrePosCallUp(Camera: {0, 2, \"virtual\" }, Position: 3)", fired[1]);
            Assert.Contains("Channel: {0, 2, \"virtual\"}", fired[2]);
            Assert.Contains("Channel: {0, 1, \"virtual\"}", fired[3]); // the operator's camera
            Assert.EndsWith($"Shipment: \"{_f.EmulatorScanner}\")", fired[3]);
            Assert.Equal(3, LogLinesWith(tag).Count(l => l.Contains("sysadmin: LogBarcodeData (")));

            var phone = LogIn("alvezo-scans");
            try
            {
                tag = "phone-" + Guid.NewGuid().ToString("N");
                var number = phone.SendScan(tag);
                var data = Take(_f.Fired, a => a.StartsWith("LogBarcodeData (") && a.Contains(tag));
                Assert.Contains($"Scanner: \"Phone scanner\"", data);
                Assert.EndsWith($"Order: \"{phone.DeviceId} {number}\")", data);
                Assert.EndsWith("Latitude: 0, Longitude: 0, Z: 0, UserParam: 1)", Take(_f.Fired, a => a.StartsWith("LogBarcodeDataLPS(") && a.Contains(tag)));
                Assert.Contains(LogLinesWith(tag), l => l.Contains("sysadmin: LogBarcodeDataLPS ("));
            }
            finally
            {
                LogOut(phone);
            }
        }

        [Fact]
        public void ScanOfAnotherSenderIsAWellFormedAction_DisabledIntegrationSendsNoPhoneEventsOrLocations()
        {
            var tag = "nosender-" + Guid.NewGuid().ToString("N");
            ActionDispatcher.Instance.DispatchAction(new ActionScannedData(this, tag));
            Assert.EndsWith("\")", Take(_f.Fired, a => a.Contains(tag)));
            Assert.True(WaitFor(() => LogLinesWith(tag).Any(l => l.Contains("sysadmin: LogBarcodeData ("))));

            _f.Send("\"IsEnabled\":false");
            try
            {
                ActionDispatcher.Instance.DispatchAction(new ActionMobileCamEvent(this, "off-dev", _f.OperatorName, _f.Operator, 7, DateTime.Now,
                    float.Epsilon, float.Epsilon, float.Epsilon, float.Epsilon, float.Epsilon, float.Epsilon, "simple", "Damage", ""));
                ActionDispatcher.Instance.DispatchAction(new ActionMobileCamLocation(this, "off-dev", _f.OperatorName, _f.Operator, 8, DateTime.Now, 1, 2, 0, 0, 0, 0));
                Assert.Null(Take(_f.Fired, a => a.Contains("off-dev"), 1000));
            }
            finally
            {
                _f.Send("\"IsEnabled\":true");
            }
        }

        [Fact]
        public void PhoneEventBecomesLogBarcodeId_AndLocationLpsPositionData()
        {
            var phone = LogIn("alvezo-events");
            try
            {
                var number = phone.SendEvent(2, 0, null);
                var id = Take(_f.Fired, a => a.StartsWith("LogBarcodeID") && a.Contains(phone.DeviceId));
                Assert.Contains("ID2: \"Damage\", Type: \"simple\", Channel: {0, 1, \"virtual\"}", id);
                Assert.EndsWith($"AreaID: {number}, Scanner: \"{phone.DeviceId}\", Item: \"{_f.OperatorName}\")", id);
                Assert.EndsWith("Latitude: 0, Longitude: 0, Z: 0, UserParam: 2)", Take(_f.Fired, a => a.StartsWith("LogBarcodeDataLPS(") && a.Contains(phone.DeviceId)));
                Assert.Contains(LogLinesWith(phone.DeviceId), l => l.Contains("sysadmin: LogBarcodeID ("));

                phone.SendLocation(50.5f, 8.25f);
                var position = Take(_f.Fired, a => a.StartsWith("LPSPositionData") && a.Contains(phone.DeviceId));
                Assert.StartsWith($"LPSPositionData (TagID: 1, ScannerID: \"{phone.DeviceId}\", Latitude: 50.5, Longitude: 8.25, Z: 0,", position);
                Assert.EndsWith($"Data: \"{_f.OperatorName}\")", position);
            }
            finally
            {
                LogOut(phone);
            }
        }

        [Fact]
        public void ServerEventStartedEndsThePhonesWaitBeforeTheTimeout()
        {
            var phone = LogIn("alvezo-wait");
            MobileCamIntegration.Instance.EventSyncTimeoutMs = 4000;
            try
            {
                for (var i = 0; i < 3; i++)
                {
                    var watch = Stopwatch.StartNew();
                    var number = phone.SendEvent(2, 0, null);
                    Assert.True(phone.WaitAck(number, 6000));
                    Assert.True(watch.ElapsedMilliseconds < 2500, $"wait {i} took {watch.ElapsedMilliseconds} ms");
                    Assert.NotNull(Take(_f.Actions, a => a is ActionEventStart s && s.Sender == _f.Alvezo && s.DeviceId == phone.DeviceId && s.Id == number));
                }
            }
            finally
            {
                MobileCamIntegration.Instance.EventSyncTimeoutMs = 0;
                LogOut(phone);
            }
        }

        [Fact]
        public void UnknownServerTypesAndMissingKeysChangeNothing_CameraWithoutNumberGetsNoChannel()
        {
            _f.Send("\"AddServer\":{\"type\":0,\"address\":\"localhost\",\"username\":\"sysadmin\",\"password\":\"masterkey\"}");
            _f.Send("\"AddServer\":{\"type\":9,\"address\":\"localhost\",\"username\":\"sysadmin\",\"password\":\"masterkey\"}");
            _f.Send("\"AddServer\":{\"type\":2,\"address\":\"localhost\",\"username\":\"sysadmin\"}");
            _f.Send("\"RemoveServer\":{\"host\":\"127.0.0.1\"}");
            _f.Send("\"Key\":\"127.0.0.1\",\"Started\":false");
            _f.Send("\"Key\":\"127.0.0.1\",\"ItemName\":\"GServer\"");
            Assert.Equal(new[] { "127.0.0.1" }, _f.Alvezo.GSrvCollection.Select(s => s.Address));
            Assert.True(_f.Alvezo.GSrvCollection.Single().Started);
            Assert.Null(Take(_f.Lines, l => l["CollectionName"] != null || l["Started"] != null, 300));

            _f.SetCamera(_f.Camera, "\"CameraGlobalNum\":0");
            _f.SetCamera(_f.PtzCamera, "\"CameraGlobalNum\":0");
            try
            {
                var tag = "nonum-" + Guid.NewGuid().ToString("N");
                _f.Driver.RaisePluginChanged($"{{\"Guid\":\"{_f.Emulator}\",\"NewScannedData\":\"{tag}\"}}");
                var data = Take(_f.Fired, a => a.Contains(tag));
                Assert.StartsWith($"LogBarcodeData (Barcode: \"{tag}\"", data);
                Assert.DoesNotContain("Channel", data);
                ActionDispatcher.Instance.DispatchAction(new ActionMobileCamLocation(this, "nonum-dev", _f.OperatorName, _f.Operator, 5, DateTime.Now, 1, 2, 0, 0, 0, 0));
                Assert.Null(Take(_f.Fired, a => a.Contains("nonum-dev"), 500));
            }
            finally
            {
                _f.SetCamera(_f.Camera, "\"CameraGlobalNum\":1");
                _f.SetCamera(_f.PtzCamera, "\"CameraGlobalNum\":2");
            }
        }
    }
}
