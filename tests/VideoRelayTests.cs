using System;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using Logistream.Integration.MobileCam;
using Logistream.Integration.MobileCam.Interaction;
using Logistream.Integration.MobileCam.Interaction.Frames;
using Logistream.Integration.MobileCam.VideoClient;
using Logistream.Integration.MobileCam.VideoServer;
using Melbevik.Integration.MobileCam.Alvezo.Managed;
using Xunit;
using static Tests.TestHelpers;

namespace Tests
{
    /// <summary>
    /// A self-signed certificate (cert.pfx, also beside the test assembly where the plug-in client loads it)
    /// and one MobileCamIntegrationServer on free ports, plain, shared by the video relay tests
    /// </summary>
    public class VideoRelayFixture : IDisposable
    {
        public const string CertificatePassword = "CERTIFICATE_PASSWORD";
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "video-relay-tests-" + Guid.NewGuid().ToString("N"));

        public VideoRelayFixture()
        {
            Directory.CreateDirectory(_folder);
            OpenSsl("req -x509 -newkey rsa:2048 -nodes -keyout key.pem -out cert.pem -subj /CN=localhost -days 2");
            OpenSsl($"pkcs12 -export -out cert.pfx -inkey key.pem -in cert.pem -passout pass:{CertificatePassword} -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1");
            var pfx = File.ReadAllBytes(Path.Combine(_folder, "cert.pfx"));
            var besideTests = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "cert.pfx");
            if (!File.Exists(besideTests))
                File.WriteAllBytes(besideTests, pfx);
            Certificate = new X509Certificate2(pfx, CertificatePassword);

            Integration = new MobileCamIntegrationServer(Certificate);
            Integration.ControlProtocolPort = FreePort().ToString();
            Integration.MediaProtocolPort = FreePort().ToString();
            Integration.Accounts.Add(new AccountData(Guid.NewGuid(), "phone", "secret", false, true));
            Integration.UseEncryption = false;
            Integration.Start(); // both phone servers, plain
        }

        public X509Certificate2 Certificate { get; }
        public MobileCamIntegrationServer Integration { get; }

        private void OpenSsl(string arguments)
        {
            var process = Process.Start(new ProcessStartInfo("openssl", arguments) { WorkingDirectory = _folder, UseShellExecute = false, RedirectStandardError = true });
            process.StandardError.ReadToEnd();
            process.WaitForExit();
            Assert.Equal(0, process.ExitCode);
        }

        public void Dispose()
        {
            Integration.Dispose();
            Directory.Delete(_folder, true);
        }
    }

    public class VideoRelayTests : IClassFixture<VideoRelayFixture>
    {
        private const string Salt = "SALT_PLACEHOLDER"; // the phone login salt of MobileCamProtocol
        private readonly VideoRelayFixture _fixture;

        public VideoRelayTests(VideoRelayFixture fixture)
        {
            _fixture = fixture;
        }

        private MobileCamVideoServer StartServer(bool useEncryption, int pollWaitTimeoutMs = 3000)
        {
            var server = new MobileCamVideoServer(_fixture.Integration) { Port = FreePort().ToString(), PollWaitTimeoutMs = pollWaitTimeoutMs };
            server.Start();
            if (!useEncryption) server.UseEncryption = false; // restarts it without TLS
            Assert.True(server.IsStarted);
            return server;
        }

        private MobileCamVideoClient StartClient(MobileCamVideoServer server, bool useEncryption)
        {
            var client = new MobileCamVideoClient(_fixture.Certificate) { RemoteTcpPort = int.Parse(server.Port), ClientName = "test client" };
            if (useEncryption) client.Start();
            else client.UseEncryption = false; // restarts it without TLS
            Assert.True(WaitFor(() => client.IsConnected));
            return client;
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ClientConnectsAndPolls(bool useEncryption)
        {
            using (var server = StartServer(useEncryption))
            using (var client = StartClient(server, useEncryption))
            {
                Assert.True(WaitFor(() => server.ConnectedClients.Any(c => c.ClientName == "test client")));
                Assert.Equal(ResultCode.Ok, client.GetStartedState("device", out var started));
                Assert.False(started);
            }
        }

        [Fact]
        public void EncryptionChangeLeavesAStoppedServerStopped()
        {
            using (var server = StartServer(false))
            {
                server.Stop();
                server.UseEncryption = true;
                Assert.False(server.IsStarted);
            }
        }

        [Fact]
        public void ClientsConnectingAndLeavingWhileFramesAreSent()
        {
            using (var server = StartServer(false))
            {
                var left = 0;
                server.DisconnectedEvent += (s, e) => Interlocked.Increment(ref left);
                for (var i = 0; i < 100; i++)
                    using (var client = new System.Net.Sockets.TcpClient())
                        client.Connect(IPAddress.Loopback, int.Parse(server.Port));
                var frame = new JpegFrame(DateTime.UtcNow, TimeSpan.Zero, 1, "camera 4", null);
                var watch = Stopwatch.StartNew();
                while (left < 100 && watch.ElapsedMilliseconds < 10000)
                    Assert.False(server.SendFrame("camera 4", frame));
                Assert.Equal(100, left);
            }
        }

        [Fact]
        public void SilentClientIsDroppedAndClientWithFailingPollsDisconnects()
        {
            using (var server = StartServer(false, 100))
            using (var silent = new System.Net.Sockets.TcpClient())
            {
                silent.Connect(IPAddress.Loopback, int.Parse(server.Port));
                Assert.True(WaitFor(() => server.ConnectedClients.Count == 1));
                Assert.True(WaitFor(() => server.ConnectedClients.Count == 0));
                silent.ReceiveTimeout = 5000;
                Assert.Equal(0, silent.GetStream().Read(new byte[1], 0, 1));
            }

            var mute = new TcpListener(IPAddress.Loopback, 0); // accepts, never answers
            mute.Start();
            var disconnected = new ManualResetEventSlim();
            using (var client = new MobileCamVideoClient(_fixture.Certificate) { RemoteTcpPort = ((IPEndPoint)mute.LocalEndpoint).Port, Timeout = 100, PollInterval = 100 })
            {
                client.DisconnectedEvent += (s, e) => disconnected.Set();
                client.UseEncryption = false;
                Assert.True(disconnected.Wait(5000));
            }
            mute.Stop();
        }

        [Fact]
        public void FrameStreamStartsWithConfigFrameAndRelaysFrames()
        {
            var deviceIdBytes = Enumerable.Range(1, 32).Select(i => (byte)i).ToArray();
            var deviceId = BitConverter.ToString(deviceIdBytes).Replace("-", string.Empty).ToLower();
            using (var phone = PhoneMediaLogin(int.Parse(_fixture.Integration.MediaProtocolPort), "phone", "secret", deviceIdBytes))
            using (var server = StartServer(false))
            using (var client = StartClient(server, false))
            {
                // H.264 config packet: 17-byte header (type H264 with the config flag), [pps length][pps][sps length][sps]
                var body = new byte[] { 2, 0xA1, 0xA2, 3, 0xB1, 0xB2, 0xB3 };
                var packet = new byte[17 + body.Length];
                BigEndian(packet, 0, (ulong)packet.Length, 4);
                BigEndian(packet, 4, 7, 4);
                BigEndian(packet, 8, 1700000000000000, 8);
                packet[16] = 0x10;
                body.CopyTo(packet, 17);
                phone.GetStream().Write(packet, 0, packet.Length);
                Assert.True(WaitFor(() => _fixture.Integration.ConnectedDevices.GetConnection(deviceId)?.MediaProtocolEndpointData.H264ConfigFrame != null));

                var frames = new BlockingCollection<FrameEventArgs>();
                client.NewDataPacketEvent += (s, e) => frames.Add(e);
                Assert.Equal(ResultCode.Ok, client.StartFrameStream(deviceId));
                Assert.True(frames.TryTake(out var first, 5000));
                var config = Assert.IsType<H264ConfigFrame>(first.Frame);
                Assert.Equal(new byte[] { 0xA1, 0xA2 }, config.Pps);
                Assert.Equal(new byte[] { 0xB1, 0xB2, 0xB3 }, config.Sps);
                Assert.Equal(7u, config.Id);

                var time = new DateTime(2026, 1, 2, 3, 4, 5, DateTimeKind.Utc);
                for (uint i = 0; i < 5; i++)
                    Assert.True(server.SendFrame(deviceId, new JpegFrame(time, TimeSpan.FromHours(1), i, deviceId, new ReadOnlyCollection<byte>(new byte[] { 0xFF, 0xD8, (byte)i }))));
                Assert.True(server.SendFrame(deviceId, new EventFrame(time, TimeSpan.Zero, 9, deviceId, null, "choice", "Damage", "Box", "Operator 1")));
                for (uint i = 0; i < 5; i++)
                {
                    Assert.True(frames.TryTake(out var next, 5000));
                    var jpeg = Assert.IsType<JpegFrame>(next.Frame);
                    Assert.Equal(deviceId, next.DeviceId);
                    Assert.Equal(i, jpeg.Id);
                    Assert.Equal(time.AddHours(1), jpeg.GetLocalTime());
                    Assert.Equal(new byte[] { 0xFF, 0xD8, (byte)i }, jpeg.PayloadData);
                }
                Assert.True(frames.TryTake(out var last, 5000));
                var eventFrame = Assert.IsType<EventFrame>(last.Frame);
                Assert.Equal(new[] { "choice", "Damage", "Box", "Operator 1" }, new[] { eventFrame.EventType, eventFrame.EventName, eventFrame.EventValue, eventFrame.ReceiverName });
                Assert.True(WaitFor(() => client.VideoFrameRate > 0 && client.VideoCodec == FrameType.Jpeg, 3000));

                Assert.Equal(ResultCode.Ok, client.GetStartedState(deviceId, out var started));
                Assert.True(started);
                Assert.Equal(ResultCode.Ok, client.GetIsCameraConnected(deviceId, out var connected));
                Assert.True(connected);

                Assert.Equal(ResultCode.Ok, client.StopFrameStream());
                Assert.Equal(ResultCode.Ok, client.GetStartedState(deviceId, out started));
                Assert.False(started);
                Assert.False(server.SendFrame(deviceId, new JpegFrame(time, TimeSpan.Zero, 6, deviceId, null)));
            }
        }

        [Fact]
        public void FramesArrivingWhileTheRateIsReportedAreCounted()
        {
            using (var server = StartServer(false))
            using (var client = StartClient(server, false))
            {
                var time = DateTime.UtcNow;
                var frames = new BlockingCollection<Frame>();
                client.NewDataPacketEvent += (s, e) => frames.Add(e.Frame);
                var sentDuringReport = false;
                client.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName != nameof(client.VideoFrameRate) || client.VideoFrameRate == 0 || sentDuringReport) return;
                    sentDuringReport = true; // five frames arrive while the statistics thread reports the first one
                    for (uint i = 1; i <= 5; i++)
                        server.SendFrame("camera 3", new JpegFrame(time, TimeSpan.Zero, i, "camera 3", null));
                    server.SendFrame("camera 3", new EventFrame(time, TimeSpan.Zero, 6, "camera 3", null, "choice", "Damage", "Box", "Operator 1"));
                    Assert.NotNull(Take(frames, f => f is EventFrame)); // counted: the receive thread has gone on to the next frame
                };
                Assert.Equal(ResultCode.Ok, client.StartFrameStream("camera 3"));
                Assert.True(server.SendFrame("camera 3", new JpegFrame(time, TimeSpan.Zero, 0, "camera 3", null)));
                Assert.True(WaitFor(() => client.VideoFrameRate == 5, 4000)); // the statistics thread reports each second
            }
        }

        [Fact]
        public void ErrorOfAFrameSubscriberIsReported()
        {
            using (var server = StartServer(false))
            using (var client = StartClient(server, false))
            {
                var errors = new BlockingCollection<Exception>();
                client.ErrorEvent += (s, e) => errors.Add(e.GetException());
                client.NewDataPacketEvent += (s, e) => throw new InvalidOperationException("viewer failed");
                Assert.Equal(ResultCode.Ok, client.StartFrameStream("camera 5"));
                Assert.True(server.SendFrame("camera 5", new JpegFrame(DateTime.UtcNow, TimeSpan.Zero, 1, "camera 5", null)));
                Assert.True(errors.TryTake(out var error, 5000));
                Assert.Equal("viewer failed", error.Message);
            }
        }

        [Fact]
        public void CommandDoesNotWaitForAnotherClientsCommand()
        {
            var mute = new TcpListener(IPAddress.Loopback, 0); // accepts, never answers
            mute.Start();
            using (var server = StartServer(false))
            using (var client = StartClient(server, false))
            using (var waiting = new MobileCamVideoClient(_fixture.Certificate) { RemoteTcpPort = ((IPEndPoint)mute.LocalEndpoint).Port })
            {
                waiting.UseEncryption = false;
                Assert.True(WaitFor(() => waiting.IsConnected));
                var pending = new Thread(() => waiting.GetStartedState("camera 6", out _));
                pending.Start();
                Thread.Sleep(200);
                Assert.Equal(ResultCode.Ok, client.GetStartedState("camera 6", out _));
                Assert.True(pending.IsAlive); // still waiting for the mute server's respond
                pending.Join();
                waiting.Timeout = 100; // its Dispose asks the mute server to stop the stream
            }
            mute.Stop();
        }

        [Fact]
        public void CameraEventsReachClient()
        {
            using (var server = StartServer(false))
            using (var client = StartClient(server, false))
            {
                var events = new BlockingCollection<string>();
                client.CameraConnectedEvent += (s, e) => events.Add("connected " + e.DeviceId);
                client.CameraDisconnectedEvent += (s, e) => events.Add("disconnected " + e.DeviceId);
                Assert.Equal(ResultCode.Ok, client.StartFrameStream("camera 1"));

                server.SendDeviceConnectedEvent("camera 1");
                Assert.True(events.TryTake(out var connected, 5000));
                Assert.Equal("connected camera 1", connected);
                Assert.True(client.IsDeviceConnected);
                Assert.Equal(ResultCode.Ok, client.GetIsCameraConnected("camera 1", out var isConnected));
                Assert.True(isConnected);

                server.SendDeviceDisconnectedEvent("camera 1");
                Assert.True(events.TryTake(out var disconnected, 5000));
                Assert.Equal("disconnected camera 1", disconnected);
                Assert.False(client.IsDeviceConnected);
            }
        }

        [Fact]
        public void PluginClientKeepsTheStreamOfItsDeviceStarted()
        {
            using (var server = StartServer(true))
            using (var pluginClient = new MobileCamPluginClient { DeviceId = "camera 2" })
            {
                pluginClient.MobileCamVideoClient.RemoteTcpPort = int.Parse(server.Port);
                Assert.True(pluginClient.CheckAddressAndPort());
                pluginClient.MobileCamVideoClient.Start();
                pluginClient.StartStream(); // may come before the connection; the client's thread starts it then
                Assert.True(WaitFor(() => server.ConnectedClients.Any(c => c.IsStreamStarted && c.DeviceId == "camera 2")));

                server.SendDeviceConnectedEvent("camera 2");
                Assert.True(WaitFor(() => pluginClient.MobileCamVideoClient.IsDeviceConnected));

                pluginClient.StopStream();
                Assert.True(WaitFor(() => server.ConnectedClients.All(c => !c.IsStreamStarted)));
                Assert.False(pluginClient.MobileCamVideoClient.IsDeviceConnected);
            }
        }

        private static void BigEndian(byte[] buffer, int offset, ulong value, int size)
        {
            for (var i = size - 1; i >= 0; i--, value >>= 8)
                buffer[offset + i] = (byte)value;
        }

        private static string Sha256Hex(string text)
        {
            using (var sha = SHA256.Create())
                return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", string.Empty).ToLower();
        }

        /// <summary>
        /// The phone's media login: salt from the server, [login length], then [login][device id][sign]; the server answers 32 bytes
        /// </summary>
        private static System.Net.Sockets.TcpClient PhoneMediaLogin(int port, string login, string password, byte[] deviceId)
        {
            var phone = new System.Net.Sockets.TcpClient();
            phone.Connect(IPAddress.Loopback, port);
            var stream = phone.GetStream();
            stream.ReadTimeout = 5000;
            var random = Encoding.ASCII.GetString(ReadExactly(stream, stream.ReadByte()));
            var sign = Sha256Hex(random + Salt + Sha256Hex(Salt + password));
            var name = Encoding.UTF8.GetBytes(login);
            stream.WriteByte((byte)name.Length);
            Thread.Sleep(200);
            var rest = name.Concat(deviceId).Concat(Enumerable.Range(0, 32).Select(i => Convert.ToByte(sign.Substring(i * 2, 2), 16))).ToArray();
            stream.Write(rest, 0, rest.Length);
            ReadExactly(stream, 32);
            return phone;
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            var buffer = new byte[count];
            for (var read = 0; read < count;)
            {
                var n = stream.Read(buffer, read, count - read);
                if (n <= 0) throw new EndOfStreamException();
                read += n;
            }
            return buffer;
        }
    }
}
