/*
 * Runs the media side of the integration server. On each new connection it sends a random salt,
 * then reads a login record and checks its password hash against the account. It replies with a
 * reverse hash and registers the device through Parent.GetOrAddDevice. After login, incoming bytes
 * are split into length-prefixed packets, which become frame objects or scan, NFC, location and
 * menu-event notifications, and frames are raised through NewFrameEvent. Pre-login state lives in
 * _connectProcessEndpoints, keyed by remote endpoint and guarded by one lock, and the statistics
 * and poll-check threads also read it. Those threads report frame numbers, roll frame-rate
 * counters and drop silent clients until Dispose cancels them and waits for both to finish.
 */
namespace Logistream.Integration.MobileCam {
    using Flekosoft.Common.Network;

    using Logistream.Integration.MobileCam.Interaction.Frames;
    using Logistream.Integration.MobileCam.Json;

    using Newtonsoft.Json;

    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Security.Cryptography.X509Certificates;
    using System.Text;
    using System.Threading;

    using Encoding = System.Text.Encoding;

    /// <inheritdoc />
    /// <summary>
    /// Media protocol for integrations.
    /// </summary>
    /// <seealso cref="T:Logistream.Integration.MobileCam.MobileCamProtocol" />
    internal class MobileCamMediaProtocol : MobileCamProtocol {
        /// <summary>
        /// Cancelled by Dispose to end StatisticUpdateThread; its token is passed as the thread
        /// start argument.
        /// </summary>
        private readonly CancellationTokenSource _statisticUpdateThreadCancellationTokenSource = new CancellationTokenSource();
        /// <summary>
        /// Manual-reset handle that the statistics thread sets as its last step, so Dispose can
        /// block on WaitOne until the thread has really exited.
        /// </summary>
        private readonly EventWaitHandle _statisticUpdateThreadFinishedWaitHandle = new EventWaitHandle(false, EventResetMode.ManualReset);

        /// <summary>
        /// The statistic update thread
        /// </summary>
        private readonly Thread _statisticUpdateThread;

        /// <summary>
        /// The connect process endpoints
        /// </summary>
        private readonly Dictionary<EndPoint, MediaProtocolConnectProcessEndpoint> _connectProcessEndpoints = new Dictionary<EndPoint, MediaProtocolConnectProcessEndpoint>();

        /// <summary>
        /// The connect process endpoints lock object
        /// </summary>
        private readonly object _connectProcessEndpointsLockObject = new object();

        /// <summary>
        /// The poll check thread
        /// </summary>
        private readonly Thread _pollCheckThread;

        /// <summary>
        /// The raw frames data path
        /// </summary>
        private readonly string _rawFramesDataPath;

        /// <summary>
        /// The poll check thread cancellation token source
        /// </summary>
        private readonly CancellationTokenSource _pollCheckThreadCancellationTokenSource = new CancellationTokenSource();

        /// <summary>
        /// The poll check thread finished wait handle
        /// </summary>
        private readonly EventWaitHandle _pollCheckThreadFinishedWaitHandle = new EventWaitHandle(false, EventResetMode.ManualReset);

        /// <inheritdoc />
        /// <summary>
        /// Initializes a new instance of the <see cref="T:Logistream.Integration.MobileCam.MobileCamMediaProtocol" /> class.
        /// </summary>
        /// <param name="mobileCamIntegration">The api.</param>
        /// <param name="serverCertificate">The server certificate.</param>
        public MobileCamMediaProtocol(MobileCamIntegrationServer mobileCamIntegration, X509Certificate serverCertificate)
            : base(mobileCamIntegration, "SmartphoneConnect media server", new MobileCamTcpProtocolServer(serverCertificate)) {
            // BaseDirectory is the application folder; if it were null, _rawFramesDataPath stays
            // null and raw-frame saving is skipped later by the IsNullOrEmpty check.
            var baseDirectory = AppDomain.CurrentDomain.BaseDirectory;

            if (baseDirectory != null) {
                // The trailing separator lets file names be appended directly to this path when
                // raw frames are written, with no further Path.Combine.
                this._rawFramesDataPath = Path.Combine(baseDirectory, @"RawFrames") + Path.DirectorySeparatorChar;
            }

            this.Port = "8081";

            // The handlers are attached before the threads start, so any connection seen by the
            // threads already has its salt entry in _connectProcessEndpoints.
            this.ConnectedEvent += this.MobileCamMediaProtocol_ConnectedEvent;
            this.DisconnectedEvent += this.MobileCamMediaProtocol_DisconnectedEvent;

            // The statistics thread starts immediately and runs until Dispose cancels its token;
            // it only acts on endpoints that have finished login (non-empty DeviceId).
            this._statisticUpdateThread = new Thread(this.StatisticUpdateThread) {
                Name = nameof(MobileCamMediaProtocol) + "_" + nameof(this.StatisticUpdateThread)
            };
            this._statisticUpdateThread.Start(this._statisticUpdateThreadCancellationTokenSource.Token);

            // With these values the poll thread checks roughly every 2 × PollWaitTimeoutMs (about
            // 2 s), so three silent rounds in a row, about 6 s, disconnect a client. They are set
            // before the poll thread starts so its first round uses them.
            this.PollFailLimit = 3;
            this.PollWaitTimeoutMs = 1000;

            this._pollCheckThread = new Thread(this.PollCheckThreadFunc);
            this._pollCheckThread.Start(this._pollCheckThreadCancellationTokenSource.Token);
        }

        /// <summary>
        /// Occurs when a new frame has arrived.
        /// </summary>
        public event EventHandler<NewFrameEventArgs> NewFrameEvent;

        /// <summary>
        /// Called when [MediaProtocolConnectProcessEnpoint Disconnected].
        /// </summary>
        private void MobileCamMediaProtocol_DisconnectedEvent(object sender, ConnectionEventArgs e) {
            // Runs for every disconnection, but only connections that still have a
            // pre-login/handshake entry get their media endpoint data cleared here. Removing the
            // entry is what releases the wait loop in DisconnectClient.
            lock (this._connectProcessEndpointsLockObject) {
                if (this._connectProcessEndpoints.ContainsKey(e.RemoteEndPoint)) {
                    this.Parent.ConnectedDevices.GetConnectionByRemoteEndpoint(e.RemoteEndPoint)?.MediaProtocolEndpointData.Clear();
                    if (this._connectProcessEndpoints.ContainsKey(e.RemoteEndPoint)) {
                        this._connectProcessEndpoints.Remove(e.RemoteEndPoint);
                    }
                }
            }
        }

        /// <summary>
        /// Called when [MediaProtocolConnectProcessEnpoint connected].
        /// </summary>
        private void MobileCamMediaProtocol_ConnectedEvent(object sender, ConnectionEventArgs e) {
            // Each connection gets its own salt, which is later mixed with the account password by
            // the hash helpers. The salt is generated outside the lock to keep the critical
            // section short.
            var salt = this.GenerateRandomString();
            lock (this._connectProcessEndpointsLockObject) {
                // If an entry for this remote endpoint already exists, it is kept unchanged,
                // including its stored salt.
                if (!this._connectProcessEndpoints.ContainsKey(e.RemoteEndPoint)) {
                    this._connectProcessEndpoints.Add(e.RemoteEndPoint, new MediaProtocolConnectProcessEndpoint(salt, (IPEndPoint)e.LocalEndPoint, (IPEndPoint)e.RemoteEndPoint));
                }
            }

            // The salt message is one length byte followed by the UTF-8 salt bytes. The cast keeps
            // only the low 8 bits, so the salt must stay under 256 bytes for the prefix to match
            // the payload.
            var sendData = new List<byte>();
            var saltAsBytes = Encoding.UTF8.GetBytes(salt);
            sendData.Add((byte)saltAsBytes.Length);
            sendData.AddRange(saltAsBytes);

            this.SendData(sendData.ToArray(), e.LocalEndPoint as IPEndPoint, e.RemoteEndPoint as IPEndPoint);
        }

        /// <summary>
        /// Disconnects the client.
        /// </summary>
        /// <param name="localEndPoint">The local end point.</param>
        /// <param name="remoteEndPoint">The remote end point.</param>
        internal override void DisconnectClient(IPEndPoint localEndPoint, IPEndPoint remoteEndPoint) {
            // A null remote endpoint makes this a no-op, so neither the base disconnect nor the
            // wait loop runs.
            if (remoteEndPoint == null) {
                return;
            }

            // The base call starts the disconnect; the connection's entry is removed later by
            // MobileCamMediaProtocol_DisconnectedEvent, not here.
            base.DisconnectClient(localEndPoint, remoteEndPoint);

            // Blocks the caller, polling every 1 ms, until the disconnected handler has removed
            // the entry for remoteEndPoint. When the method returns, a re-login from the same
            // endpoint starts with a fresh entry. If no entry exists, the loop exits after the
            // first check.
            var waiting = true;
            while (waiting) {
                lock (this._connectProcessEndpointsLockObject) {
                    waiting = this._connectProcessEndpoints.ContainsKey(remoteEndPoint);
                }

                Thread.Sleep(1);
            }
        }

        /// <summary>
        /// Polls the check thread function..
        /// </summary>
        /// <param name="o">The cancellation token.</param>
        private void PollCheckThreadFunc(object o) {
            // The thread start argument is the token from _pollCheckThreadCancellationTokenSource,
            // boxed as object.
            var cancellationToken = (CancellationToken)o;
            while (true) {
                try {
                    // One round is a plain sleep of PollWaitTimeoutMs followed by
                    // PollWaitTimeoutMs one-millisecond sleeps. Cancellation is only noticed in
                    // the second half, so a round lasts about twice PollWaitTimeoutMs, and Dispose
                    // may wait up to that long.
                    Thread.Sleep(this.PollWaitTimeoutMs);
                    for (var i = 0; i < this.PollWaitTimeoutMs; i++) {
                        Thread.Sleep(1);
                        cancellationToken.ThrowIfCancellationRequested();
                    }

                    // For each connected device, CheckPoll reads and clears the DataReceived flag
                    // set by DataReceivedInternal. Any received packet resets the failure count to
                    // 0; a silent round adds 1.
                    foreach (var endpoint in this.Parent.ConnectedDevices) {
                        if (!this.CheckPoll(endpoint)) {
                            endpoint.MediaProtocolEndpointData.PollFailCount++;
                        } else {
                            endpoint.MediaProtocolEndpointData.PollFailCount = 0;
                        }

                        // Example with PollFailLimit 3: counts go 1, 2, 3 over three silent
                        // rounds, and on the third the client is disconnected. DisconnectClient
                        // blocks this thread until the disconnected handler has run.
                        if (endpoint.MediaProtocolEndpointData.PollFailCount >= this.PollFailLimit) {
                            this.DisconnectClient(endpoint.MediaProtocolEndpointData.LocalIpEndPoint, endpoint.MediaProtocolEndpointData.RemoteIpEndPoint);
                        }
                    }
                } catch (OperationCanceledException) {
                    break;
                } catch (ThreadAbortException) {
                    break;
                } catch (Exception ex) {
                    this.OnErrorEvent(ex);
                }
            }

            // Signalled only after the loop has ended, which releases the WaitOne in Dispose.
            this._pollCheckThreadFinishedWaitHandle.Set();
        }

        /// <summary>
        /// Statistics the update thread.
        /// </summary>
        /// <param name="o">The cancellation token.</param>
        private void StatisticUpdateThread(object o) {
            // Each one-second cycle has two halves of 500 ms. Both halves send every logged-in
            // device its last processed frame number, and only the second half also publishes and
            // resets the frame-rate counters.
            var cancellationToken = (CancellationToken)o;
            while (true) {
                try {
                    Thread.Sleep(500);
                    cancellationToken.ThrowIfCancellationRequested();

                    // The values are copied under the lock so the loop can call SendData and
                    // DisconnectClient without holding it. DisconnectClient waits for the
                    // disconnected handler, which needs the same lock.
                    List<MediaProtocolConnectProcessEndpoint> connectProcessEndpoints;
                    lock (this._connectProcessEndpointsLockObject) {
                        connectProcessEndpoints = new List<MediaProtocolConnectProcessEndpoint>(this._connectProcessEndpoints.Values);
                    }

                    foreach (var connectProcessEndpoint in connectProcessEndpoints) {
                        // An empty DeviceId means the connection has not completed login yet, so
                        // nothing is sent to it.
                        if (string.IsNullOrEmpty(connectProcessEndpoint.DeviceId)) {
                            continue;
                        }

                        // The device is looked up by DeviceId. If it is no longer among the
                        // parent's connected devices, the leftover connection is dropped.
                        var endpoint = this.Parent.ConnectedDevices.GetConnection(connectProcessEndpoint.DeviceId);
                        if (endpoint == null) {
                            this.DisconnectClient(connectProcessEndpoint.LocalEndpoint, connectProcessEndpoint.RemoteEndpoint);
                            continue;
                        }

                        // BitConverter yields host byte order, and the reverse sends the value
                        // big-endian on little-endian hosts; this matches how received length
                        // fields are read.
                        var lastFrameNumBytes = BitConverter.GetBytes(endpoint.MediaProtocolEndpointData.LastFrameNum);
                        Array.Reverse(lastFrameNumBytes);

                        this.SendData(lastFrameNumBytes, connectProcessEndpoint.LocalEndpoint, connectProcessEndpoint.RemoteEndpoint);
                    }

                    Thread.Sleep(500);
                    cancellationToken.ThrowIfCancellationRequested();

                    lock (this._connectProcessEndpointsLockObject) {
                        connectProcessEndpoints = new List<MediaProtocolConnectProcessEndpoint>(this._connectProcessEndpoints.Values);
                    }

                    foreach (var connectProcessEndpoint in connectProcessEndpoints) {
                        if (string.IsNullOrEmpty(connectProcessEndpoint.DeviceId)) {
                            continue;
                        }

                        var endpoint = this.Parent.ConnectedDevices.GetConnection(connectProcessEndpoint.DeviceId);
                        if (endpoint == null) {
                            this.DisconnectClient(connectProcessEndpoint.LocalEndpoint, connectProcessEndpoint.RemoteEndpoint);
                            continue;
                        }

                        var endpointData = endpoint.MediaProtocolEndpointData;

                        var lastFrameNumBytes = BitConverter.GetBytes(endpointData.LastFrameNum);
                        Array.Reverse(lastFrameNumBytes);

                        this.SendData(lastFrameNumBytes, connectProcessEndpoint.LocalEndpoint, connectProcessEndpoint.RemoteEndpoint);

                        // The Internal counters are incremented per packet in DataReceivedInternal
                        // and reset here once per cycle, so VideoFrameRate and AudioFrameRate hold
                        // packets received in the last cycle of about one second. For example, 25
                        // H264 packets in a cycle give VideoFrameRate 25.
                        endpointData.VideoFrameRate = endpointData.VideoFrameRateInternal;
                        endpointData.VideoFrameRateInternal = 0;
                        endpointData.AudioFrameRate = endpointData.AudioFrameRateInternal;
                        endpointData.AudioFrameRateInternal = 0;
                        // This publishes the timestamp of the latest packet seen by the receiving
                        // side once per cycle.
                        endpointData.FrameGmt0Time = endpointData.FrameGmt0TimeInternal;
                    }
                } catch (OperationCanceledException) {
                    break;
                } catch (ThreadAbortException) {
                    break;
                } catch (Exception ex) {
                    this.OnErrorEvent(ex);
                }
            }

            // Set once the loop exits so Dispose can stop waiting for this thread.
            this._statisticUpdateThreadFinishedWaitHandle.Set();
        }

        /// <summary>
        /// ByteArray to string.
        /// </summary>
        /// <param name="ba">The ba.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="length">The length.</param>
        /// <returns>Result of converting byte array to string.</returns>
        private static string ByteArrayToString(byte[] ba, int offset, int length) {
            // Writes each byte as two lowercase hex digits, so {0x0A, 0xFF} becomes "0aff". Only
            // bytes from offset to offset + length - 1 are read; ba.Length only sizes the builder.
            var hex = new StringBuilder(ba.Length * 2);
            for (var i = offset; i < offset + length; i++) {
                hex.AppendFormat("{0:x2}", ba[i]);
            }

            return hex.ToString();
        }

        /// <summary>
        /// String to byte array.
        /// </summary>
        /// <param name="hex">The hexadecimal.</param>
        /// <returns>Result of converting string to byte array.</returns>
        private static byte[] StringToByteArray(string hex) {
            // Reads the string two hex digits at a time, the reverse of ByteArrayToString, so
            // "0aff" becomes {0x0A, 0xFF}. It expects an even number of digits, because an odd
            // length makes the last Substring call throw.
            var len = hex.Length;
            var bytes = new byte[len / 2];
            for (var i = 0; i < len; i += 2) {
                bytes[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);
            }

            return bytes;
        }

        /// <summary>
        /// Checks the poll.
        /// </summary>
        /// <param name="endpointData">The endpoint data.</param>
        /// <returns>True if data has received since last check.</returns>
        protected bool CheckPoll(EndpointData endpointData) {
            // Test-and-clear: true means at least one packet was completed since the previous
            // check. Clearing the flag makes the next check depend on new data only.
            if (!endpointData.MediaProtocolEndpointData.DataReceived) {
                return false;
            }

            endpointData.MediaProtocolEndpointData.DataReceived = false;

            return true;
        }

        /// <inheritdoc />
        /// <summary>
        /// Clients the data received.
        /// </summary>
        /// <param name="accountData">The account data.</param>
        /// <param name="endpointData">The endpoint data.</param>
        /// <param name="e">The <see cref="NetworkDataEventArgs"/> instance containing the event data.</param>
        protected override void DataReceivedInternal(AccountData accountData, EndpointData endpointData, NetworkDataEventArgs e) {
            try {
                // A null endpointData means the sender has not logged in yet, so the bytes are
                // treated as part of the login record. Data from a connection with no handshake
                // entry is ignored.
                if (endpointData == null) {
                    MediaProtocolConnectProcessEndpoint connectProcessEndpoint;
                    lock (this._connectProcessEndpointsLockObject) {
                        if (!this._connectProcessEndpoints.ContainsKey(e.RemoteEndPoint)) {
                            return;
                        }

                        connectProcessEndpoint = this._connectProcessEndpoints[e.RemoteEndPoint];
                    }

                    // Login bytes can arrive split over several reads, so they are accumulated
                    // until the whole record is present.
                    connectProcessEndpoint.Buffer.AddRange(e.Data);
                    // uint.MaxValue marks that the record length is not known yet. It is computed
                    // from the first byte of the chunk that starts the record. For example, a
                    // 3-byte name gives 1 + 3 + 32 + 32 = 68 bytes.
                    if (connectProcessEndpoint.DataCountToRead == uint.MaxValue) {
                        // первый пакет login: 1 байт на размер имени + имя + 32 байта на id устройства + 32 байта на хеш пароля
                        connectProcessEndpoint.DataCountToRead = e.Data[0] + 1u + 32u + 32u;
                    }
                    // Not enough bytes yet: nothing happens, and the next read appends to the same
                    // buffer.
                    if (connectProcessEndpoint.DataCountToRead > connectProcessEndpoint.Buffer.Count) {
                    } else {
                        // The name starts at offset 1, and its length is taken from the first
                        // buffered byte.
                        var login = Encoding.UTF8.GetString(connectProcessEndpoint.Buffer.ToArray(), 1, connectProcessEndpoint.Buffer[0]);

                        var account = this.Parent.Accounts.GetAccount(login);
                        if (account == null) {
                            this.AppendDebugLogMessage($"{this.InstanceName}: {e.RemoteEndPoint} unknown username");
                            this.DisconnectClient(e.LocalEndPoint, e.RemoteEndPoint);
                            return;
                        }

                        // A connection without a salt cannot be verified, so it is rejected before
                        // any hash is computed.
                        if (connectProcessEndpoint.RandomString == String.Empty) {
                            this.AppendDebugLogMessage($"{this.InstanceName}: {e.RemoteEndPoint} logon internal error: empty random string");
                            this.DisconnectClient(e.LocalEndPoint, e.RemoteEndPoint);
                            return;
                        }

                        // The expected hash combines this connection's salt with the stored
                        // password. It is compared as lowercase hex with the 32 received hash
                        // bytes, so the helper's output must use the same 64-character lowercase
                        // form to match.
                        var hashAsString = this.GetStraightHashString(connectProcessEndpoint.RandomString, account.Password);
                        // The device id is the 32 bytes right after the name, kept as a
                        // 64-character lowercase hex string. The hash is the 32 bytes after that.
                        var deviceId = ByteArrayToString(connectProcessEndpoint.Buffer.ToArray(), 1 + connectProcessEndpoint.Buffer[0], 32);
                        var receivedHash = ByteArrayToString(connectProcessEndpoint.Buffer.ToArray(), 1 + connectProcessEndpoint.Buffer[0] + 32, 32);

                        if (!string.Equals(hashAsString, receivedHash)) {
                            this.AppendDebugLogMessage($"{this.InstanceName}: {e.RemoteEndPoint} Incorrect password");
                            this.DisconnectClient(e.LocalEndPoint, e.RemoteEndPoint);
                            return;
                        }

                        // One account may stream from one device at a time. A login from the same
                        // device replaces the old media connection, and DisconnectClient waits
                        // until the old one is gone. A login from a different device is refused
                        // while the first is connected.
                        if (account.IsLoggedOn) {
                            if (account.EndpointData?.MediaProtocolEndpointData?.IsConnected == true) {
                                if (account.EndpointData.DeviceId == deviceId) {
                                    this.DisconnectClient(account.EndpointData.MediaProtocolEndpointData.LocalIpEndPoint, account.EndpointData.MediaProtocolEndpointData.RemoteIpEndPoint);
                                } else {
                                    this.AppendDebugLogMessage($"{this.InstanceName}: {e.RemoteEndPoint} Already logged on on other device");
                                    this.DisconnectClient(e.LocalEndPoint, e.RemoteEndPoint);
                                    return;
                                }
                            }
                        }

                        // Sending the reverse hash lets the client verify the server. The hex
                        // string is converted back to raw bytes before it is sent.
                        var reverseHashString = this.GetReverseHashString(connectProcessEndpoint.RandomString, account.Password);
                        var reverseHashBytes = StringToByteArray(reverseHashString);
                        this.SendData(reverseHashBytes, e.LocalEndPoint, e.RemoteEndPoint);

                        this.AppendDebugLogMessage($"{this.InstanceName}: {e.RemoteEndPoint} Auth: {login}");

                        // Registers or reuses the device record under this login and device id;
                        // from then on the base class supplies non-null endpointData for this
                        // connection.
                        var device = this.Parent.GetOrAddDevice(login, deviceId, null, null, e.LocalEndPoint, e.RemoteEndPoint);

                        // The device's receive state is reset so the next 4 bytes are read as a
                        // packet length prefix.
                        device.MediaProtocolEndpointData.Buffer.Clear();
                        device.MediaProtocolEndpointData.DataCountToRead = 4u;

                        // The entry is reset to its unknown-length state. Any bytes in this buffer
                        // past the login record are dropped here. Setting DeviceId is what makes
                        // the statistics thread start sending frame numbers to this connection.
                        connectProcessEndpoint.Buffer.Clear();
                        connectProcessEndpoint.DataCountToRead = uint.MaxValue;
                        connectProcessEndpoint.DeviceId = deviceId;
                    }
                } else {
                    // Without account data, events and frames cannot be attributed to a login, so
                    // the data is reported as an error and not buffered.
                    if (accountData == null) {
                        this.OnErrorEvent(new ArgumentException(nameof(accountData)));
                        return;
                    }

                    endpointData.MediaProtocolEndpointData.Buffer.AddRange(e.Data);

                    // One read can hold several packets, or only part of one. The loop keeps
                    // extracting whole packets while the buffer holds at least DataCountToRead
                    // bytes, and leaves any remainder for the next read.
                    while (endpointData.MediaProtocolEndpointData.DataCountToRead <= endpointData.MediaProtocolEndpointData.Buffer.Count) {
                    // The first 4 bytes are a big-endian length. It counts the whole packet
                    // including those 4 bytes, because the prefix is not removed before the packet
                    // is cut. For example, 00 00 00 10 means a 16-byte packet with 12 bytes after
                    // the prefix.
                    if (!endpointData.MediaProtocolEndpointData.GotPacketLength && endpointData.MediaProtocolEndpointData.DataCountToRead <= endpointData.MediaProtocolEndpointData.Buffer.Count) {
                        endpointData.MediaProtocolEndpointData.GotPacketLength = true;

                        var dataCountToReadBytes = endpointData.MediaProtocolEndpointData.Buffer.GetRange(0, 4).ToArray();
                        Array.Reverse(dataCountToReadBytes);

                        endpointData.MediaProtocolEndpointData.DataCountToRead = BitConverter.ToUInt32(dataCountToReadBytes, 0);
                    }

                    // The packet, prefix included, is taken off the front of the buffer. The state
                    // then returns to waiting for the next 4-byte prefix.
                    if (endpointData.MediaProtocolEndpointData.GotPacketLength && endpointData.MediaProtocolEndpointData.DataCountToRead <= endpointData.MediaProtocolEndpointData.Buffer.Count) {
                        // Any complete packet counts as a sign of life for the poll-check thread.
                        endpointData.MediaProtocolEndpointData.DataReceived = true;

                        var packetBuffer = endpointData.MediaProtocolEndpointData.Buffer.GetRange(0, (int)endpointData.MediaProtocolEndpointData.DataCountToRead).ToArray();
                        endpointData.MediaProtocolEndpointData.Buffer.RemoveRange(0, (int)endpointData.MediaProtocolEndpointData.DataCountToRead);
                        endpointData.MediaProtocolEndpointData.GotPacketLength = false;
                        endpointData.MediaProtocolEndpointData.DataCountToRead = 4;

                        var mediaPacket = new MediaPacket(packetBuffer, endpointData.GmtOffsetMs);
                        Frame frame = null;

                        // The latest packet time is stored here and copied to FrameGmt0Time once
                        // per cycle by the statistics thread.
                        endpointData.MediaProtocolEndpointData.FrameGmt0Time = mediaPacket.Gmt0Time;

                        // When saving is enabled for the device, each media packet body is written
                        // to its own file. The name holds the packet type, packet number, local
                        // save time and packet GMT0 time. Event, scan, NFC and location packets
                        // are not saved.
                        if (endpointData.MediaProtocolEndpointData.SaveRawFrames && !string.IsNullOrEmpty(this._rawFramesDataPath)) {
                            if (!Directory.Exists(this._rawFramesDataPath)) {
                                Directory.CreateDirectory(this._rawFramesDataPath);
                            }

                            switch (mediaPacket.PacketType) {
                                case MediaPacketType.H264:
                                case MediaPacketType.Jpeg:
                                case MediaPacketType.G711:
                                case MediaPacketType.ACC:
                                    File.WriteAllBytes($"{this._rawFramesDataPath}{mediaPacket.PacketType}_{mediaPacket.Number}_RealTime__{DateTime.Now:yyyy_MM_dd_HH_mm_ss_fff}__GMT0Time__{mediaPacket.Gmt0Time:yyyy_MM_dd_HH_mm_ss_fff}.txt", mediaPacket.Buffer);
                                    break;
                            }
                        }

                        switch (mediaPacket.PacketType) {
                            // H264 and Jpeg count toward the video rate, and G711 and ACC toward
                            // the audio rate. These counters are published and reset by the
                            // statistics thread.
                            case MediaPacketType.H264:
                                endpointData.MediaProtocolEndpointData.VideoFrameRateInternal++;
                                endpointData.MediaProtocolEndpointData.VideoCodec = mediaPacket.PacketType;

                                if (mediaPacket.IsH264ConfigFrame) {
                                    // A separate MediaPacket is parsed from the same bytes and
                                    // kept on the endpoint as the latest H264 configuration,
                                    // alongside the frame raised now.
                                    endpointData.MediaProtocolEndpointData.H264ConfigFrame = new MediaPacket(packetBuffer, endpointData.GmtOffsetMs);
                                    frame = new H264ConfigFrame(mediaPacket.Gmt0Time, mediaPacket.GmtOffset, mediaPacket.Number, endpointData.DeviceId, mediaPacket.H264ConfigFrame.Pps.ToList().AsReadOnly(), mediaPacket.H264ConfigFrame.Sps.ToList().AsReadOnly());
                                } else {
                                    frame = new H264Frame(mediaPacket.Gmt0Time, mediaPacket.GmtOffset, mediaPacket.Number, endpointData.DeviceId, mediaPacket.FrameBody.ToList().AsReadOnly(), mediaPacket.IsKeyFrame);
                                }

                                break;

                            case MediaPacketType.Jpeg:
                                endpointData.MediaProtocolEndpointData.VideoFrameRateInternal++;
                                endpointData.MediaProtocolEndpointData.VideoCodec = mediaPacket.PacketType;
                                frame = new JpegFrame(mediaPacket.Gmt0Time, mediaPacket.GmtOffset, mediaPacket.Number, endpointData.DeviceId, mediaPacket.FrameBody.ToList().AsReadOnly());
                                break;

                            case MediaPacketType.G711:
                                endpointData.MediaProtocolEndpointData.AudioFrameRateInternal++;
                                endpointData.MediaProtocolEndpointData.AudioCodec = mediaPacket.PacketType;
                                frame = new G711Frame(mediaPacket.Gmt0Time, mediaPacket.GmtOffset, mediaPacket.Number, endpointData.DeviceId, mediaPacket.FrameBody.ToList().AsReadOnly());
                                break;

                            case MediaPacketType.ACC:
                                endpointData.MediaProtocolEndpointData.AudioFrameRateInternal++;
                                endpointData.MediaProtocolEndpointData.AudioCodec = mediaPacket.PacketType;
                                frame = new ACCFrame(mediaPacket.Gmt0Time, mediaPacket.GmtOffset, mediaPacket.Number, endpointData.DeviceId, mediaPacket.FrameBody.ToList().AsReadOnly());
                                break;

                            // When IsH264ConfigFrame is set on an event packet, the JSON text
                            // comes from PhotoEventFrame.EventBody and the frame later carries
                            // PhotoBody. Otherwise the whole FrameBody is the JSON text.
                            case MediaPacketType.Event:
                                try {
                                    string eventBody;
                                    if (mediaPacket.IsH264ConfigFrame) {
                                        eventBody = Encoding.UTF8.GetString(mediaPacket.PhotoEventFrame.EventBody);
                                    } else {
                                        eventBody = Encoding.UTF8.GetString(mediaPacket.FrameBody);
                                    }

                                    var commandEvent = JsonConvert.DeserializeObject<CommandEvent>(eventBody);

                                    // float.Epsilon and DateTime.MinValue mark that no location
                                    // was sent. TryParse also leaves MinValue when the time text
                                    // cannot be parsed.
                                    DateTime commandDt = DateTime.MinValue;
                                    var commandLatitude = float.Epsilon;
                                    var commandLongitude = float.Epsilon;
                                    var commandAltitude = float.Epsilon;
                                    var commandVertical = float.Epsilon;
                                    var commandBearing = float.Epsilon;
                                    var commandSpeed = float.Epsilon;
                                    if (commandEvent?.location != null) {
                                        DateTime.TryParse(commandEvent?.location.time, out commandDt);
                                        commandLongitude = commandEvent.location.longitude;
                                        commandLatitude = commandEvent.location.latitude;
                                        commandAltitude = commandEvent.location.altitude;
                                        commandVertical = commandEvent.location.vertical;
                                        commandBearing = commandEvent.location.bearing;
                                        commandSpeed = commandEvent.location.speed;
                                    }

                                    this.AppendDebugLogMessage($"{this.InstanceName}: {e.RemoteEndPoint} Message: Id: {commandEvent.id} Comment: {commandEvent.comment} Choise: {commandEvent.choice}");
                                    var localTime = mediaPacket.GetLocalTime();

                                    // The event id is looked up in the account's menu. If no menu
                                    // entry matches, no frame or event is raised, and the later
                                    // null-frame check reports an error.
                                    var menuEvent = this.FindEvent(accountData.Menu.list, commandEvent.id);

                                    if (menuEvent != null) {
                                        var answer = string.Empty;
                                        // For "choice", the answer is the option at the sent
                                        // index, and an index past the end leaves it empty. For
                                        // "comment", the sent text is used. Any other type keeps
                                        // an empty answer.
                                        switch (menuEvent.type) {
                                            case "choice":
                                                var eventChoice = (EventChoice)menuEvent;
                                                if (commandEvent.choice >= eventChoice.choice.Count) {
                                                    break;
                                                }

                                                answer = eventChoice.choice[commandEvent.choice];
                                                break;

                                            case "comment":
                                                if (commandEvent.comment != null) {
                                                    answer = commandEvent.comment;
                                                }

                                                break;
                                        }

                                        if (mediaPacket.IsH264ConfigFrame) {
                                            frame = new EventFrame(mediaPacket.Gmt0Time, mediaPacket.GmtOffset, mediaPacket.Number, endpointData.DeviceId, mediaPacket.PhotoEventFrame.PhotoBody.ToList().AsReadOnly(), menuEvent.type, menuEvent.name, answer);
                                        } else {
                                            frame = new EventFrame(mediaPacket.Gmt0Time, mediaPacket.GmtOffset, mediaPacket.Number, endpointData.DeviceId, menuEvent.type, menuEvent.name, answer);
                                        }

                                        this.OnEventEvent(localTime, string.Empty, accountData.Login, e.RemoteEndPoint, mediaPacket.Number, endpointData.DeviceId, menuEvent.name, menuEvent.type, answer, commandDt, commandLongitude, commandLatitude, commandAltitude, commandVertical, commandBearing, commandSpeed);
                                    }
                                } catch (Exception ex) {
                                    Console.WriteLine(ex);
                                    throw;
                                }

                                break;

                            case MediaPacketType.Scan:
                                try {
                                    var localTime = mediaPacket.GetLocalTime();

                                    DateTime scanDt = DateTime.MinValue;
                                    var scanLatitude = float.Epsilon;
                                    var scanLongitude = float.Epsilon;
                                    var scanAltitude = float.Epsilon;
                                    var scanVertical = float.Epsilon;
                                    var scanBearing = float.Epsilon;
                                    var scanSpeed = float.Epsilon;
                                    // When IsH264ConfigFrame is set, FrameBody starts with a
                                    // 4-byte big-endian JSON length followed by that JSON. For
                                    // example, 00 00 00 2A means 42 JSON bytes starting at offset
                                    // 4. The attached photo is read from
                                    // PhotoEventFrame.PhotoBody.
                                    if (mediaPacket.IsH264ConfigFrame) {
                                        var scanBytes = new List<byte>(mediaPacket.FrameBody);

                                        var jsonLengthBytes = scanBytes.GetRange(0, 4).ToArray();
                                        Array.Reverse(jsonLengthBytes);
                                        var jsonLength = BitConverter.ToUInt32(jsonLengthBytes, 0);

                                        var commandScan = JsonConvert.DeserializeObject<CommandScan>(Encoding.UTF8.GetString(scanBytes.GetRange(4, (int)jsonLength).ToArray()));
                                        if (commandScan?.location != null) {
                                            DateTime.TryParse(commandScan?.location.time, out scanDt);
                                            scanLongitude = commandScan.location.longitude;
                                            scanLatitude = commandScan.location.latitude;
                                            scanAltitude = commandScan.location.altitude;
                                            scanVertical = commandScan.location.vertical;
                                            scanBearing = commandScan.location.bearing;
                                            scanSpeed = commandScan.location.speed;
                                        }

                                        // A null deserialization result produces no frame and no
                                        // scan event, which leads to the null-frame error report
                                        // further down.
                                        if (commandScan != null) {
                                            this.AppendDebugLogMessage($"{this.InstanceName}: {e.RemoteEndPoint} Scan: {commandScan.parsed}");

                                            frame = new ScanFrame(mediaPacket.Gmt0Time, mediaPacket.GmtOffset, mediaPacket.Number, endpointData.DeviceId, mediaPacket.PhotoEventFrame.PhotoBody.ToList().AsReadOnly());
                                            this.OnScannedDataEvent(localTime, string.Empty, accountData.Login, e.RemoteEndPoint, mediaPacket.Number, endpointData.DeviceId, ScannedDataType.BarQrCode, commandScan.parsed, scanDt, scanLongitude, scanLatitude, scanAltitude, scanVertical, scanBearing, scanSpeed);
                                        }
                                    } else {
                                        // Without the flag, the whole FrameBody is the scan JSON
                                        // and the ScanFrame carries no photo.
                                        var commandScan = JsonConvert.DeserializeObject<CommandScan>(Encoding.UTF8.GetString(mediaPacket.FrameBody));

                                        if (commandScan != null) {
                                            if (commandScan?.location != null) {
                                                DateTime.TryParse(commandScan?.location.time, out scanDt);
                                                scanLongitude = commandScan.location.longitude;
                                                scanLatitude = commandScan.location.latitude;
                                                scanAltitude = commandScan.location.altitude;
                                                scanVertical = commandScan.location.vertical;
                                                scanBearing = commandScan.location.bearing;
                                                scanSpeed = commandScan.location.speed;
                                            }

                                            this.AppendDebugLogMessage($"{this.InstanceName}: {e.RemoteEndPoint} Scan: {commandScan.parsed}");

                                            frame = new ScanFrame(mediaPacket.Gmt0Time, mediaPacket.GmtOffset, mediaPacket.Number, endpointData.DeviceId);
                                            this.OnScannedDataEvent(localTime, string.Empty, accountData.Login, e.RemoteEndPoint, mediaPacket.Number, endpointData.DeviceId, ScannedDataType.BarQrCode, commandScan.parsed, scanDt, scanLongitude, scanLatitude, scanAltitude, scanVertical, scanBearing, scanSpeed);
                                        }
                                    }
                                } catch (Exception ex) {
                                    Console.WriteLine(ex);
                                    throw;
                                }

                                break;

                            // A location packet only raises OnLocationEvent. It creates no frame,
                            // which is why the null-frame check below exempts this type.
                            case MediaPacketType.Location:
                                try {
                                    var localTime = mediaPacket.GetLocalTime();
                                    var location = JsonConvert.DeserializeObject<Json.Location>(Encoding.UTF8.GetString(mediaPacket.FrameBody));
                                    if (location != null) {
                                        DateTime.TryParse(location?.time, out DateTime locationDt);
                                        this.OnLocationEvent(localTime, string.Empty, accountData.Login, e.RemoteEndPoint, mediaPacket.Number, endpointData.DeviceId, locationDt, location.longitude, location.latitude, location.altitude, location.vertical, location.bearing, location.speed);
                                    }
                                } catch (Exception ex) {
                                    Console.WriteLine(ex);
                                    throw;
                                }

                                break;

                            // NFC packets use the same two body layouts as Scan. The only
                            // differences are that the value comes from nfc_id and the scanned
                            // type is Nfc.
                            case MediaPacketType.Nfc:
                                try {
                                    var localTime = mediaPacket.GetLocalTime();

                                    DateTime scanDt = DateTime.MinValue;
                                    var scanLatitude = float.Epsilon;
                                    var scanLongitude = float.Epsilon;
                                    var scanAltitude = float.Epsilon;
                                    var scanVertical = float.Epsilon;
                                    var scanBearing = float.Epsilon;
                                    var scanSpeed = float.Epsilon;
                                    if (mediaPacket.IsH264ConfigFrame) {
                                        var scanBytes = new List<byte>(mediaPacket.FrameBody);

                                        var jsonLengthBytes = scanBytes.GetRange(0, 4).ToArray();
                                        Array.Reverse(jsonLengthBytes);
                                        var jsonLength = BitConverter.ToUInt32(jsonLengthBytes, 0);

                                        var commandNfc = JsonConvert.DeserializeObject<CommandNfc>(Encoding.UTF8.GetString(scanBytes.GetRange(4, (int)jsonLength).ToArray()));
                                        if (commandNfc?.location != null) {
                                            DateTime.TryParse(commandNfc?.location.time, out scanDt);
                                            scanLongitude = commandNfc.location.longitude;
                                            scanLatitude = commandNfc.location.latitude;
                                            scanAltitude = commandNfc.location.altitude;
                                            scanVertical = commandNfc.location.vertical;
                                            scanBearing = commandNfc.location.bearing;
                                            scanSpeed = commandNfc.location.speed;
                                        }

                                        if (commandNfc != null) {
                                            this.AppendDebugLogMessage($"{this.InstanceName}: {e.RemoteEndPoint} NFC: {commandNfc.nfc_id}");

                                            frame = new ScanFrame(mediaPacket.Gmt0Time, mediaPacket.GmtOffset, mediaPacket.Number, endpointData.DeviceId, mediaPacket.PhotoEventFrame.PhotoBody.ToList().AsReadOnly());
                                            this.OnScannedDataEvent(localTime, string.Empty, accountData.Login, e.RemoteEndPoint, mediaPacket.Number, endpointData.DeviceId, ScannedDataType.Nfc, commandNfc.nfc_id, scanDt, scanLongitude, scanLatitude, scanAltitude, scanVertical, scanBearing, scanSpeed);
                                        }
                                    } else {
                                        var commandNfc = JsonConvert.DeserializeObject<CommandNfc>(Encoding.UTF8.GetString(mediaPacket.FrameBody));

                                        if (commandNfc != null) {
                                            if (commandNfc?.location != null) {
                                                DateTime.TryParse(commandNfc?.location.time, out scanDt);
                                                scanLongitude = commandNfc.location.longitude;
                                                scanLatitude = commandNfc.location.latitude;
                                                scanAltitude = commandNfc.location.altitude;
                                                scanVertical = commandNfc.location.vertical;
                                                scanBearing = commandNfc.location.bearing;
                                                scanSpeed = commandNfc.location.speed;
                                            }

                                            this.AppendDebugLogMessage($"{this.InstanceName}: {e.RemoteEndPoint} NFC: {commandNfc.nfc_id}");

                                            frame = new ScanFrame(mediaPacket.Gmt0Time, mediaPacket.GmtOffset, mediaPacket.Number, endpointData.DeviceId);
                                            this.OnScannedDataEvent(localTime, string.Empty, accountData.Login, e.RemoteEndPoint, mediaPacket.Number, endpointData.DeviceId, ScannedDataType.Nfc, commandNfc.nfc_id, scanDt, scanLongitude, scanLatitude, scanAltitude, scanVertical, scanBearing, scanSpeed);
                                        }
                                    }
                                } catch (Exception ex) {
                                    Console.WriteLine(ex);
                                    throw;
                                }

                                break;

                            default:
                                // Any other packet type throws. The outer catch reports it, so the
                                // rest of the buffer waits for the next read.
                                throw new ArgumentOutOfRangeException();
                        }

                        // This is the number the statistics thread sends back, reporting the last
                        // packet fully processed by the server.
                        endpointData.MediaProtocolEndpointData.LastFrameNum = mediaPacket.Number;

                        // Frames are only published once the account's endpoint has a device id. A
                        // missing frame counts as an error for every type except Location.
                        if (!string.IsNullOrEmpty(accountData.EndpointData?.DeviceId)) {
                            if (frame != null) {
                                this.OnNewFrameEvent(accountData, frame, e.RemoteEndPoint);
                            } else if (mediaPacket.PacketType != MediaPacketType.Location) {
                                this.OnErrorEvent(new ArgumentException(nameof(frame)));
                            }
                        }
                    }
                    }
                }
            } catch (ThreadAbortException) {
            } catch (Exception ex) {
                this.OnErrorEvent(ex);
            }
        }

        /// <summary>
        /// Called when [new frame event].
        /// </summary>
        /// <param name="accountData">The account data.</param>
        /// <param name="frame">The frame.</param>
        /// <param name="remoteEndPoint">The remote end point.</param>
        protected void OnNewFrameEvent(AccountData accountData, Frame frame, IPEndPoint remoteEndPoint) {
            // Handlers mark eventArgs.HasReceiver when they take the frame. The flag is then
            // copied to the endpoint, so the endpoint records whether anyone is receiving its
            // stream.
            var eventArgs = new NewFrameEventArgs(accountData, frame, accountData.EndpointData.DeviceId, remoteEndPoint);
            this.NewFrameEvent?.Invoke(this, eventArgs);
            accountData.EndpointData.MediaProtocolEndpointData.HasVideoStreamReceiver = eventArgs.HasReceiver;
        }

        /// <inheritdoc />
        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                // Subscribers are removed first, so no new frames reach them while the threads are
                // being stopped.
                this.NewFrameEvent = null;

                // Each thread is cancelled and then awaited without a timeout. The statistics
                // thread notices cancellation after its current 500 ms sleep, and the poll thread
                // only during the second half of its round. The token sources and handles are
                // disposed only after the threads have stopped using them.
                if (this._statisticUpdateThread != null && this._statisticUpdateThread.IsAlive) {
                    this._statisticUpdateThreadCancellationTokenSource.Cancel();
                    this._statisticUpdateThreadFinishedWaitHandle.WaitOne(Timeout.Infinite);
                }

                this._statisticUpdateThreadCancellationTokenSource.Dispose();
                this._statisticUpdateThreadFinishedWaitHandle?.Dispose();

                if (this._pollCheckThread != null && this._pollCheckThread.IsAlive) {
                    this._pollCheckThreadCancellationTokenSource.Cancel();
                    this._pollCheckThreadFinishedWaitHandle.WaitOne(Timeout.Infinite);
                }

                this._pollCheckThreadCancellationTokenSource.Dispose();
                this._pollCheckThreadFinishedWaitHandle?.Dispose();
            }

            // The base class releases the shared protocol resources after both worker threads have
            // finished.
            base.Dispose(disposing);
        }
    }
}
