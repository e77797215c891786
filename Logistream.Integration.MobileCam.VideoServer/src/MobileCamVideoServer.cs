/*
 * Runs a TCP video server, optionally over TLS with the integration server's certificate. It keeps
 * one VideoServerEndpointData per client, keyed by remote endpoint and guarded by _lockObject. It
 * reassembles incoming bytes into packets, answers command packets, and sends camera frames and
 * camera connect or disconnect events to the clients whose DeviceId matches. Frames are only
 * queued on each matching record, and that record's own thread sends them back through
 * SendEventData. A thread started in the constructor checks every PollWaitTimeoutMs that each
 * client sent a Poll, and it disconnects a client after PollFailLimit rounds in a row without one.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using Flekosoft.Common;
using Flekosoft.Common.Logging;
using Flekosoft.Common.Network;
using Flekosoft.Common.Network.Tcp;
using Logistream.Integration.MobileCam.Interaction;
using Logistream.Integration.MobileCam.Interaction.Frames;

namespace Logistream.Integration.MobileCam.VideoServer
{
    public class MobileCamVideoServer : PropertyChangedErrorNotifyDisposableBase
    {
        /// <summary>
        /// Runs for the whole lifetime of the object, whether the TCP server is started or not, and
        /// is stopped only by Dispose through the token and the wait handle below.
        /// </summary>
        private readonly Thread _pollCheckThread;
        private int _pollFailLimit;
        private int _pollWaitTimeoutMs;
        private readonly CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
        /// <summary>
        /// Manual reset, set once when the poll thread exits, so Dispose can block until the loop
        /// has really finished.
        /// </summary>
        private readonly EventWaitHandle _threadFinishedWaitHandle = new EventWaitHandle(false, EventResetMode.ManualReset);
        protected X509Certificate ServerCertificate { get; }
        private readonly MobileCamIntegrationServer _mobileCamIntegrationServer;
        private readonly TcpServer _server = new TcpServer();
        /// <summary>
        /// One record per remote endpoint. It is added on connect, disposed and removed on
        /// disconnect, and looked up for each received chunk; every access goes through
        /// _lockObject.
        /// </summary>
        private readonly Dictionary<EndPoint, VideoServerEndpointData> _endpointData = new Dictionary<EndPoint, VideoServerEndpointData>();
        private readonly object _lockObject = new object();
        
        private string _address = "127.0.0.1";
        private string _port = "8082";
        private bool _useEncryption = true;

        public MobileCamVideoServer(MobileCamIntegrationServer mobileCamIntegrationServer) : base("SmartphoneConnect video server")
        {
            _mobileCamIntegrationServer = mobileCamIntegrationServer;
            ServerCertificate = _mobileCamIntegrationServer.ServerCertificate;

            // Same defaults as ResetSettings, assigned before the poll thread starts so its first
            // wait already uses them.
            PollFailLimit = 3;
            PollWaitTimeoutMs = 3000;

            _pollCheckThread = new Thread(PollCheckThreadFunc);
            _pollCheckThread.Start(_cancellationTokenSource.Token);

            _server.ErrorEvent += _server_ErrorEvent;
            _server.PropertyChanged += _server_PropertyChanged;
            _server.DataReceivedEvent += _server_DataReceivedEvent;
            _server.ConnectedEvent += _server_ConnectedEvent;
            _server.DisconnectedEvent += _server_DisconnectedEvent;
            _server.StartListeningEvent += _server_StartListeningEvent;
        }

        private void _server_StartListeningEvent(object sender, EndPointArgs e)
        {
            Logger.Instance.AppendLog(new LogRecord(DateTime.Now, new List<string> { string.Format("{0}: Start listening at {1}.", InstanceName, e.EndPoint) }, LogRecordLevel.Information));
        }

        /// <summary>
        /// Loops until cancelled. Each round waits PollWaitTimeoutMs and then judges every
        /// connected client by whether a Poll arrived since the previous round.
        /// </summary>
        private void PollCheckThreadFunc(object o)
        {
            CancellationToken cancellationToken = (CancellationToken) o;

            while (true)
            {
                try
                {
                    // Sleeps in 1 ms steps instead of one long sleep so cancellation is seen
                    // almost at once. The TickCount difference is int arithmetic, so it stays
                    // correct when TickCount wraps. PollWaitTimeoutMs is re-read each step, so a
                    // change affects the wait in progress.
                    for (int start = Environment.TickCount; Environment.TickCount - start < PollWaitTimeoutMs;)
                    {
                        Thread.Sleep(1);
                        cancellationToken.ThrowIfCancellationRequested();
                    }

                    // Iterates a snapshot, so a client removed by DisconnectClient during the loop
                    // does not break the enumeration.
                    foreach (var endpointData in ConnectedClients)
                    {
                        if(endpointData.PollReceived)
                            endpointData.PollFailCount = 0;
                        else
                        {
                            // With the defaults of 3 and 3000 ms, a client that stops polling is
                            // counted 1, 2, then 3 at successive checks, and it is disconnected at
                            // the third check, about 9 s after the last check that saw a Poll.
                            endpointData.PollFailCount++;
                            if (endpointData.PollFailCount >= PollFailLimit)
                            {
                                _server.DisconnectClient(endpointData.LocalEndPoint, endpointData.RemoteEndPoint);
                            }
                        }
                        // Cleared every round, so each interval needs a fresh Poll from the
                        // client.
                        endpointData.PollReceived = false;
                    }
                }
                catch (OperationCanceledException)
                {
                    break;
                }
                catch (ThreadAbortException)
                {
                    break;
                }
                catch (Exception exception)
                {
                    OnErrorEvent(exception);
                }
            }

            _threadFinishedWaitHandle.Set();
        }

        public bool IsStarted => _server.IsStarted;

        /// <summary>
        /// The TLS choice is applied only inside Start, so a change stops the server and starts it
        /// again if it was running. Stop runs even when the server was idle.
        /// </summary>
        public bool UseEncryption
        {
            get { return _useEncryption; }
            set
            {
                if (_useEncryption != value)
                {
                    var wasStarted = IsStarted;
                    Stop();
                    _useEncryption = value;
                    if (wasStarted)
                        Start();
                    OnPropertyChanged(nameof(UseEncryption));
                }
            }
        }

        /// <summary>
        /// Read only by Start, so a new value takes effect at the next Start and not while the
        /// server is running.
        /// </summary>
        public string Address
        {
            get { return _address; }
            set
            {
                if (_address != value)
                {
                    _address = value;
                    OnPropertyChanged(nameof(Address));
                }
            }
        }

        /// <summary>
        /// Parsed as a ushort in Start, so "8082" is accepted and "70000" or "abc" makes Start log
        /// an error and return.
        /// </summary>
        public string Port
        {
            get { return _port; }
            set
            {
                if (_port != value)
                {
                    _port = value;
                    OnPropertyChanged(nameof(Port));
                }
            }
        }

        /// <summary>
        /// Read by the poll thread on every check. With a value of 1 or less, a client is
        /// disconnected at its first missed check.
        /// </summary>
        public int PollFailLimit
        {
            get { return _pollFailLimit; }
            set
            {
                if (_pollFailLimit != value)
                {
                    _pollFailLimit = value;
                    OnPropertyChanged(nameof(PollFailLimit));
                }
            }
        }

        public int PollWaitTimeoutMs
        {
            get { return _pollWaitTimeoutMs; }
            set
            {
                if (_pollWaitTimeoutMs != value)
                {
                    _pollWaitTimeoutMs = value;
                    OnPropertyChanged(nameof(PollWaitTimeoutMs));
                }
            }
        }

        /// <summary>
        /// Returns a new list copied under the lock. The entries are the live records, so flags set
        /// through them are shared, but adds and removes made later do not show up in the copy.
        /// </summary>
        public ReadOnlyCollection<VideoServerEndpointData> ConnectedClients
        {
            get
            {
                lock (_lockObject)
                {
                    return new List<VideoServerEndpointData>(_endpointData.Values).AsReadOnly();
                }
            }
        }

        /// <summary>
        /// UseEncryption is set last. If it changes while the server runs, the restart it triggers
        /// already uses the default Address and Port. If it does not change, the new address takes
        /// effect only at the next Start.
        /// </summary>
        public void ResetSettings()
        {
            Address = "127.0.0.1";
            Port = "8082";
            PollFailLimit = 3;
            PollWaitTimeoutMs = 3000;
            UseEncryption = true;
        }

        /// <summary>
        /// Does nothing if the server is already listening. An Address that is not an IP literal,
        /// or a Port outside 0–65535, is logged and nothing is started.
        /// </summary>
        public void Start()
        {
            if (IsStarted)
                return;

            if (!IPAddress.TryParse(Address, out var ip))
            {
                Logger.Instance.AppendLog(new LogRecord(DateTime.Now, new List<string> {InstanceName + ": Can't parse Address."}, LogRecordLevel.Error));
                return;
            }

            if (!ushort.TryParse(Port, out ushort port))
            {
                Logger.Instance.AppendLog(new LogRecord(DateTime.Now, new List<string> { InstanceName + ": Can't parse Port." }, LogRecordLevel.Error));
                return;
            }

            var endpoints = new List<TcpServerLocalEndpoint> {new TcpServerLocalEndpoint(new IPEndPoint(ip, port), 255)};
            if (_useEncryption)
            {
                // SslProtocols.None leaves the protocol choice to the operating system, and
                // RequireEncryption refuses clients that do not negotiate TLS.
                _server.Start(endpoints, ServerCertificate, false, SslProtocols.None, false,
                    EncryptionPolicy.RequireEncryption);
            }
            else
            {
                _server.Start(endpoints);
            }

            if(_useEncryption)
                Logger.Instance.AppendLog(new LogRecord(DateTime.Now, new List<string> {InstanceName + ": Started with encryption."}, LogRecordLevel.Information));
            else
                Logger.Instance.AppendLog(new LogRecord(DateTime.Now, new List<string> { InstanceName + ": Started." }, LogRecordLevel.Information));
        }

        /// <summary>
        /// Logs "Stopped" even when the server was not running, which UseEncryption relies on when
        /// it calls Stop unconditionally.
        /// </summary>
        public void Stop()
        {
            _server.Stop();
            Logger.Instance.AppendLog(new LogRecord(DateTime.Now, new List<string> { InstanceName + ": Stopped." }, LogRecordLevel.Information));
        }

        /// <summary>
        /// Only queues the frame on every client whose DeviceId matches. The actual send happens on
        /// that client's own thread. Returns true if at least one client matched, and false when
        /// none is connected or subscribed.
        /// </summary>
        public bool SendFrame(string deviceId, Frame frame)
        {
            bool success = false;
            if (ConnectedClients.Count > 0)
            {
                foreach (var endpointData in ConnectedClients)
                {
                    if (deviceId == endpointData.DeviceId)
                    {
                        endpointData.Enqueue(frame);
                        success = true;
                    }
                }
            }

            return success;
        }

        /// <summary>
        /// Holds _lockObject while ConnectedClients takes it again; Monitor locks are re-entrant,
        /// so this does not block. The event is written directly and does not wait in the frame
        /// queue, so it can arrive before frames that are already queued.
        /// </summary>
        public void SendDeviceConnectedEvent(string deviceId)
        {
            lock (_lockObject)
            {
                if (ConnectedClients.Count > 0)
                {
                    var connectedEvent = new CameraConnectedEvent(deviceId);
                    foreach (var endpointData in ConnectedClients)
                    {
                        if (deviceId == endpointData.DeviceId)
                        {
                            endpointData.IsCameraConnected = true;
                            SendEventData(endpointData, connectedEvent.AsArray());
                        }
                    }
                }
            }
        }

        public void SendDeviceDisconnectedEvent(string deviceId)
        {
            lock (_lockObject)
            {
                if (ConnectedClients.Count > 0)
                {
                    var disconnectedEvent = new CameraDisconnectedEvent(deviceId);
                    foreach (var endpointData in ConnectedClients)
                    {
                        if (deviceId == endpointData.DeviceId)
                        {
                            endpointData.IsCameraConnected = false;
                            SendEventData(endpointData, disconnectedEvent.AsArray());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Responses go out as Command packets, while events and frames use Event packets.
        /// ParseCommand ignores the returned write result.
        /// </summary>
        private bool SendRespondData(VideoServerEndpointData endpointData, byte[] array)
        {
            var packet = PacketFabric.CreatePacket(array, PacketType.Command);
            return _server.Write(packet, endpointData.LocalEndPoint, endpointData.RemoteEndPoint);
        }

        /// <summary>
        /// Called from each record's send thread as well as from the event methods. Exceptions
        /// reach the caller, where the send thread reports them through its error event.
        /// </summary>
        internal bool SendEventData(VideoServerEndpointData endpointData, byte[] array)
        {
            try
            {
                var packet = PacketFabric.CreatePacket(array, PacketType.Event);
                return _server.Write(packet, endpointData.LocalEndPoint, endpointData.RemoteEndPoint);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// The record is disposed before it is removed, which cancels its send thread and waits for
        /// it, so frames still queued for this client are dropped.
        /// </summary>
        private void _server_DisconnectedEvent(object sender, ConnectionEventArgs e)
        {
            lock (_lockObject)
            {
                if (_endpointData.ContainsKey(e.RemoteEndPoint))
                {
                    _endpointData[e.RemoteEndPoint].Dispose();
                    _endpointData.Remove(e.RemoteEndPoint);
                }
            }

            // The public events and the notification are raised outside the lock.
            OnDisconnectedEvent(e.LocalEndPoint, e.RemoteEndPoint);
            OnPropertyChanged(nameof(ConnectedClients));
            AppendLogMessage(new LogRecord(DateTime.Now, new List<string> { string.Format("{0}: Disconnected: {1}", this, e.RemoteEndPoint) }, LogRecordLevel.Information));
        }

        /// <summary>
        /// A second connect from an already known remote endpoint keeps the existing record and its
        /// buffered state. Both endpoints are cast to IPEndPoint, so other endpoint types would
        /// throw here.
        /// </summary>
        private void _server_ConnectedEvent(object sender, ConnectionEventArgs e)
        {
            lock (_lockObject)
            {
                if (!_endpointData.ContainsKey(e.RemoteEndPoint))
                {
                    _endpointData.Add(e.RemoteEndPoint, new VideoServerEndpointData((IPEndPoint)e.LocalEndPoint, (IPEndPoint)e.RemoteEndPoint, this));
                }
            }

            OnConnectedEvent(e.LocalEndPoint, e.RemoteEndPoint);
            OnPropertyChanged(nameof(ConnectedClients));
            AppendLogMessage(new LogRecord(DateTime.Now, new List<string> { string.Format("{0}: Connected: {1}", this, e.RemoteEndPoint) }, LogRecordLevel.Information));
        }

        private void _server_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IsStarted))
            {
                OnPropertyChanged(nameof(IsStarted));
            }
        }
        
        /// <summary>
        /// Reassembles packets byte by byte. The partial buffer and BytesToRead live on the record,
        /// so a packet split over several reads is completed later, and several packets in one read
        /// are handled one after another.
        /// </summary>
        private void _server_DataReceivedEvent(object sender, NetworkDataEventArgs e)
        {
            VideoServerEndpointData endPointData;
            lock (_lockObject)
            {
                _endpointData.TryGetValue(e.RemoteEndPoint, out endPointData);
            }
            // Data from an endpoint with no record is treated as an error and the connection is
            // dropped.
            if (endPointData == null)
            {
                AppendLogMessage(new LogRecord(DateTime.Now, new List<string> { string.Format("{0}: Unknown EndPoint: {1}", this, e.RemoteEndPoint) }, LogRecordLevel.Error));
                _server.DisconnectClient(e.LocalEndPoint, e.RemoteEndPoint);
                return;
            }
            PacketType type = default(PacketType);

            foreach (var b in e.Data)
            {
                endPointData.ReadBufferList.Add(b);
                // Keeps collecting until the buffer holds BytesToRead bytes: first the header,
                // then the full packet length that the header reports.
                if (endPointData.BytesToRead > endPointData.ReadBufferList.Count) continue;

                // Header complete: BytesToRead becomes the whole packet length, and the loop keeps
                // appending to the same buffer so the header stays in front of the payload.
                if (endPointData.BytesToRead == PacketFabric.HeaderLength)
                {
                    endPointData.BytesToRead = PacketFabric.GetPacketLength(endPointData.ReadBufferList.ToArray());
                    continue;
                }

                var data = PacketFabric.GetPacketPayload(endPointData.ReadBufferList.ToArray(), out type);
                // Only Command packets are acted on; other packet types are read and discarded.
                if (type == PacketType.Command)
                {
                    lock (_lockObject)
                    {
                        ParseCommand(endPointData, data);
                    }
                }

                // Resets the framing state so the next byte starts a new header.
                endPointData.BytesToRead = PacketFabric.HeaderLength;
                endPointData.ReadBufferList.Clear();
            }
        }

        /// <summary>
        /// Runs with _lockObject held. It decodes one command, updates the record, and writes at
        /// most one response. Unknown codes get no response, and decode errors are reported without
        /// dropping the connection.
        /// </summary>
        private void ParseCommand(VideoServerEndpointData endPointData, byte[] data)
        {
            try
            {
                var commandCode = CommandBase.GetCommandCode(data);
                RespondBase respond = null;

                switch (commandCode)
                {
                    case CommandCode.Poll:
                    {
                        var pollCommand = CommandBase.FromArray<PollCommand>(data);
                        // Sets the flag that the poll thread reads and clears, which keeps this
                        // client from being disconnected.
                        endPointData.PollReceived = true;
                        endPointData.ClientName = pollCommand.ClientName;
                        respond = new PollRespond(ResultCode.NoError);
                            break;
                    }

                    case CommandCode.StartFrameStream:
                    {
                        var startFrameStreamCommand = CommandBase.FromArray<StartFrameStreamCommand>(data);
                        // Subscribes this client to the camera; from now on SendFrame and the
                        // device events match it by this id. IsCameraConnected starts from whether
                        // the integration server currently holds a connection for that device.
                        endPointData.DeviceId = startFrameStreamCommand.CameraId;
                        endPointData.IsStreamStarted = true;
                        if (_mobileCamIntegrationServer.ConnectedDevices.GetConnection(endPointData.DeviceId) != null)
                            endPointData.IsCameraConnected = true;
                        else
                            endPointData.IsCameraConnected = false;
                            respond = new StartFrameStreamRespond(ResultCode.NoError);
                            break;
                    }

                    case CommandCode.StopFrameStream:
                    {
                        var stopFrameStreamCommand = CommandBase.FromArray<StopFrameStreamCommand>(data);
                        // Unsubscribes the client so SendFrame no longer matches it.
                        endPointData.DeviceId = string.Empty;
                            endPointData.IsStreamStarted = false;
                            respond = new StopFrameStreamRespond(ResultCode.NoError);
                            break;
                    }

                    case CommandCode.GetIsFrameStreamStarted:
                    {
                        var getIsFrameStreamStartedCommand = CommandBase.FromArray<GetIsFrameStreamStartedCommand>(data);
                        respond = new GetIsFrameStreamStartedRespond(endPointData.IsStreamStarted, ResultCode.NoError);
                            break;
                    }

                    case CommandCode.GetIsCameraConnected:
                    {
                        var getIsCameraConnectedCommand = CommandBase.FromArray<GetIsCameraConnectedCommand>(data);
                        respond = new GetIsCameraConnectedRespond(endPointData.IsCameraConnected, ResultCode.NoError);
                            break;
                    }

                    default:
                        break;
                }

                if (respond != null)
                {
                    SendRespondData(endPointData, respond.AsArray());

                    // Right after acknowledging StartFrameStream, sends the device's stored H.264
                    // PPS/SPS. SendFrame queues it for every client subscribed to that device, not
                    // only this one, and it follows the response that was already written.
                    if (respond.Code == CommandCode.StartFrameStream)
                    {
                        var mobileDevice = _mobileCamIntegrationServer.ConnectedDevices.GetConnection(endPointData.DeviceId);
                        if (mobileDevice?.MediaProtocolEndpointData.H264ConfigFrame != null)
                        {
                            var configFrame = mobileDevice.MediaProtocolEndpointData.H264ConfigFrame;
                            var frame = new H264ConfigFrame(configFrame.Gmt0Time, configFrame.GmtOffset, configFrame.Number, endPointData.DeviceId, new ReadOnlyCollection<byte>(configFrame.H264ConfigFrame.Pps), new ReadOnlyCollection<byte>(configFrame.H264ConfigFrame.Sps));
                            SendFrame(mobileDevice.DeviceId, frame);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                OnErrorEvent(exception);
            }
        }

        private void _server_ErrorEvent(object sender, ErrorEventArgs e)
        {
            OnErrorEvent(e.GetException());
        }

        /// <summary>
        /// Subscribers receive only the sender; the endpoint arguments are not passed on.
        /// </summary>
        public event EventHandler DisconnectedEvent;
        protected void OnDisconnectedEvent(EndPoint localEndPoint, EndPoint remoteEndPoint)
        {
            DisconnectedEvent?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler ConnectedEvent;
        protected void OnConnectedEvent(EndPoint localEndPoint, EndPoint remoteEndPoint)
        {
            ConnectedEvent?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Stops the poll thread and waits for it before disposing the TCP server, so no
        /// DisconnectClient call reaches a disposed server.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_pollCheckThread != null && _pollCheckThread.IsAlive)
                {
                    _cancellationTokenSource.Cancel();
                    _threadFinishedWaitHandle.WaitOne();
                }

                _cancellationTokenSource.Dispose();
                _threadFinishedWaitHandle?.Dispose();

                _server.Dispose();

                DisconnectedEvent = null;
                ConnectedEvent = null;
            }
            base.Dispose(disposing);
        }
    }
}
