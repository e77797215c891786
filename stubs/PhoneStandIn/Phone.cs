// Stand-in for the SmartphoneConnect phone app (not available): the client side of the MobileCam
// server's two channels, written from the server code (Logistream.Integration.MobileCam). Control channel: WebSocket (RFC 6455
// framing by the System.Net.WebSockets.WebSocketProtocol package, opening handshake here) with JSON
// commands; media channel: TCP with the binary login and media packets. Both plain or with TLS
// (the server's certificate is accepted as it is). Used by the console program and by tests.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Security;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PhoneStandIn
{
    /// <summary>
    /// Media packet types (low nibble of the packet's type byte)
    /// </summary>
    public enum PacketType : byte
    {
        H264 = 0, G711 = 1, Jpeg = 2, Aac = 3, Event = 4, Scan = 5, Location = 6, Nfc = 7
    }

    public class Phone : IDisposable
    {
        /// <summary>The login salt, the same constant as in the server code</summary>
        public const string Salt = "SALT_PLACEHOLDER";

        /// <summary>Type byte flag: H.264 configuration (PPS/SPS), or "has photo" for event/scan/NFC</summary>
        public const byte ConfigOrPhotoFlag = 0x10;
        public const byte KeyFrameFlag = 0x20;

        private readonly string _host;
        private readonly int _controlPort;
        private readonly bool _useTls;
        private readonly string _password;
        private readonly object _sendLock = new object();
        private TcpClient _controlSocket;
        private WebSocket _webSocket;
        private TcpClient _mediaSocket;
        private Stream _mediaStream;
        private uint _packetNumber;
        private long _lastAck = -1;
        private long _lastSentTicks;
        private long _unreportedNumber;
        private volatile bool _isMediaConnected;

        public Phone(string host, int controlPort, bool useTls, string login, string password, string deviceName)
        {
            _host = host;
            _controlPort = controlPort;
            _useTls = useTls;
            Login = login;
            _password = password;
            using (var sha = SHA256.Create())
                DeviceIdBytes = sha.ComputeHash(Encoding.UTF8.GetBytes(deviceName ?? string.Empty));
            DeviceId = Hex(DeviceIdBytes);
        }

        public string Login { get; }
        /// <summary>The 32 raw device id bytes sent on the media channel</summary>
        public byte[] DeviceIdBytes { get; }
        /// <summary>device_id of the control channel: lowercase hex of DeviceIdBytes</summary>
        public string DeviceId { get; }
        /// <summary>Where the phone prints what it receives; null prints nothing</summary>
        public Action<string> Output { get; set; } = Console.WriteLine;
        /// <summary>Control messages received and not yet taken</summary>
        public BlockingCollection<JObject> ControlMessages { get; } = new BlockingCollection<JObject>();
        public bool IsControlClosed { get; private set; }
        public bool IsMediaConnected => _isMediaConnected;
        public long LastAck => Interlocked.Read(ref _lastAck);
        /// <summary>When the media channel last sent something</summary>
        public DateTime LastSentUtc => new DateTime(Interlocked.Read(ref _lastSentTicks), DateTimeKind.Utc);
        public int MediaPort { get; private set; }
        public long TimeZoneOffsetMs { get; set; }

        public static string Hex(byte[] bytes) => BitConverter.ToString(bytes).Replace("-", string.Empty).ToLower();

        private static string Sha256Hex(string text)
        {
            using (var sha = SHA256.Create())
                return Hex(sha.ComputeHash(Encoding.UTF8.GetBytes(text)));
        }

        public string Sign(string random) => Sha256Hex(random + Salt + Sha256Hex(Salt + _password));
        public string ReverseSign(string random) => Sha256Hex(Sha256Hex(Salt + _password) + Salt + random);

        private Stream OpenStream(TcpClient socket)
        {
            Stream stream = socket.GetStream();
            if (!_useTls) return stream;
            var ssl = new SslStream(stream, false, (s, c, ch, e) => true);
            ssl.AuthenticateAsClient(_host, null, SslProtocols.Tls12, false);
            return ssl;
        }

        // ---------------------------------------------------------------- control channel

        /// <summary>Connects the control channel and returns the server's token message</summary>
        public JObject ConnectControl(int timeoutMs = 5000)
        {
            _controlSocket = new TcpClient(_host, _controlPort) { NoDelay = true };
            var stream = OpenStream(_controlSocket);
            var key = Convert.ToBase64String(Guid.NewGuid().ToByteArray());
            var request = $"GET / HTTP/1.1\r\nHost: {_host}:{_controlPort}\r\nUpgrade: websocket\r\nConnection: Upgrade\r\nSec-WebSocket-Key: {key}\r\nSec-WebSocket-Version: 13\r\n\r\n";
            var requestBytes = Encoding.ASCII.GetBytes(request);
            stream.Write(requestBytes, 0, requestBytes.Length);
            var response = new StringBuilder();
            while (!response.ToString().EndsWith("\r\n\r\n"))
            {
                var b = stream.ReadByte();
                if (b < 0) throw new IOException("Control channel closed during the handshake");
                response.Append((char)b);
            }
            string accept;
            using (var sha1 = SHA1.Create())
                accept = Convert.ToBase64String(sha1.ComputeHash(Encoding.ASCII.GetBytes(key + "258EAFA5-E914-47DA-95CA-C5AB0DC85B11")));
            if (!response.ToString().StartsWith("HTTP/1.1 101") || !response.ToString().Contains(accept))
                throw new IOException("Bad handshake response: " + response);
            _webSocket = WebSocketProtocol.CreateFromStream(stream, false, null, TimeSpan.Zero);
            new Thread(ControlReceiveThreadFunc) { IsBackground = true }.Start();
            return WaitControl("token", timeoutMs);
        }

        private void ControlReceiveThreadFunc()
        {
            var buffer = new byte[65536];
            var message = new List<byte>();
            try
            {
                while (_webSocket.State == WebSocketState.Open)
                {
                    var result = _webSocket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None).GetAwaiter().GetResult();
                    if (result.MessageType == WebSocketMessageType.Close) break;
                    message.AddRange(buffer.Take(result.Count));
                    if (!result.EndOfMessage) continue;
                    var text = Encoding.UTF8.GetString(message.ToArray());
                    message.Clear();
                    Output?.Invoke("control< " + text);
                    ControlMessages.Add(JObject.Parse(text));
                }
            }
            catch (Exception e)
            {
                Output?.Invoke("control: " + e.Message);
            }
            IsControlClosed = true;
            Output?.Invoke("control: closed");
        }

        public void SendControl(object message)
        {
            var text = message as string ?? JsonConvert.SerializeObject(message);
            Output?.Invoke("control> " + text);
            lock (_sendLock)
                _webSocket.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(text)), WebSocketMessageType.Text, true, CancellationToken.None).GetAwaiter().GetResult();
        }

        /// <summary>Takes control messages until one with the command arrives; null on timeout</summary>
        public JObject WaitControl(string command, int timeoutMs = 5000)
        {
            var end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            while (true)
            {
                var left = (int)(end - DateTime.UtcNow).TotalMilliseconds;
                if (left <= 0 || !ControlMessages.TryTake(out var message, left)) return null;
                if ((string)message["command"] == command) return message;
            }
        }

        /// <summary>Sends auth for the token and returns the server's login reply (or its login error)</summary>
        public JObject LogIn(JObject token, int timeoutMs = 5000)
        {
            SendControl(new JObject
            {
                ["command"] = "auth", ["username"] = Login, ["device_id"] = DeviceId, ["sign"] = Sign((string)token["random"]),
                ["time_zone_offset"] = TimeZoneOffsetMs, ["version"] = "stand-in", ["first_auth"] = "false",
                ["battery"] = new JObject { ["charging"] = true, ["level"] = 0.9 }
            });
            var reply = WaitControl("login", timeoutMs);
            if (reply?["error"] == null && reply?["rsign"] != null)
            {
                if ((string)reply["rsign"] != ReverseSign((string)token["random"])) Output?.Invoke("control: the server's rsign does not match");
                var mediaServer = (string)reply["media_server"];
                MediaPort = int.Parse(mediaServer.Substring(mediaServer.LastIndexOf(':') + 1));
            }
            return reply;
        }

        public void SendState(bool charging = true, float level = 0.5f, float videoBitrate = 1000, float audioBitrate = 64)
        {
            SendControl(new JObject
            {
                ["command"] = "state", ["battery"] = new JObject { ["charging"] = charging, ["level"] = level },
                ["bitrates"] = new JObject { ["actually"] = new JObject { ["video"] = videoBitrate, ["audio"] = audioBitrate } }
            });
        }

        // ---------------------------------------------------------------- media channel

        /// <summary>Logs in on the media channel (port 0: the one the login reply named); true when the server's rsign matches</summary>
        public bool ConnectMedia(int port = 0, int timeoutMs = 5000)
        {
            _mediaSocket = new TcpClient(_host, port > 0 ? port : MediaPort) { NoDelay = true, ReceiveTimeout = timeoutMs };
            _mediaStream = OpenStream(_mediaSocket);
            var saltLength = _mediaStream.ReadByte();
            if (saltLength < 0) return false;
            var random = Encoding.ASCII.GetString(ReadExactly(saltLength));
            var loginBytes = Encoding.UTF8.GetBytes(Login);
            var packet = new List<byte> { (byte)loginBytes.Length };
            packet.AddRange(loginBytes);
            packet.AddRange(DeviceIdBytes);
            packet.AddRange(FromHex(Sign(random)));
            SendRaw(packet.ToArray());
            byte[] rsign;
            try
            {
                rsign = ReadExactly(32);
            }
            catch (IOException)
            {
                Output?.Invoke("media: disconnected by the server");
                return false;
            }
            var ok = rsign.SequenceEqual(FromHex(ReverseSign(random)));
            Output?.Invoke("media< rsign " + (ok ? "ok" : "wrong"));
            _mediaSocket.ReceiveTimeout = 0;
            _isMediaConnected = true;
            new Thread(MediaReceiveThreadFunc) { IsBackground = true }.Start();
            return ok;
        }

        private byte[] ReadExactly(int count)
        {
            var data = new byte[count];
            for (var offset = 0; offset < count;)
            {
                var read = _mediaStream.Read(data, offset, count - offset);
                if (read <= 0) throw new IOException("Media channel closed");
                offset += read;
            }
            return data;
        }

        private static byte[] FromHex(string hex) => Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16)).ToArray();

        private void MediaReceiveThreadFunc()
        {
            try
            {
                while (true)
                {
                    var ack = ReadExactly(4);
                    Array.Reverse(ack);
                    var number = BitConverter.ToUInt32(ack, 0);
                    Interlocked.Exchange(ref _lastAck, number);
                    // the server acknowledges the last packet it took; printed once it covers a printed packet
                    var unreported = Interlocked.Read(ref _unreportedNumber);
                    if (unreported != 0 && number >= unreported && Interlocked.CompareExchange(ref _unreportedNumber, 0, unreported) == unreported)
                        Output?.Invoke("media< ack " + number);
                }
            }
            catch (Exception)
            {
                // closed
            }
            _isMediaConnected = false;
            Output?.Invoke("media: closed");
        }

        public void SendRaw(byte[] data)
        {
            lock (_sendLock)
            {
                _mediaStream.Write(data, 0, data.Length);
                _mediaStream.Flush();
            }
            Interlocked.Exchange(ref _lastSentTicks, DateTime.UtcNow.Ticks);
        }

        private static byte[] BigEndian(byte[] bytes)
        {
            Array.Reverse(bytes);
            return bytes;
        }

        /// <summary>Builds a media packet: u32 total length, u32 number, i64 microseconds since 1970 UTC, type byte, body (big-endian)</summary>
        public static byte[] CreatePacket(uint number, DateTime timeUtc, PacketType type, byte flags, byte[] body)
        {
            var packet = new List<byte>();
            packet.AddRange(BigEndian(BitConverter.GetBytes((uint)(17 + body.Length))));
            packet.AddRange(BigEndian(BitConverter.GetBytes(number)));
            packet.AddRange(BigEndian(BitConverter.GetBytes((timeUtc - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).Ticks / 10)));
            packet.Add((byte)((byte)type | flags));
            packet.AddRange(body);
            return packet.ToArray();
        }

        /// <summary>Sends one media packet and returns its number; a quiet one is not printed, nor an ack that covers only quiet ones</summary>
        public uint SendPacket(PacketType type, byte flags, byte[] body, bool quiet = false)
        {
            var number = ++_packetNumber;
            if (!quiet)
            {
                Interlocked.Exchange(ref _unreportedNumber, number);
                Output?.Invoke($"media> {type} #{number} flags 0x{flags:x2} {body.Length} bytes");
            }
            SendRaw(CreatePacket(number, DateTime.UtcNow, type, flags, body));
            return number;
        }

        private static byte[] WithPhoto(byte[] json, byte[] photo)
        {
            var body = new List<byte>();
            body.AddRange(BigEndian(BitConverter.GetBytes((uint)json.Length)));
            body.AddRange(json);
            body.AddRange(BigEndian(BitConverter.GetBytes((uint)photo.Length)));
            body.AddRange(photo);
            return body.ToArray();
        }

        private uint SendJson(PacketType type, JObject json, byte[] photo)
        {
            var bytes = Encoding.UTF8.GetBytes(json.ToString(Formatting.None));
            return photo == null ? SendPacket(type, 0, bytes) : SendPacket(type, ConfigOrPhotoFlag, WithPhoto(bytes, photo));
        }

        private static JObject Location(float latitude, float longitude) => new JObject
        {
            ["latitude"] = latitude, ["longitude"] = longitude, ["time"] = DateTime.UtcNow.ToString("o"),
            ["altitude"] = 0f, ["vertical"] = 0f, ["bearing"] = 0f, ["speed"] = 0f
        };

        /// <summary>A menu event: the answer is choice[choice] for "choice" events, the comment for "comment" events</summary>
        public uint SendEvent(int id, int choice, string comment, byte[] photo = null)
        {
            return SendJson(PacketType.Event, new JObject
            {
                ["id"] = id, ["comment"] = comment, ["choice"] = choice, ["time"] = DateTime.UtcNow.ToString("o"),
                ["stamp"] = Guid.NewGuid().ToString(), ["request"] = _packetNumber + 1, ["location"] = Location(0, 0)
            }, photo);
        }

        public uint SendScan(string text, byte[] photo = null)
        {
            return SendJson(PacketType.Scan, new JObject
            {
                ["text"] = text, ["type"] = "QR_CODE", ["parsed"] = text, ["format"] = "QR_CODE", ["request"] = _packetNumber + 1, ["location"] = Location(0, 0)
            }, photo);
        }

        public uint SendNfc(string nfcId, byte[] photo = null)
        {
            return SendJson(PacketType.Nfc, new JObject
            {
                ["nfc_id"] = nfcId, ["tags"] = new JObject(), ["ndef_messages"] = new JArray(), ["location"] = Location(0, 0)
            }, photo);
        }

        public uint SendLocation(float latitude, float longitude)
        {
            return SendPacket(PacketType.Location, 0, Encoding.UTF8.GetBytes(Location(latitude, longitude).ToString(Formatting.None)));
        }

        /// <summary>H.264 configuration: PPS first, then SPS, each with a length byte</summary>
        public uint SendH264Config(byte[] pps, byte[] sps)
        {
            var body = new List<byte> { (byte)pps.Length };
            body.AddRange(pps);
            body.Add((byte)sps.Length);
            body.AddRange(sps);
            return SendPacket(PacketType.H264, ConfigOrPhotoFlag, body.ToArray());
        }

        public uint SendH264(byte[] data, bool isKeyFrame) => SendPacket(PacketType.H264, isKeyFrame ? KeyFrameFlag : (byte)0, data);
        public uint SendJpeg(byte[] data) => SendPacket(PacketType.Jpeg, 0, data);
        public uint SendG711(byte[] data) => SendPacket(PacketType.G711, 0, data);
        public uint SendAac(byte[] data) => SendPacket(PacketType.Aac, 0, data);

        /// <summary>Waits until the server acknowledges the packet number; false on timeout</summary>
        public bool WaitAck(uint number, int timeoutMs = 5000)
        {
            var end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            while (LastAck != number)
            {
                if (DateTime.UtcNow > end) return false;
                Thread.Sleep(20);
            }
            return true;
        }

        public void Dispose()
        {
            try
            {
                _webSocket?.Dispose();
            }
            catch (Exception)
            {
                // closing anyway
            }
            _controlSocket?.Close();
            _mediaStream?.Close();
            _mediaSocket?.Close();
        }
    }
}
