/*
 * Connects to a MobileCam service over TCP, optionally TLS 1.2 with a client certificate, and
 * turns the incoming byte stream into framed packets. It sends commands one at a time and blocks
 * until the matching reply comes back through the receive path. Event packets report camera
 * connect and disconnect and carry frames. The receive path queues frames, and a background thread
 * raises them as NewDataPacketEvent. A second background thread publishes per-second frame rates,
 * codecs and frame times from counters the receive path updates; both threads start in the
 * constructor and are cancelled and awaited in Dispose.
 */
using Flekosoft.Common.Logging;
using Flekosoft.Common.Network;
using Flekosoft.Common.Network.Tcp;
using Logistream.Integration.MobileCam.Interaction;
using Logistream.Integration.MobileCam.Interaction.Frames;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Security;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Threading;


namespace Logistream.Integration.MobileCam.VideoClient
{
    /// <summary>
    /// <see cref="TcpClient"/> for managing MobileCam services
    /// </summary>
    public class MobileCamVideoClient : TcpClient
    {   
        #region [Private fields]

        /// <summary>
        /// Working copies written by the receive path on each frame. The statistic thread copies
        /// them into the public properties below once a second, so the published values change on
        /// that tick rather than per frame, apart from the resets on disconnect and on stream stop.
        /// </summary>
        DateTime _frameGmt0TimeInternal;
        TimeSpan _frameGmtOffsetInternal;
        DateTime _frameTimeInternal;
        /// <summary>
        /// Frame counters are incremented with Interlocked and read-and-zeroed each second, so they
        /// hold the count for the current one-second window.
        /// </summary>
        int _videoFrameRateInternal;
        int _audioFrameRateInternal;
        FrameType _audioCodecInternal;
        FrameType _videoCodecInternal;

        /// <summary>
        /// Published values behind the public properties; each setter raises PropertyChanged only
        /// when the value actually changes.
        /// </summary>
        DateTime _frameGmt0Time;
        TimeSpan _frameGmtOffset;
        DateTime _frameTime;
        int _videoFrameRate;
        int _audioFrameRate;
        FrameType _audioCodec;
        FrameType _videoCodec;
        bool _isDeviceConnected;

        readonly Thread _statisticThread;
        /// <summary>
        /// Held for the whole of ExecCmd so only one command is in flight at a time; ParseCommand
        /// matches replies against that single _sentCmd.
        /// </summary>
        readonly object _commandLockObject = new object();

        readonly Thread _packetSendThread;

        string _remoteTcpAddress = "127.0.0.1";
        int _remoteTcpPort = 8082;

        int _timeout = 1500;
        string _clientName = string.Empty;

        /// <summary>
        /// The command awaiting a reply (null when none) and the parsed reply that ParseCommand
        /// hands back to ExecCmd, signalled through _respondWh.
        /// </summary>
        CommandBase _sentCmd;
        RespondBase _respond;

        readonly CancellationTokenSource _statisticThreadCancellationTokenSource = new CancellationTokenSource();
        readonly EventWaitHandle _statisticThreadFinishedWaitHandle = new EventWaitHandle(false, EventResetMode.ManualReset);
        /// <summary>
        /// Frames from the receive path waiting to be raised by the packet send thread, in arrival
        /// order.
        /// </summary>
        readonly ConcurrentQueue<FrameEventArgs> _packetQueue = new ConcurrentQueue<FrameEventArgs>();

        readonly CancellationTokenSource _packetSendThreadCancellationTokenSource = new CancellationTokenSource();
        readonly EventWaitHandle _packetSendThreadFinishedWaitHandle = new EventWaitHandle(false, EventResetMode.ManualReset);

        /// <summary>
        /// Manual-reset handle: ExecCmd resets it before each send and ParseCommand sets it when a
        /// command reply is accepted. Dispose closes and nulls it, after which the null checks skip
        /// it.
        /// </summary>
        EventWaitHandle _respondWh = new ManualResetEvent(false);

        /// <summary>
        /// Framing state: the bytes of the current packet collected so far, and the count the
        /// buffer must reach next. That count is HeaderLength while reading a header, then the
        /// total packet length taken from that header.
        /// </summary>
        readonly List<byte> _readBufferList = new List<byte>();
        int _bytesToRead = PacketFabric.HeaderLength;
        bool _useEncryption = true;

        #endregion


        /// <summary>
        /// Constructor
        /// </summary>
        public MobileCamVideoClient(X509Certificate clientCertificate)
        {
            ClientCertificate = clientCertificate;
            // Poll settings for the base client, whose check is the Poll override below; a poll
            // succeeds only when the service answers within Timeout.
            PollFailLimit = 3;
            PollInterval = 1000;

            // Started before any connection exists; it idles on the empty queue, sleeping 1 ms per
            // pass, until frames arrive.
            _packetSendThread = new Thread(PacketSendThreadFunc) { IsBackground = true };
            _packetSendThread.Start(_packetSendThreadCancellationTokenSource.Token);

            ConnectedEvent += MobileCamVideoClient_ConnectedEvent;
            DisconnectedEvent += MobileCamVideoClient_DisconnectedEvent;
            ReadBufferSize = 512000;

            // ClientName is the argument sent with every poll command.
            ClientName = "Client name";

            // Runs for the client's whole lifetime, connected or not, and is stopped only by
            // Dispose.
            _statisticThread = new Thread(StatisticThreadFunc) { IsBackground = true };
            _statisticThread.Start(_statisticThreadCancellationTokenSource.Token);
        }

        /// <summary>
        /// Runs when the TCP connection drops. It clears both the working and the published
        /// statistics and marks the camera as not streaming, so no values from the old session
        /// survive into the next one.
        /// </summary>
        void MobileCamVideoClient_DisconnectedEvent(object sender, EventArgs e)
        {
            _frameTimeInternal = new DateTime();
            _frameGmt0TimeInternal = new DateTime();
            _frameGmtOffsetInternal = new TimeSpan();

            FrameGmt0Time = new DateTime();
            FrameGmtOffset = new TimeSpan();
            FrameTime = new DateTime();
            _videoFrameRateInternal = 0;
            VideoFrameRate = 0;
            _audioFrameRateInternal = 0;
            AudioFrameRate = 0;
            _audioCodecInternal = FrameType.Unknown;
            AudioCodec = FrameType.Unknown;
            _videoCodecInternal = FrameType.Unknown;
            VideoCodec = FrameType.Unknown;
            IsDeviceConnected = false;
        }

        /// <summary>
        /// Drops any partial packet left from the previous connection and sets the parser back to
        /// expecting a header, so framing of the new stream starts at its first byte.
        /// </summary>
        void MobileCamVideoClient_ConnectedEvent(object sender, ConnectionEventArgs e)
        {
            _readBufferList.Clear();
            _bytesToRead = PacketFabric.HeaderLength;
        }

        /// <summary>
        /// Client X509 certificate
        /// </summary>
        protected X509Certificate ClientCertificate { get; }

        /// <summary>
        /// Whether to use encryption
        /// </summary>
        public bool UseEncryption
        {
            get => _useEncryption;
            set
            {
                // A change restarts the client: it is stopped, which first sends StopFrameStream,
                // then the flag is set and Start is called whether or not the client was running.
                // Start chooses TLS or plain TCP from this flag.
                if (_useEncryption != value)
                {
                    Stop();
                    _useEncryption = value;
                    Start();
                    OnPropertyChanged();
                }
            }
        }

        #region [Public properties]

        /// <summary>
        /// Remote tcp address
        /// </summary>
        public string RemoteTcpAddress
        {
            get => _remoteTcpAddress;
            set
            {
                if (_remoteTcpAddress != value)
                {
                    _remoteTcpAddress = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Remote tcp port
        /// </summary>
        public int RemoteTcpPort
        {
            get => _remoteTcpPort;
            set
            {
                if (_remoteTcpPort != value)
                {
                    _remoteTcpPort = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Timeout for sending commands
        /// </summary>
        public int Timeout
        {
            // Milliseconds that ExecCmd waits for a reply; it is read once at the start of each
            // command.
            get => _timeout;
            set
            {
                if (_timeout != value)
                {
                    _timeout = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Client name
        /// </summary>
        public string ClientName
        {
            get => _clientName;
            set
            {
                if (_clientName != value)
                {
                    _clientName = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Frame local time
        /// </summary>
        public DateTime FrameTime
        {
            get => _frameTime;
            internal set
            {
                if (_frameTime != value)
                {
                    _frameTime = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Frame GMT 0
        /// </summary>
        public DateTime FrameGmt0Time
        {
            get => _frameGmt0Time;
            internal set
            {
                if (_frameGmt0Time != value)
                {
                    _frameGmt0Time = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// GMT offset for local time
        /// </summary>
        public TimeSpan FrameGmtOffset
        {
            get => _frameGmtOffset;
            internal set
            {
                if (_frameGmtOffset != value)
                {
                    _frameGmtOffset = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Received frame rate in frames/seconds calculated on 1 sec base
        /// </summary>
        public int VideoFrameRate
        {
            get => _videoFrameRate;
            internal set
            {
                if (_videoFrameRate != value)
                {
                    _videoFrameRate = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Received frame rate in frames/seconds calculated on 1 sec base
        /// </summary>
        public int AudioFrameRate
        {
            get => _audioFrameRate;
            internal set
            {
                if (_audioFrameRate != value)
                {
                    _audioFrameRate = value;
                    OnPropertyChanged();
                }
            }
        }


        /// <summary>
        /// Audio codec
        /// </summary>
        public FrameType AudioCodec
        {
            get => _audioCodec;
            internal set
            {
                if (!Equals(_audioCodec, value))
                {
                    _audioCodec = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Video codec
        /// </summary>
        public FrameType VideoCodec
        {
            get => _videoCodec;
            internal set
            {
                if (!Equals(_videoCodec, value))
                {
                    _videoCodec = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Whether the camera is currently streaming
        /// </summary>
        public bool IsDeviceConnected
        {
            get => _isDeviceConnected;
            internal set
            {
                if (!Equals(_isDeviceConnected, value))
                {
                    _isDeviceConnected = value;
                    OnPropertyChanged();
                }
            }
        }
        #endregion
        

        #region [Protected methods]
        /// <summary>
        /// Receive data
        /// </summary>
        /// <param name="e">Received data</param>
        protected override void ProcessByteInternal(NetworkDataEventArgs e)
        {
            // A null argument is ignored.
            if (e != null)
            {
                var offset = 0;
                byte[] receivedData;
                PacketType packetType;

                // Bytes are handled one at a time, so one chunk may finish a packet and start the
                // next, and a packet may span several chunks. Example with header length H: the
                // first H bytes are buffered, and GetPacketLength on them sets a target L. Bytes
                // then accumulate until the buffer holds L bytes, and the whole buffer, header
                // included, goes to GetPacketPayload.
                foreach (var dataByte in e.Data)
                {
                    _readBufferList.Add(dataByte);
                    offset++;

                    // Keep collecting until the buffer reaches the current target.
                    if (_bytesToRead > _readBufferList.Count)
                        continue;

                    // _bytesToRead equal to HeaderLength marks the header stage. The header only
                    // sets the new target and stays in the buffer as part of the packet.
                    if (_bytesToRead == PacketFabric.HeaderLength)
                    {
                        _bytesToRead = PacketFabric.GetPacketLength(_readBufferList.ToArray());
                    }
                    else
                    {
                        try
                        {
                            // The packet type selects the handler; packets of any other type are
                            // read and then discarded.
                            receivedData = PacketFabric.GetPacketPayload(_readBufferList.ToArray(), out packetType);
                            switch (packetType)
                            {
                                case PacketType.Command:
                                    ParseCommand(receivedData);
                                    break;
                                case PacketType.Event:
                                    ParseEvent(receivedData);
                                    break;
                            }
                        }
                        catch (Exception ex)
                        {
                            // A packet that fails to parse is dropped and not rethrown.
                            Debug.WriteLine(e.Data);
                        }

                        // Reset after every complete packet, whether or not it parsed, so the next
                        // byte starts a new header.
                        _readBufferList.Clear();
                        _bytesToRead = PacketFabric.HeaderLength;
                    }
                }
            }
        }

        void ParseCommand(byte[] data)
        {
            try
            {
                CommandCode code = CommandBase.GetCommandCode(data);
                // With a command in flight, a reply carrying another code is logged and dropped
                // without setting the wait handle, so ExecCmd keeps waiting and may time out. With
                // no command in flight, any reply is parsed and stored.
                if (_sentCmd != null && code != _sentCmd.Code)
                {
                    Logger.Instance.AppendLog(new LogRecord(DateTime.Now, new List<string>() { string.Format("{0}: ParseCommand Error: Got respond {1} while sent {2}", InstanceName, code, _sentCmd.Code) }, LogRecordLevel.Error));
                    return;
                }
                // While a command is in flight, a code not listed here leaves _respond null as
                // ExecCmd set it. The waiting ExecCmd is still woken and then returns Error.
                switch (code)
                {
                    case CommandCode.Poll:
                        _respond = CommandBase.FromArray<PollRespond>(data);
                        break;
                    case CommandCode.StartFrameStream:
                        _respond = CommandBase.FromArray<StartFrameStreamRespond>(data);
                        break;
                    case CommandCode.StopFrameStream:
                        _respond = CommandBase.FromArray<StopFrameStreamRespond>(data);
                        break;
                    case CommandCode.GetIsFrameStreamStarted:
                        _respond = CommandBase.FromArray<GetIsFrameStreamStartedRespond>(data);
                        break;
                    case CommandCode.GetIsCameraConnected:
                        _respond = CommandBase.FromArray<GetIsCameraConnectedRespond>(data);
                        break;
                }
                // Wakes the ExecCmd blocked on this handle in another thread.
                _respondWh?.Set();
            }
            catch (Exception ex)
            {
                // A reply that fails to parse is reported through OnErrorEvent without setting the
                // handle, so the waiting command ends in Timeout.
                OnErrorEvent(ex);
            }
        }

        void ParseEvent(byte[] data)
        {
            try
            {
                var code = CommandBase.GetCommandCode(data);
                switch (code)
                {
                    case CommandCode.CameraConnected:
                        var connected = CommandBase.FromArray<CameraConnectedEvent>(data);
                        // Camera events update IsDeviceConnected and raise their event directly on
                        // the thread that processes received data.
                        IsDeviceConnected = true;
                        OnCameraConnectedEvent(connected.CameraId);
                        break;
                    case CommandCode.CameraDisconnected:
                        var disconnected = CommandBase.FromArray<CameraDisconnectedEvent>(data);
                        IsDeviceConnected = false;
                        OnCameraDisconnectedEvent(disconnected.CameraId);
                        break;
                    case CommandCode.CameraFrame:
                        var frame = CommandBase.FromArray<CameraFrameEvent>(data);
                        // Every frame is queued whatever its type, so NewDataPacketEvent
                        // subscribers run on the packet send thread rather than on the receive
                        // path.
                        _packetQueue.Enqueue(new FrameEventArgs(frame.Frame, frame.CameraId));
                        // Only Jpeg and Mjpeg count as video and only Aac and Ima4 as audio. H263
                        // and H264 frames are still delivered but change neither a rate nor a
                        // codec.
                        switch (frame.Frame.FrameType)
                        {
                            case FrameType.Jpeg:
                            case FrameType.Mjpeg:
                                // Interlocked because the statistic thread swaps this counter to
                                // zero concurrently.
                                Interlocked.Increment(ref _videoFrameRateInternal);
                                _videoCodecInternal = frame.Frame.FrameType;
                                break;
                            case FrameType.Aac:
                            case FrameType.Ima4:
                                Interlocked.Increment(ref _audioFrameRateInternal);
                                _audioCodecInternal = frame.Frame.FrameType;
                                break;

                            case FrameType.H263:
                                
                                break;
                            case FrameType.H264:
                                
                                break;
                        }
                        
                        // Overwritten by every frame of any type, so the statistic thread
                        // publishes the times of whichever frame arrived last.
                        _frameTimeInternal = frame.Frame.GetLocalTime();
                        _frameGmt0TimeInternal = frame.Frame.TimeGmt0;
                        _frameGmtOffsetInternal = frame.Frame.GmtOffset;

                        break;
                }
            }
            catch (Exception ex)
            {
                OnErrorEvent(ex);
            }
        }

        void StatisticThreadFunc(object o)
        {
            // Once a second, this copies the working values into the published properties.
            // Interlocked.Exchange reads and zeroes each counter in one step, so a rate is the
            // number of frames counted since the previous tick. For example, 25 Jpeg frames in
            // that second give VideoFrameRate 25 and restart the count at 0.
            var cancellationToken = (CancellationToken)o;
            while (true)
            {
                try
                {
                    Thread.Sleep(1000);
                
                    // While the client is not started, only rates and codecs are zeroed; frame
                    // times keep their last published values.
                    if (!IsStarted)
                    {
                        VideoFrameRate = 0;
                        AudioFrameRate = 0;
                        VideoCodec = FrameType.Unknown;
                        AudioCodec = FrameType.Unknown;
                    }
                    else
                    {
                        FrameTime = _frameTimeInternal;
                        FrameGmt0Time = _frameGmt0TimeInternal;
                        FrameGmtOffset = _frameGmtOffsetInternal;
                        VideoFrameRate = Interlocked.Exchange(ref _videoFrameRateInternal, 0);
                        AudioFrameRate = Interlocked.Exchange(ref _audioFrameRateInternal, 0);
                        VideoCodec = _videoCodecInternal;
                        AudioCodec = _audioCodecInternal;
                    }

                    // Cancellation is checked only after the sleep, so a stop can take up to a
                    // second to be noticed.
                    cancellationToken.ThrowIfCancellationRequested();
                }
                catch (OperationCanceledException operationCanceledException)
                {
                    break;
                }
                catch (ThreadAbortException threadAbortException)
                {
                    break;
                }
                catch (Exception exception)
                {
                    // Other errors are reported and the loop keeps running.
                    OnErrorEvent(exception);
                }
            }
            // Signals Dispose, which waits on this handle.
            _statisticThreadFinishedWaitHandle.Set();
        }

        void PacketSendThreadFunc(object o)
        {
            // Delivers queued frames one at a time, in arrival order, by raising
            // NewDataPacketEvent on this thread; when the queue is empty it sleeps 1 ms before
            // checking again.
            var cancellationToken = (CancellationToken)o;
            while (true)
            {
                try
                {
                    if (_packetQueue.TryDequeue(out var frameEventArgs))
                    {
                        SendNewFrameEvent(frameEventArgs.Frame, frameEventArgs.DeviceId);
                    }
                    else
                    {
                        Thread.Sleep(1);
                    }

                    // Checked after every pass, so once cancellation is requested, frames still in
                    // the queue are not delivered.
                    cancellationToken.ThrowIfCancellationRequested();
                }
                catch (OperationCanceledException operationCanceledException)
                {
                    break;
                }
                catch (ThreadAbortException threadAbortException)
                {
                    break;
                }
                catch (Exception exception)
                {
                    // An exception from a subscriber is reported and delivery continues with the
                    // next frame.
                    OnErrorEvent(exception);
                }
            }
            _packetSendThreadFinishedWaitHandle.Set();
        }


        
        #endregion

        #region [Public methods]

        /// <summary>
        /// Try to connect to the server
        /// </summary>
        public bool Start()
        {
            // Only a literal IP address parses; a host name makes Start return false without
            // connecting.
            if (!IPAddress.TryParse(RemoteTcpAddress, out var tcpAddress))
            {
                return false;
            }

            if (_useEncryption)
            {
                // TLS 1.2 with the client certificate, passing "localhost" as the host name
                // argument whatever RemoteTcpAddress is.
                Start(new IPEndPoint(tcpAddress, RemoteTcpPort), "localhost", ClientCertificate, SslProtocols.Tls12, false, EncryptionPolicy.RequireEncryption);
            }
            else
            {
                Start(new IPEndPoint(tcpAddress, RemoteTcpPort));
            }
            
            // True means only that the address parsed and the base Start was called, not that a
            // connection was made.
            return true;
        }

        /// <summary>
        /// Disconnect from the server
        /// </summary>
        public void Stop()
        {
            // The stop command is sent before the connection is closed. When there is no
            // connection, StopFrameStream returns NotConnected but still clears the statistics.
            StopFrameStream();
            base.Stop();
        }
        #endregion

        /// <summary>
        /// Poll command ok
        /// </summary>
        /// <returns></returns>
        protected override bool Poll()
        {
            // Succeeds only when a poll reply is accepted within Timeout; a timeout, missing
            // connection or failed send all count as failure.
            return SendPoll() == ResultCode.Ok;
            
        }

        /// <summary>
        /// Sends a command and waits for its respond
        /// </summary>
        /// <param name="command">Command type</param>
        /// <param name="inArgs">Command constructor arguments</param>
        /// <param name="respond">Received respond</param>
        /// <returns></returns>
        ResultCode ExecCmd(Type command, object[] inArgs, out RespondBase respond)
        {
            // ExecCmd sends under the lock and blocks on _respondWh. The receive path's
            // ParseCommand stores the parsed reply in _respond and sets the handle, which lets
            // this method return it.
            respond = null;
            var timeout = Timeout;
            lock (_commandLockObject)
            {
                // Returns NotConnected without building or sending anything.
                if (!IsConnected)
                    return ResultCode.NotConnected;

                // The command object is built by reflection from the runtime types of the
                // arguments, so those types must fit a public constructor, and a null argument
                // throws on GetType. For example, StartFrameStream passes one string, which
                // selects a constructor taking a single string.
                var argTypes = new Type[inArgs.Length];
                for (var i = 0; i < inArgs.Length; i++)
                {
                    argTypes[i] = inArgs[i].GetType();
                }

                var constructor = command.GetConstructor(argTypes);
                if (constructor != null)
                {
                    _sentCmd = (CommandBase)constructor.Invoke(inArgs);
                }
                else
                {
                    _sentCmd = null;
                    return ResultCode.Error;
                }

                var data = _sentCmd.AsArray();
                // _respond is cleared and the handle reset before sending, so a reply or signal
                // left over from an earlier command cannot satisfy this wait.
                _respond = null;
                _respondWh?.Reset();
                if (!SendCommandData(data))
                    return ResultCode.Error;

                // On timeout _sentCmd is cleared, so a late reply is no longer checked against
                // this command.
                if (_respondWh != null && !_respondWh.WaitOne(timeout))
                {
                    _sentCmd = null;
                    return ResultCode.Timeout;
                }

                // Signalled but nothing stored, which happens when the reply code had no case in
                // ParseCommand.
                if (_respond == null)
                {
                    _sentCmd = null;
                    return ResultCode.Error;
                }

                respond = _respond;
                _sentCmd = null;
                return ResultCode.Ok;
            }
        }


        #region [Public Commands]
        /// <summary>
        /// Sends poll command
        /// </summary>
        /// <returns></returns>
        ResultCode SendPoll()
        {
            RespondBase respond;
            // Each poll carries ClientName.
            return ExecCmd(typeof(PollCommand), new object[] { ClientName }, out respond);
        }

        /// <summary>
        /// Starts the frame stream of the camera
        /// </summary>
        /// <param name="cameraId"></param>
        /// <returns></returns>
        public ResultCode StartFrameStream(string cameraId)
        {
            RespondBase respond;
            return ExecCmd(typeof(StartFrameStreamCommand), new object[] { cameraId }, out respond);
        }

        /// <summary>
        /// Stops the frame stream and resets the statistics
        /// </summary>
        /// <returns></returns>
        public ResultCode StopFrameStream()
        {
            RespondBase respond;
            // The statistics below are cleared whatever result the command returns, including
            // NotConnected and Timeout.
            var res = ExecCmd(typeof(StopFrameStreamCommand), new object[0], out respond);

            _videoFrameRateInternal = 0;
            VideoFrameRate = 0;
            _audioFrameRateInternal = 0;
            AudioFrameRate = 0;
            _audioCodecInternal = FrameType.Unknown;
            AudioCodec = FrameType.Unknown;
            _videoCodecInternal = FrameType.Unknown;
            VideoCodec = FrameType.Unknown;
            IsDeviceConnected = false;

            _frameTimeInternal = new DateTime();
            _frameGmt0TimeInternal = new DateTime();
            _frameGmtOffsetInternal = new TimeSpan();
            FrameGmt0Time = new DateTime();
            FrameGmtOffset = new TimeSpan();
            FrameTime = new DateTime();
            return res;
        }

        /// <summary>
        /// Gets whether the frame stream of the camera is started
        /// </summary>
        /// <param name="cameraId"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public ResultCode GetStartedState(string cameraId, out bool value)
        {
            value = false;
            RespondBase respond;
            var res = ExecCmd(typeof(GetIsFrameStreamStartedCommand), new object[] { cameraId }, out respond);
            if (res != ResultCode.Ok)
                return res;

            // A reply of any other type gives Error, with value left false.
            if (respond is GetIsFrameStreamStartedRespond startedRespond)
            {
                value = startedRespond.Value;
                return ResultCode.Ok;
            }
            return ResultCode.Error;
        }

        /// <summary>
        /// Gets whether the camera is connected
        /// </summary>
        /// <param name="cameraId"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public ResultCode GetIsCameraConnected(string cameraId, out bool value)
        {
            value = false;
            RespondBase respond;
            var res = ExecCmd(typeof(GetIsCameraConnectedCommand), new object[] { cameraId }, out respond);
            if (res != ResultCode.Ok)
                return res;

            if (respond is GetIsCameraConnectedRespond connectedRespond)
            {
                value = connectedRespond.Value;
                // This also updates IsDeviceConnected from the answer.
                IsDeviceConnected = value;
                return ResultCode.Ok;
            }
            return ResultCode.Error;
        }
        #endregion



        bool SendCommandData(byte[] array)
        {
            // Wraps the serialized command in a Command-type packet, the same framing that
            // ProcessByteInternal reads back.
            var packet = PacketFabric.CreatePacket(array, PacketType.Command);
            return SendData(packet);
        }

        #region [Public events]

        /// <summary>
        /// New frame event
        /// </summary>
        public event EventHandler<FrameEventArgs> NewDataPacketEvent;
        /// <summary>
        /// New frame event invoker
        /// </summary>
        /// <param name="frame">Data</param>
        protected void SendNewFrameEvent(Frame frame, string deviceId)
        {
            // Called only from the packet send thread, so handlers run there.
            NewDataPacketEvent?.Invoke(this, new FrameEventArgs(frame, deviceId));
        }

        /// <summary>
        /// Camera connected event
        /// </summary>
        public event EventHandler<CameraEventArgs> CameraConnectedEvent;
        /// <summary>
        /// Camera connected event invoker
        /// </summary>
        /// <param name="deviceId"></param>
        protected void OnCameraConnectedEvent(string deviceId)
        {
            // Called from ParseEvent, so handlers run on the thread processing received data.
            CameraConnectedEvent?.Invoke(this, new CameraEventArgs(deviceId));
        }

        /// <summary>
        /// Camera disconnected event
        /// </summary>
        public event EventHandler<CameraEventArgs> CameraDisconnectedEvent;
        /// <summary>
        /// Camera disconnected event invoker
        /// </summary>
        /// <param name="deviceId"></param>
        protected void OnCameraDisconnectedEvent(string deviceId)
        {
            CameraDisconnectedEvent?.Invoke(this, new CameraEventArgs(deviceId));
        }
        #endregion

        #region [Dispose]

        /// <summary>
        /// Release the resources
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Stop is called after this and itself repeats StopFrameStream before closing the
                // connection.
                StopFrameStream();
                Stop();
                if (_packetSendThread != null)
                {
                    if (_packetSendThread.IsAlive)
                    {
                        // Each thread is cancelled and then awaited with no time limit; the
                        // statistic thread may take up to a second to notice the cancellation.
                        _packetSendThreadCancellationTokenSource.Cancel();
                        _packetSendThreadFinishedWaitHandle.WaitOne(System.Threading.Timeout.Infinite);
                    }
                }
                // Disposed only after the thread has signalled that it finished, so the thread
                // never touches a disposed token source.
                _packetSendThreadCancellationTokenSource.Dispose();
                _packetSendThreadFinishedWaitHandle?.Dispose();

                if (_statisticThread != null )
                {
                    if (_statisticThread.IsAlive)
                    {
                        _statisticThreadCancellationTokenSource.Cancel();
                        _statisticThreadFinishedWaitHandle.WaitOne(System.Threading.Timeout.Infinite);
                    }
                }
                _statisticThreadCancellationTokenSource.Dispose();
                _statisticThreadFinishedWaitHandle?.Dispose();
                
                if (_respondWh != null)
                {
                    // Nulling the handle makes later ExecCmd and ParseCommand calls skip it
                    // instead of using a closed handle.
                    _respondWh.Close();
                    _respondWh = null;
                }
               
                // Clearing the handlers releases subscribers so the disposed client no longer
                // calls them.
                NewDataPacketEvent = null;
                CameraConnectedEvent = null;
                CameraDisconnectedEvent = null;
            }

            base.Dispose(disposing);
        }

        #endregion
    }
}
