// Stand-in for the network part of the maker's base library Flekosoft.Common (not available from
// any registry), written from its callers in this repository: a WebSocket server (RFC 6455) over
// the library's TCP server, plain or with TLS. It answers the opening handshake (HandshakeEvent),
// reassembles text/binary messages (DataReceivedEvent), answers pings and close frames, and pings
// each client every PollIntervalMs; a client that sends nothing (not even a pong) for
// PollFailLimit intervals in a row is disconnected.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Flekosoft.Common.Logging;
using Flekosoft.Common.Network.Tcp;

namespace Flekosoft.Common.Network.WebSocket
{
    public class WebSocketServer : TcpServerBase
    {
        private const string HandshakeGuid = "258EAFA5-E914-47DA-95CA-C5AB0DC85B11";

        private class ClientState
        {
            public readonly List<byte> Buffer = new List<byte>();
            public readonly List<byte> Message = new List<byte>();
            public WebSocketOpcode MessageOpcode;
            public bool IsHandshakeDone;
            public bool DataReceived;
            public int PollFailCount;
            public IPEndPoint LocalEndPoint;
        }

        private readonly Dictionary<IPEndPoint, ClientState> _clients = new Dictionary<IPEndPoint, ClientState>();
        private readonly Thread _pollThread;
        private readonly CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();

        public WebSocketServer() : this("WebSocketServer")
        {
        }

        public WebSocketServer(string instanceName) : base(instanceName)
        {
            _pollThread = new Thread(PollThreadFunc) { IsBackground = true, Name = $"{this} poll" };
            _pollThread.Start(_cancellationTokenSource.Token);
        }

        public event EventHandler<ConnectionEventArgs> HandshakeEvent;
        public event EventHandler<DataReceivedEventArgs> DataReceivedEvent;

        public int PollIntervalMs { get; set; } = 1000;
        public int PollFailLimit { get; set; } = 3;

        /// <summary>
        /// Sends one frame with the opcode to the client; isFinal marks the last frame of a message
        /// </summary>
        public bool SendData(WebSocketOpcode opcode, byte[] data, IPEndPoint localEndPoint, IPEndPoint remoteEndPoint, bool isFinal)
        {
            return Write(CreateFrame(opcode, data ?? new byte[0], isFinal), localEndPoint, remoteEndPoint);
        }

        public override bool DisconnectClient(IPEndPoint localEndPoint, IPEndPoint remoteEndPoint)
        {
            bool isHandshakeDone;
            lock (_clients)
            {
                isHandshakeDone = remoteEndPoint != null && _clients.TryGetValue(remoteEndPoint, out var state) && state.IsHandshakeDone;
            }
            if (isHandshakeDone)
                SendData(WebSocketOpcode.Close, new byte[] { 0x03, 0xE8 }, localEndPoint, remoteEndPoint, true); // 1000 normal closure
            return base.DisconnectClient(localEndPoint, remoteEndPoint);
        }

        private static byte[] CreateFrame(WebSocketOpcode opcode, byte[] data, bool isFinal)
        {
            var frame = new List<byte>(data.Length + 10) { (byte)((isFinal ? 0x80 : 0) | (int)opcode) };
            if (data.Length < 126)
            {
                frame.Add((byte)data.Length);
            }
            else if (data.Length <= ushort.MaxValue)
            {
                frame.Add(126);
                frame.Add((byte)(data.Length >> 8));
                frame.Add((byte)data.Length);
            }
            else
            {
                frame.Add(127);
                var length = (ulong)data.Length;
                for (var i = 7; i >= 0; i--) frame.Add((byte)(length >> (8 * i)));
            }
            frame.AddRange(data);
            return frame.ToArray();
        }

        protected override void OnClientConnected(IPEndPoint localEndPoint, IPEndPoint remoteEndPoint)
        {
            lock (_clients)
            {
                _clients[remoteEndPoint] = new ClientState { LocalEndPoint = localEndPoint };
            }
            base.OnClientConnected(localEndPoint, remoteEndPoint);
        }

        protected override void OnClientDisconnected(IPEndPoint localEndPoint, IPEndPoint remoteEndPoint)
        {
            lock (_clients)
            {
                _clients.Remove(remoteEndPoint);
            }
            base.OnClientDisconnected(localEndPoint, remoteEndPoint);
        }

        protected override void ProcessDataInternal(NetworkDataEventArgs e)
        {
            ClientState state;
            lock (_clients)
            {
                if (!_clients.TryGetValue(e.RemoteEndPoint, out state)) return;
                state.DataReceived = true;
            }
            state.Buffer.AddRange(e.Data);
            if (!state.IsHandshakeDone && !ProcessHandshake(state, e)) return;
            while (ProcessFrame(state, e))
            {
            }
        }

        private bool ProcessHandshake(ClientState state, NetworkDataEventArgs e)
        {
            var text = Encoding.ASCII.GetString(state.Buffer.ToArray());
            var end = text.IndexOf("\r\n\r\n", StringComparison.Ordinal);
            if (end < 0) return false;
            state.Buffer.RemoveRange(0, end + 4);

            var lines = text.Substring(0, end).Split(new[] { "\r\n" }, StringSplitOptions.None);
            var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var line in lines.Skip(1))
            {
                var colon = line.IndexOf(':');
                if (colon > 0) headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
            }
            if (!lines[0].StartsWith("GET ", StringComparison.Ordinal)
                || !headers.TryGetValue("Upgrade", out var upgrade) || !upgrade.Equals("websocket", StringComparison.OrdinalIgnoreCase)
                || !headers.TryGetValue("Sec-WebSocket-Key", out var key))
            {
                AppendLogMessage(new LogRecord(DateTime.Now, new List<string> { $"{this}: Bad handshake from {e.RemoteEndPoint}: {lines[0]}" }, LogRecordLevel.Warning));
                Write(Encoding.ASCII.GetBytes("HTTP/1.1 400 Bad Request\r\nConnection: close\r\n\r\n"), e.LocalEndPoint, e.RemoteEndPoint);
                base.DisconnectClient(e.LocalEndPoint, e.RemoteEndPoint);
                return false;
            }
            string accept;
            using (var sha1 = SHA1.Create())
                accept = Convert.ToBase64String(sha1.ComputeHash(Encoding.ASCII.GetBytes(key + HandshakeGuid)));
            var response = "HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\nSec-WebSocket-Accept: " + accept + "\r\n\r\n";
            if (!Write(Encoding.ASCII.GetBytes(response), e.LocalEndPoint, e.RemoteEndPoint)) return false;
            state.IsHandshakeDone = true;
            HandshakeEvent?.Invoke(this, new ConnectionEventArgs(e.LocalEndPoint, e.RemoteEndPoint));
            return true;
        }

        /// <summary>
        /// Takes one whole frame from the buffer and handles it; false when no whole frame is there
        /// </summary>
        private bool ProcessFrame(ClientState state, NetworkDataEventArgs e)
        {
            var buffer = state.Buffer;
            if (buffer.Count < 2) return false;
            var isFinal = (buffer[0] & 0x80) != 0;
            var opcode = (WebSocketOpcode)(buffer[0] & 0x0F);
            var isMasked = (buffer[1] & 0x80) != 0;
            long length = buffer[1] & 0x7F;
            var offset = 2;
            if (length == 126)
            {
                if (buffer.Count < 4) return false;
                length = (buffer[2] << 8) | buffer[3];
                offset = 4;
            }
            else if (length == 127)
            {
                if (buffer.Count < 10) return false;
                length = 0;
                for (var i = 2; i < 10; i++) length = (length << 8) | buffer[i];
                offset = 10;
            }
            var maskOffset = offset;
            if (isMasked) offset += 4;
            if (buffer.Count < offset + length) return false;

            var payload = buffer.GetRange(offset, (int)length).ToArray();
            if (isMasked)
            {
                for (var i = 0; i < payload.Length; i++) payload[i] ^= buffer[maskOffset + i % 4];
            }
            buffer.RemoveRange(0, offset + (int)length);

            switch (opcode)
            {
                case WebSocketOpcode.Continuation:
                case WebSocketOpcode.Text:
                case WebSocketOpcode.Binary:
                    if (opcode != WebSocketOpcode.Continuation)
                    {
                        state.Message.Clear();
                        state.MessageOpcode = opcode;
                    }
                    state.Message.AddRange(payload);
                    if (isFinal)
                    {
                        var message = state.Message.ToArray();
                        state.Message.Clear();
                        DataReceivedEvent?.Invoke(this, new DataReceivedEventArgs(state.MessageOpcode, message, e.LocalEndPoint, e.RemoteEndPoint));
                    }
                    break;
                case WebSocketOpcode.Ping:
                    SendData(WebSocketOpcode.Pong, payload, e.LocalEndPoint, e.RemoteEndPoint, true);
                    break;
                case WebSocketOpcode.Pong:
                    break;
                case WebSocketOpcode.Close:
                    SendData(WebSocketOpcode.Close, payload.Take(2).ToArray(), e.LocalEndPoint, e.RemoteEndPoint, true);
                    base.DisconnectClient(e.LocalEndPoint, e.RemoteEndPoint);
                    return false;
                default:
                    AppendLogMessage(new LogRecord(DateTime.Now, new List<string> { $"{this}: Unknown opcode {opcode} from {e.RemoteEndPoint}" }, LogRecordLevel.Warning));
                    break;
            }
            return true;
        }

        private void PollThreadFunc(object o)
        {
            var cancellationToken = (CancellationToken)o;
            while (!cancellationToken.WaitHandle.WaitOne(Math.Max(PollIntervalMs, 10)))
            {
                try
                {
                    var toPing = new List<KeyValuePair<IPEndPoint, ClientState>>();
                    var toDisconnect = new List<KeyValuePair<IPEndPoint, ClientState>>();
                    lock (_clients)
                    {
                        foreach (var client in _clients.Where(c => c.Value.IsHandshakeDone))
                        {
                            if (client.Value.DataReceived)
                                client.Value.PollFailCount = 0;
                            else
                                client.Value.PollFailCount++;
                            client.Value.DataReceived = false;
                            if (PollFailLimit > 0 && client.Value.PollFailCount >= PollFailLimit)
                                toDisconnect.Add(client);
                            else
                                toPing.Add(client);
                        }
                    }
                    foreach (var client in toDisconnect)
                    {
                        AppendLogMessage(new LogRecord(DateTime.Now, new List<string> { $"{this}: {client.Key} did not answer {client.Value.PollFailCount} polls, disconnecting." }, LogRecordLevel.Warning));
                        DisconnectClient(client.Value.LocalEndPoint, client.Key);
                    }
                    foreach (var client in toPing)
                    {
                        SendData(WebSocketOpcode.Ping, new byte[0], client.Value.LocalEndPoint, client.Key, true);
                    }
                }
                catch (Exception exception)
                {
                    OnErrorEvent(exception);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _cancellationTokenSource.Cancel();
                if (_pollThread.IsAlive && _pollThread != Thread.CurrentThread) _pollThread.Join(5000);
                _cancellationTokenSource.Dispose();
            }
            base.Dispose(disposing);
            if (disposing)
            {
                HandshakeEvent = null;
                DataReceivedEvent = null;
            }
        }
    }
}
