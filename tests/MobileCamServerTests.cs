using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Logistream.Integration.MobileCam;
using Logistream.Integration.MobileCam.Interaction.Frames;
using Logistream.Integration.MobileCam.Json;
using Newtonsoft.Json.Linq;
using PhoneStandIn;
using Xunit;
using static Tests.TestHelpers;

namespace Tests
{
    /// <summary>
    /// The SmartphoneConnect server (Logistream.Integration.MobileCam) driven by the phone stand-in, each test on its own free ports
    /// </summary>
    public class MobileCamServerTests : IDisposable
    {
        private static readonly Lazy<X509Certificate2> Certificate = new Lazy<X509Certificate2>(CreateCertificate);
        private readonly BlockingCollection<Tuple<string, EventArgs>> _events = new BlockingCollection<Tuple<string, EventArgs>>();
        private readonly BlockingCollection<Exception> _errors = new BlockingCollection<Exception>();
        private readonly List<Phone> _phones = new List<Phone>();
        private MobileCamIntegrationServer _server;
        private volatile bool _hasReceiver;
        private int _defaultMediaPollWaitMs;

        private static X509Certificate2 CreateCertificate()
        {
            var folder = Path.Combine(Path.GetTempPath(), "mobilecam-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            foreach (var arguments in new[] { "req -x509 -newkey rsa:2048 -nodes -keyout key.pem -out cert.pem -subj /CN=localhost -days 2",
                "pkcs12 -export -out cert.pfx -inkey key.pem -in cert.pem -passout pass:test -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1" })
            {
                var process = Process.Start(new ProcessStartInfo("openssl", arguments) { WorkingDirectory = folder, UseShellExecute = false, RedirectStandardError = true });
                process.StandardError.ReadToEnd();
                process.WaitForExit();
            }
            var certificate = new X509Certificate2(File.ReadAllBytes(Path.Combine(folder, "cert.pfx")), "test");
            Directory.Delete(folder, true);
            return certificate;
        }

        /// <summary>Starts the server as the server plug-in does, with one operator account and a menu</summary>
        private void Start(bool useEncryption = false)
        {
            _server = new MobileCamIntegrationServer(Certificate.Value);
            var menu = new Menu { name = "Main" };
            menu.list.Add(new EventSimple { id = 1, name = "Damage", type = "simple" });
            menu.list.Add(new EventChoice { id = 2, name = "Colour", type = "choice", choice = new List<string> { "red", "green" } });
            menu.list.Add(new EventSimple { id = 3, name = "Note", type = "comment" });
            _server.Accounts.Add(new AccountData(Guid.NewGuid(), "operator", "secret", false, true) { Menu = menu, BarcodeString = "BC-42" });
            _server.ControlProtocolPort = FreePort().ToString();
            _server.MediaProtocolPort = FreePort().ToString();
            // short media poll periods let Dispose end soon; the limit keeps quiet test phones connected.
            // The poll thread may have read the server's default period for its first wait already.
            _defaultMediaPollWaitMs = _server.MediaProtocolPollWaitTimeoutMs;
            _server.MediaProtocolPollWaitTimeoutMs = 100;
            _server.MediaProtocolPollFailLimit = 100;
            _server.ConnectedEvent += (o, e) => _events.Add(Tuple.Create("connected", (EventArgs)e));
            _server.DisconnectedEvent += (o, e) => _events.Add(Tuple.Create("disconnected", (EventArgs)e));
            _server.EventEvent += (o, e) => _events.Add(Tuple.Create("event", (EventArgs)e));
            _server.ScannedDataEvent += (o, e) => _events.Add(Tuple.Create("scan", (EventArgs)e));
            _server.LocationEvent += (o, e) => _events.Add(Tuple.Create("location", (EventArgs)e));
            _server.MediaFrameEvent += (o, e) =>
            {
                e.HasReceiver = _hasReceiver;
                _events.Add(Tuple.Create("frame", (EventArgs)e));
            };
            _server.ErrorEvent += (o, e) => _errors.Add(e.GetException());
            _server.UseEncryption = useEncryption;
            _server.Start();
            Assert.True(_server.IsStarted);
        }

        private Phone NewPhone(string login = "operator", string password = "secret", string device = "phone-1")
        {
            var phone = new Phone("127.0.0.1", int.Parse(_server.ControlProtocolPort), _server.UseEncryption, login, password, device) { Output = null };
            _phones.Add(phone);
            return phone;
        }

        private Phone LoggedInPhone(bool media = true)
        {
            var phone = NewPhone();
            Assert.Null(phone.LogIn(phone.ConnectControl())["error"]);
            Next<DeviceConnectionEventArgs>("connected");
            Assert.True(!media || phone.ConnectMedia());
            return phone;
        }

        private T Next<T>(string name) where T : EventArgs
        {
            Assert.True(_events.TryTake(out var item, 5000), $"no {name} event");
            Assert.Equal(name, item.Item1);
            return (T)item.Item2;
        }

        private T NextFrame<T>() where T : Frame => (T)Next<NewFrameEventArgs>("frame").Frame;

        [Fact]
        public void ControlLogin_WithEncryption_AnswersLoginAndRegistersDevice()
        {
            Start(true);
            var phone = NewPhone();
            var token = phone.ConnectControl();
            var login = phone.LogIn(token);
            Assert.Equal(3000, (int)login["settings"]["PING_INTERVAL"]);
            Assert.Equal("Colour", (string)login["events"]["list"][1]["name"]);
            Assert.Equal("operator", (string)login["role"]);
            Assert.Equal("entered:" + _server.MediaProtocolPort, (string)login["media_server"]);
            Assert.Equal(phone.ReverseSign((string)token["random"]), (string)login["rsign"]);
            Assert.Equal(7, ((JObject)login["buttons"]).Count);
            Assert.Equal(phone.DeviceId, Next<DeviceConnectionEventArgs>("connected").DeviceId);
            Assert.NotNull(_server.ConnectedDevices.GetConnection(phone.DeviceId));
            Assert.True(phone.ConnectMedia());
        }

        [Fact]
        public void ControlLogin_Refused_AnswersTheError()
        {
            Start();
            string Error(Phone phone) => (string)phone.LogIn(phone.ConnectControl())["error"];
            Assert.Equal("User doesn't exist", Error(NewPhone(login: "nobody")));
            Assert.Equal("Incorrect password", Error(NewPhone(password: "wrong")));
            LoggedInPhone(false);
            Assert.Equal("Already logged on on other device", Error(NewPhone(device: "phone-2")));
            Assert.Equal(1, _server.ConnectedDevices.Count);
        }

        [Fact]
        public void Login_WithWrongPassword_LeavesTheDevicesSessionConnected()
        {
            Start();
            var phone = LoggedInPhone();
            var intruder = NewPhone(password: "wrong");
            Assert.Equal("Incorrect password", (string)intruder.LogIn(intruder.ConnectControl())["error"]);
            Assert.False(NewPhone(password: "wrong").ConnectMedia(int.Parse(_server.MediaProtocolPort)));
            Assert.False(WaitFor(() => phone.IsControlClosed || !phone.IsMediaConnected, 1000));
            Assert.True(_server.ConnectedDevices.GetConnection(phone.DeviceId).MediaProtocolEndpointData.IsConnected);
        }

        [Fact]
        public void Bind_AnswersBarcodeWithRisingRequestAndChecksTheAnswer()
        {
            Start();
            var phone = LoggedInPhone(false);
            for (var request = 1; request <= 2; request++)
            {
                phone.SendControl("{\"command\":\"get_bind\"}");
                var bind = phone.WaitControl("set_bind");
                Assert.Equal("BC-42", (string)bind["code"]);
                Assert.Equal(request, (int)bind["request"]);
            }
            phone.SendControl("{\"command\":\"set_bind_ok\",\"request\":2}");
            phone.SendControl("{\"command\":\"set_bind_ok\",\"request\":1}");
            Assert.True(_errors.TryTake(out var error, 5000));
            Assert.Equal("Bind sequence failed", error.Message);
            Assert.False(_errors.TryTake(out _, 500));
        }

        [Fact]
        public void StateErrorEnd_AnswerGCoreLogTheErrorAndLogOut()
        {
            Start();
            var phone = LoggedInPhone(false);
            var changes = new ConcurrentQueue<string>();
            _server.ConnectedDevices.GetConnection(phone.DeviceId).ControlProtocolEndpointData.PropertyChanged += (o, e) => changes.Enqueue(e.PropertyName);
            phone.SendState(videoBitrate: 1500);
            Assert.False((bool)phone.WaitControl("gcore")["state"]);
            Assert.Equal(1500, _server.ConnectedDevices.GetConnection(phone.DeviceId).ControlProtocolEndpointData.State.Bitrates.Actually.Video);
            Assert.Contains("State.Bitrates", changes);
            phone.SendControl("{\"command\":\"error\",\"logs\":\"camera failed\"}");
            Assert.True(_errors.TryTake(out var error, 5000));
            Assert.Equal("SmartphoneConnect App Error: camera failed", error.Message);
            phone.SendControl("{\"command\":\"end\"}");
            Assert.Equal(phone.DeviceId, Next<DeviceConnectionEventArgs>("disconnected").DeviceId);
            Assert.True(WaitFor(() => _server.ConnectedDevices.GetConnection(phone.DeviceId) == null && !_server.Accounts.GetAccount("operator").IsLoggedOn));
        }

        [Fact]
        public void MediaLogin_AnswersRSignOrDisconnects()
        {
            Start();
            var phone = LoggedInPhone(false);
            var mediaPort = int.Parse(_server.MediaProtocolPort);
            Assert.False(NewPhone(password: "wrong").ConnectMedia(mediaPort));
            Assert.False(NewPhone(login: "nobody").ConnectMedia(mediaPort));
            Assert.True(phone.ConnectMedia());
            Assert.True(WaitFor(() => _server.ConnectedDevices.GetConnection(phone.DeviceId).MediaProtocolEndpointData.IsConnected));
        }

        [Fact]
        public void MediaPackets_RaiseFramesEventsScansAndLocationsAndAreAcknowledged()
        {
            Start();
            var phone = LoggedInPhone();
            byte[] pps = { 0x68, 1 }, sps = { 0x67, 2, 3 }, picture = { 0xff, 0xd8, 9, 0xff, 0xd9 };
            phone.SendH264Config(pps, sps);
            var config = NextFrame<H264ConfigFrame>();
            Assert.Equal(pps, config.Pps);
            Assert.Equal(sps, config.Sps);
            phone.SendH264(new byte[] { 0, 0, 0, 1, 0x65 }, true);
            Assert.True(NextFrame<H264Frame>().IsKeyFrame);
            phone.SendJpeg(picture);
            Assert.Equal(picture, NextFrame<JpegFrame>().PayloadData);
            phone.SendG711(new byte[] { 0xd5 });
            NextFrame<G711Frame>();
            phone.SendAac(new byte[] { 0x21 });
            NextFrame<ACCFrame>();

            phone.SendEvent(2, 1, null);
            var choice = Next<EventEventArgs>("event");
            Assert.Equal(new[] { "choice", "Colour", "green" }, new[] { choice.Type, choice.Name, choice.Value });
            Assert.Equal("Colour", NextFrame<EventFrame>().EventName);
            phone.SendEvent(3, 0, "scratched", picture);
            Assert.Equal("scratched", Next<EventEventArgs>("event").Value);
            Assert.Equal(picture, NextFrame<EventFrame>().PayloadData);

            foreach (var photo in new[] { null, picture })
            {
                phone.SendScan("ABC-1", photo);
                var scan = Next<ScannedDataEventArgs>("scan");
                Assert.Equal(Tuple.Create(ScannedDataType.BarQrCode, "ABC-1"), Tuple.Create(scan.Type, scan.Data));
                Assert.Equal(photo ?? new byte[0], NextFrame<ScanFrame>().PayloadData);
                phone.SendNfc("04aa", photo);
                var nfc = Next<ScannedDataEventArgs>("scan");
                Assert.Equal(Tuple.Create(ScannedDataType.Nfc, "04aa"), Tuple.Create(nfc.Type, nfc.Data));
                Assert.Equal(photo ?? new byte[0], NextFrame<ScanFrame>().PayloadData);
            }

            var last = phone.SendLocation(52.5f, 13.25f);
            Assert.Equal(13.25f, Next<LocationEventArgs>("location").Location.Longitude);
            Assert.True(phone.WaitAck(last));
        }

        [Fact]
        public void MediaPackets_ArrivingTogether_AreAllHandled()
        {
            Start();
            var phone = LoggedInPhone();
            phone.SendRaw(Phone.CreatePacket(100, DateTime.UtcNow, PacketType.Jpeg, 0, new byte[] { 1 })
                .Concat(Phone.CreatePacket(101, DateTime.UtcNow, PacketType.Jpeg, 0, new byte[] { 2 })).ToArray());
            Assert.Equal(100u, NextFrame<JpegFrame>().Id);
            Assert.Equal(101u, NextFrame<JpegFrame>().Id);
        }

        [Fact]
        public void MediaPacket_OfAnUnknownType_IsDroppedAndTheNextHandled()
        {
            Start();
            var phone = LoggedInPhone();
            phone.SendPacket((PacketType)8, 0, new byte[] { 1 });
            Assert.True(_errors.TryTake(out _, 5000));
            phone.SendJpeg(new byte[] { 2 });
            Assert.Equal(new byte[] { 2 }, NextFrame<JpegFrame>().PayloadData);
        }

        [Fact]
        public void MediaAddress_OfItsOwn_IsWhereTheMediaServerListens()
        {
            Start();
            _server.Stop();
            _server.UseControlAddressAsMediaAddress = false;
            _server.MediaProtocolAddress = "127.0.0.2";
            _server.Start();
            var phone = NewPhone();
            Assert.Equal("127.0.0.2:" + _server.MediaProtocolPort, (string)phone.LogIn(phone.ConnectControl())["media_server"]);
            var media = new Phone("127.0.0.2", 0, false, "operator", "secret", "phone-1") { Output = null };
            _phones.Add(media);
            Assert.True(media.ConnectMedia(int.Parse(_server.MediaProtocolPort)));
        }

        [Fact]
        public void EncryptionChange_WhileStopped_LeavesTheServerStopped()
        {
            Start();
            _server.Stop();
            _server.UseEncryption = true;
            Assert.False(_server.IsStarted);
        }

        [Fact]
        public void Dispose_RightAfterConstruction_Returns()
        {
            var server = new MobileCamIntegrationServer(Certificate.Value);
            // the media poll thread may have read the server's default period for its first wait
            var longestWaitMs = server.MediaProtocolPollWaitTimeoutMs;
            Assert.True(Task.Run(() => server.Dispose()).Wait(longestWaitMs + 5000));
        }

        [Fact]
        public void SilentPhone_IsDisconnectedAfterThePollLimit()
        {
            Start();
            _server.MediaProtocolPollFailLimit = 2;
            var phone = LoggedInPhone();
            // the first check comes after the default period at most, then 5 s cover the limit's checks of 100 ms periods
            Assert.True(WaitFor(() => !phone.IsMediaConnected, _defaultMediaPollWaitMs + 5000));
            Assert.False(phone.IsControlClosed);
        }

        [Fact]
        public void GCore_FollowsWhetherAReceiverWantsTheFrames()
        {
            Start();
            var phone = LoggedInPhone();
            foreach (var hasReceiver in new[] { true, false })
            {
                _hasReceiver = hasReceiver;
                phone.SendJpeg(new byte[] { 1 });
                NextFrame<JpegFrame>();
                Assert.Equal(hasReceiver, (bool)phone.WaitControl("gcore", 3000)["state"]);
            }
        }

        [Fact]
        public void SaveRawFrames_WritesEachPacketToTheRawFramesFolder()
        {
            Start();
            var phone = LoggedInPhone();
            _server.ConnectedDevices.GetConnection(phone.DeviceId).MediaProtocolEndpointData.SaveRawFrames = true;
            var number = phone.SendJpeg(new byte[] { 0xff, 0xd8, 7, 0xff, 0xd9 });
            NextFrame<JpegFrame>();
            var folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RawFrames");
            var file = Directory.GetFiles(folder, $"Jpeg_{number}_RealTime__*.txt").Single();
            var bytes = File.ReadAllBytes(file);
            File.Delete(file);
            Assert.Equal(new byte[] { 0xff, 0xd8, 7, 0xff, 0xd9 }, bytes.Skip(17));
        }

        public void Dispose()
        {
            foreach (var phone in _phones) phone.Dispose();
            if (_server == null) return;
            _server.Stop();
            _server.Dispose();
        }
    }
}
