/*
 * Holds the per-connection state of one video client: the packet reassembly buffer used by the
 * server's receive handler, the poll bookkeeping used by the poll thread, and the stream
 * subscription and its flags. A thread started in the constructor drains the frame queue, wraps
 * each frame in a CameraFrameEvent, and sends it through the owning server's SendEventData.
 * Dispose cancels that thread and waits for it to finish.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Flekosoft.Common;
using System.Net;
using System.Threading;
using Logistream.Integration.MobileCam.Interaction;
using Logistream.Integration.MobileCam.Interaction.Frames;

namespace Logistream.Integration.MobileCam.VideoServer
{
    public class VideoServerEndpointData : PropertyChangedErrorNotifyDisposableBase
    {
        private bool _isStreamStarted;
        private bool _isCameraConnected;

        public VideoServerEndpointData(IPEndPoint localEndPoint, IPEndPoint remoteEndPoint, MobileCamVideoServer mobileCamVideoServer)
        {
            RemoteEndPoint = remoteEndPoint;
            _mobileCamVideoServer = mobileCamVideoServer;
            LocalEndPoint = localEndPoint;
            _sendFrameThread = new Thread(SendFrameThreadFunc);
            _sendFrameThread.Start(_cancellationTokenSource.Token);
        }

        /// <summary>
        /// Starts at the header length and is changed only by the server's receive handler, which
        /// moves it between the header length and the full packet length.
        /// </summary>
        internal int BytesToRead { get; set; } = PacketFabric.HeaderLength;
        internal List<byte> ReadBufferList = new List<byte>();
        private readonly MobileCamVideoServer _mobileCamVideoServer;
        private readonly Thread _sendFrameThread;
        private string _clientName = string.Empty;
        private string _deviceId = string.Empty;
        /// <summary>
        /// Concurrent because SendFrame enqueues from other threads while the send thread dequeues.
        /// </summary>
        private readonly ConcurrentQueue<Frame> _framesQueue = new ConcurrentQueue<Frame>();
        private readonly CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
        private readonly EventWaitHandle _threadFinishedWaitHandle = new EventWaitHandle(false, EventResetMode.ManualReset);

        /// <summary>
        /// Sleeps 1 ms only when the queue is empty, so a backlog is sent without pauses.
        /// Cancellation is checked after each step, so a frame that has started sending finishes
        /// first.
        /// </summary>
        private void SendFrameThreadFunc(object o)
        {
            CancellationToken cancellationToken = (CancellationToken)o;

            while (true)
            {
                try
                {
                    // DeviceId is read when the frame is sent, not when it was queued, so a frame
                    // sent after the subscription changes carries the new id.
                    if (_framesQueue.TryDequeue(out var frame))
                        _mobileCamVideoServer.SendEventData(this, new CameraFrameEvent(DeviceId, frame).AsArray());
                    else
                        Thread.Sleep(1);
                    cancellationToken.ThrowIfCancellationRequested();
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
                    // A failed send is reported and the loop keeps going, so one bad frame does
                    // not stop the stream.
                    OnErrorEvent(exception);
                }
            }

            // Lets Dispose stop waiting once the loop has exited.
            _threadFinishedWaitHandle.Set();
        }

        internal void Enqueue(Frame frame)
        {
            _framesQueue.Enqueue(frame);
        }

        /// <summary>
        /// Set by the Poll handler and read and cleared each round by the server's poll thread.
        /// PollFailCount counts the consecutive rounds without a Poll.
        /// </summary>
        internal bool PollReceived { get; set; }
        internal int PollFailCount { get; set; }

        public string ClientName
        {
            get { return _clientName; }
            set
            {
                if (_clientName != value)
                {
                    _clientName = value;
                    OnPropertyChanged(nameof(ClientName));
                }
            }
        }

        public bool IsStreamStarted
        {
            get { return _isStreamStarted; }
            set
            {
                if (_isStreamStarted != value)
                {
                    _isStreamStarted = value;
                    OnPropertyChanged(nameof(IsStreamStarted));
                }
            }
        }

        public bool IsCameraConnected
        {
            get { return _isCameraConnected; }
            set
            {
                if (_isCameraConnected != value)
                {
                    _isCameraConnected = value;
                    OnPropertyChanged(nameof(IsCameraConnected));
                }
            }
        }

        public string DeviceId
        {
            get { return _deviceId; }
            set
            {
                if (_deviceId != value)
                {
                    _deviceId = value;
                    OnPropertyChanged(nameof(DeviceId));
                }
            }
        }

        public IPEndPoint RemoteEndPoint { get; }
        public IPEndPoint LocalEndPoint { get; }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_sendFrameThread != null && _sendFrameThread.IsAlive)
                {
                    _cancellationTokenSource.Cancel();
                    // Blocks until the send thread has left its loop, so nothing uses the server
                    // or this object's handles after this point.
                    _threadFinishedWaitHandle.WaitOne();
                }
            }

            _cancellationTokenSource.Dispose();
            _threadFinishedWaitHandle?.Dispose();
            base.Dispose(disposing);
        }
    }
}
