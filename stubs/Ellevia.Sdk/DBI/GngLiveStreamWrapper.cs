/*
 * Stands in for the live stream of the video-management vendor's client SDK: an opened and
 * started stream receives the stand-in server's frames of one media channel, signals its event
 * handle for each and hands them out as media descriptions in native memory.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace ALVEZO.Ellevia.Wrapper.DBI
{
    public class GngLiveStreamDescriptor
    {
        public GngLiveStreamDescriptor(ref GngMediaEmulationLevel emulationLevel, ref GngMediaMask mediaMask, ref long subID, ref long mediaChannelID)
        {
            this.MediaChannelID = mediaChannelID;
        }

        public long MediaChannelID { get; }
    }

    public class GngLiveStreamParameter
    {
        public GngLiveStreamParameter(int maxQueueLength, int maxFrameCount, int timeout, bool closeOnEvent, bool audio, int reserved)
        {
            this.MaxQueueLength = maxQueueLength;
        }

        public int MaxQueueLength { get; }
    }

    public class GngLiveStreamData
    {
        public GngMediaDesc MediaDesc { get; internal set; }

        internal GngStandInServer.NativeFrame Frame { get; set; }
    }

    public class GngLiveStreamWrapper : IDisposable
    {
        private readonly GngServer _server;
        private readonly Queue<GngStandInServer.NativeFrame> _frames = new Queue<GngStandInServer.NativeFrame>();
        private readonly AutoResetEvent _dataEvent = new AutoResetEvent(false);
        private long _channelID;
        private int _maxQueueLength = 10;
        private Timer _timer;
        private int _frameNumber;

        internal GngLiveStreamWrapper(GngServer server)
        {
            this._server = server;
        }

        /// <summary>
        /// Opens the stream of the descriptor's media channel; hEvent is signalled while frames wait.
        /// </summary>
        public bool Open(ref GngLiveStreamDescriptor descriptor, GngLiveStreamConnectionType connectionType, out IntPtr hEvent, out GngMediaTaskMode mediaTaskMode, GngLiveStreamParameter parameter)
        {
            hEvent = this._dataEvent.SafeWaitHandle.DangerousGetHandle();
            mediaTaskMode = GngMediaTaskMode.GNG_MEDIATASK_NONE;
            if (!this._server.IsConnected || this._server.StandIn.FindChannel(descriptor.MediaChannelID) == null)
            {
                throw new InvalidOperationException("Media channel " + descriptor.MediaChannelID + " is not available");
            }
            this._channelID = descriptor.MediaChannelID;
            if (parameter != null && parameter.MaxQueueLength > 0)
            {
                this._maxQueueLength = parameter.MaxQueueLength;
            }
            return true;
        }

        public bool Start()
        {
            if (this._timer == null)
            {
                this._timer = new Timer(this.OnFrame, null, 0, GngStandInServer.FrameIntervalMs);
            }
            return true;
        }

        public bool Stop()
        {
            this._timer?.Dispose();
            this._timer = null;
            return true;
        }

        private void OnFrame(object state)
        {
            GngStandInServer server = this._server.StandIn;
            if (server == null || this._timer == null)
            {
                return;
            }
            GngStandInServer.NativeFrame frame = server.CreateFrame(this._channelID, Interlocked.Increment(ref this._frameNumber));
            if (frame == null)
            {
                return;
            }
            lock (this._frames)
            {
                while (this._frames.Count >= this._maxQueueLength)
                {
                    this._frames.Dequeue().Dispose();
                }
                this._frames.Enqueue(frame);
            }
            this._dataEvent.Set();
        }

        public bool GetData(ref GngLiveStreamData data)
        {
            lock (this._frames)
            {
                if (this._frames.Count == 0)
                {
                    return false;
                }
                GngStandInServer.NativeFrame frame = this._frames.Dequeue();
                if (this._frames.Count > 0)
                {
                    this._dataEvent.Set();
                }
                if (data == null)
                {
                    data = new GngLiveStreamData();
                }
                data.Frame = frame;
                data.MediaDesc = frame.CreateMediaDesc();
                return true;
            }
        }

        /// <summary>
        /// Releases the frame of the data; a second call for the same data releases nothing.
        /// </summary>
        public void DoneData(GngLiveStreamData data, bool release, int statisticsMode, int reserved)
        {
            data?.Frame?.Dispose();
        }

        public void Close(bool flush)
        {
            this.Stop();
            lock (this._frames)
            {
                while (this._frames.Count > 0)
                {
                    this._frames.Dequeue().Dispose();
                }
            }
        }

        public void Dispose()
        {
            this.Close(true);
        }
    }
}
