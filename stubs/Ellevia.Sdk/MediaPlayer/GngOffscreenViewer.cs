/*
 * Stands in for the off-screen viewer of the video-management vendor's media player SDK: once
 * connected to a media channel in live mode it takes the stand-in server's frames on its own
 * thread, asks the accept callback whether and into which buffer to decode each, decodes it at
 * the viewer's size and hands the buffer to the viewer callback.
 */
using System;
using System.Threading;
using ALVEZO.Ellevia.Wrapper.DBI;

namespace ALVEZO.Ellevia.Wrapper.MediaPlayer
{
    public delegate void CustomDrawCallbackDelegate(CustomDrawCallbackEventArgs e);

    public delegate void OffscreenViewerAcceptCallbackDelegate(OffscreenViewerAcceptCallbackEventArgs e);

    public delegate void OffscreenViewerCallbackDelegate(OffscreenViewerCallbackEventArgs e);

    public class GngViewerConnectData
    {
        public GngServer GngServer { get; set; }

        public long MediaChID { get; set; }
    }

    public class GLibPicTime
    {
        internal GLibPicTime(DateTime dateTime)
        {
            this.DateTime = dateTime;
        }

        public DateTime DateTime { get; }
    }

    public class GngPicData
    {
        internal GngPicData(DateTime time)
        {
            this.GLibPicTime = new GLibPicTime(time);
        }

        public GLibPicTime GLibPicTime { get; }
    }

    public class CustomDrawCallbackEventArgs : EventArgs
    {
        internal CustomDrawCallbackEventArgs(GngDecompBuffer buffer)
        {
            this.OffscreenBufferHandle = buffer;
        }

        public GngDecompBuffer OffscreenBufferHandle { get; }
    }

    public class OffscreenViewerAcceptCallbackEventArgs : EventArgs
    {
        internal OffscreenViewerAcceptCallbackEventArgs(GngDecompBuffer buffer)
        {
            this.OffscreenBufferHandle = buffer;
            this.DoDecompressImage = true;
        }

        public bool DoDecompressImage { get; set; }

        public GngDecompBuffer OffscreenBufferHandle { get; set; }
    }

    public class OffscreenViewerCallbackEventArgs : EventArgs
    {
        internal OffscreenViewerCallbackEventArgs(GngDecompBuffer buffer, DateTime time)
        {
            this.OffscreenBufferHandle = buffer;
            this.PicData = new GngPicData(time);
        }

        public GngDecompBuffer OffscreenBufferHandle { get; }

        public GngPicData PicData { get; }

        public bool ImageWasHandled { get; set; }
    }

    public class GngOffscreenViewer : IDisposable
    {
        private readonly object _lock = new object();
        private readonly AutoResetEvent _wake = new AutoResetEvent(false);
        private GngDecompBuffer _buffer;
        private CustomDrawCallbackDelegate _customDraw;
        private OffscreenViewerAcceptCallbackDelegate _accept;
        private OffscreenViewerCallbackDelegate _callback;
        private long _width;
        private long _height;
        private bool _scaleToSize;
        private GngViewerConnectData _connectData;
        private GngViewerPlayMode _playMode = GngViewerPlayMode.Stop;
        private Thread _thread;
        private bool _connected;

        public GngOffscreenViewer(GngDecompBuffer buffer)
        {
            this._buffer = buffer;
        }

        public void SetCustomDrawCallBack(CustomDrawCallbackDelegate callback)
        {
            this._customDraw = callback;
        }

        public void SetOffscreenViewerAcceptCallBack(OffscreenViewerAcceptCallbackDelegate callback)
        {
            this._accept = callback;
        }

        public void SetOffscreenViewerCallBack(OffscreenViewerCallbackDelegate callback)
        {
            this._callback = callback;
        }

        public void CloseCustomDrawCallBack()
        {
            this._customDraw = null;
        }

        public void CloseOffscreenViewerAcceptCallBack()
        {
            this._accept = null;
        }

        public void CloseOffscreenViewerCallBack()
        {
            this._callback = null;
        }

        /// <summary>
        /// Frames are decoded at this size where scaleToSize is set, else at their own size.
        /// </summary>
        public void SetOffscreenViewerSize(long width, long height, bool scaleToSize)
        {
            lock (this._lock)
            {
                this._width = width;
                this._height = height;
                this._scaleToSize = scaleToSize;
            }
        }

        public bool ConnectDB(GngViewerConnectData connectData, GngViewerPlayMode playMode)
        {
            GngStandInServer server = connectData?.GngServer?.StandIn;
            if (server == null || server.FindChannel(connectData.MediaChID) == null)
            {
                throw new InvalidOperationException("The media channel cannot be connected");
            }
            lock (this._lock)
            {
                this._connectData = connectData;
                this._connected = true;
                this._playMode = playMode;
                if (this._thread == null)
                {
                    this._thread = new Thread(this.PlayLoop) { IsBackground = true, Name = "Offscreen viewer " + connectData.MediaChID };
                    this._thread.Start();
                }
            }
            this._wake.Set();
            return true;
        }

        public void SetPlayMode(GngViewerPlayMode playMode)
        {
            lock (this._lock)
            {
                this._playMode = playMode;
            }
            this._wake.Set();
        }

        public void Refresh(bool redraw)
        {
            this._wake.Set();
        }

        public void Disconnect(bool wait)
        {
            Thread thread;
            lock (this._lock)
            {
                this._connected = false;
                thread = this._thread;
                this._thread = null;
            }
            this._wake.Set();
            if (wait && thread != null && thread != Thread.CurrentThread)
            {
                thread.Join(5000);
            }
        }

        private void PlayLoop()
        {
            int frameNumber = 0;
            while (true)
            {
                this._wake.WaitOne(GngStandInServer.FrameIntervalMs);
                GngStandInServer server;
                long channelID;
                long width, height;
                bool scale;
                lock (this._lock)
                {
                    if (!this._connected)
                    {
                        return;
                    }
                    if (this._playMode != GngViewerPlayMode.Live)
                    {
                        continue;
                    }
                    server = this._connectData.GngServer.StandIn;
                    channelID = this._connectData.MediaChID;
                    width = this._width;
                    height = this._height;
                    scale = this._scaleToSize;
                }
                if (server == null)
                {
                    continue;
                }
                using (GngStandInServer.NativeFrame frame = server.CreateFrame(channelID, ++frameNumber))
                {
                    if (frame != null)
                    {
                        this.Deliver(frame, scale && width > 0 && height > 0 ? (int)width : GngStandInServer.FrameWidth,
                            scale && width > 0 && height > 0 ? (int)height : GngStandInServer.FrameHeight);
                    }
                }
            }
        }

        private unsafe void Deliver(GngStandInServer.NativeFrame frame, int width, int height)
        {
            var accept = new OffscreenViewerAcceptCallbackEventArgs(this._buffer);
            this._accept?.Invoke(accept);
            if (!accept.DoDecompressImage || accept.OffscreenBufferHandle == null)
            {
                return;
            }
            GngDecompBuffer buffer = accept.OffscreenBufferHandle;
            this._buffer = buffer;
            using (GngMediaDesc mediaDesc = frame.CreateMediaDesc())
            {
                GngVideoHdr videoHdr = mediaDesc.SubHdr.VideoHdr;
                buffer.SetBufferSize(width, height, buffer.Format);
                buffer.Fill((byte*)mediaDesc.Data, videoHdr.HSize, videoHdr.VSize);
            }
            this._customDraw?.Invoke(new CustomDrawCallbackEventArgs(buffer));
            this._callback?.Invoke(new OffscreenViewerCallbackEventArgs(buffer, frame.Time.LocalDateTime));
        }

        public void Dispose()
        {
            this.Disconnect(true);
        }
    }
}
