/*
 * Base of the controls that show one media channel live. It owns the off-screen viewer of its
 * channel: the viewer is created on SetChannel, runs while the control is shown and is stopped
 * when the control is hidden, gets another channel or is disposed. Each decoded frame is kept in
 * NewFrameEventArgs and handed to the UI thread (OnImageDecompressed); once a second the measured
 * frame rate is published (OnFrameRateUpdated).
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Integration.Velrodex.Common.Gng;

namespace Integration.Velrodex.Common.Helpers.Controls
{
    public class GServerChannelViewerBaseControl : UserControl
    {
        private readonly System.Windows.Forms.Timer _frameRateTimer = new System.Windows.Forms.Timer();
        private int _framesCount;
        private DateTime _framesCountStart;

        public GServerChannelViewerBaseControl()
        {
            ViewerSize = new GOffScreenViewerSize();
            _frameRateTimer.Interval = 1000;
            _frameRateTimer.Tick += FrameRateTimer_Tick;
        }

        public GMediaChannel Channel { get; private set; }

        public GOffScreenViewer Viewer { get; private set; }

        public GOffScreenViewerSize ViewerSize { get; }

        /// <summary>
        /// Frames per second received in the last measuring interval.
        /// </summary>
        public double FrameRate { get; private set; }

        public FrameSize CurrentFrameSize => Viewer?.CurrentFrameSize ?? new FrameSize(0, 0);

        public FrameSize SourceFrameSize => Viewer?.SourceFrameSize ?? new FrameSize(0, 0);

        public DecompressedFrameEventArg NewFrameEventArgs { get; set; }

        public bool NewFrameEventReceived { get; set; }

        public virtual void SetChannel(GMediaChannel channel)
        {
            CloseViewer();

            Channel = channel;
            if (channel?.Server is GngGCoreServer)
            {
                Viewer = new GngOffScreenViewer();
                Viewer.DecompressedFrame += Viewer_DecompressedFrame;
            }

            UpdateViewerState();
        }

        protected virtual void OnFrameRateUpdated()
        {
        }

        protected virtual void OnImageDecompressed(DecompressedFrameEventArg e)
        {
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            UpdateViewerState();
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            UpdateViewerState();
        }

        private void UpdateViewerState()
        {
            if (Viewer == null)
            {
                return;
            }

            if (Visible && IsHandleCreated && !IsDisposed)
            {
                if (!Viewer.IsStarted)
                {
                    Viewer.SetViewerSize(ViewerSize.Width, ViewerSize.Height, ViewerSize.ScaleToSize);
                    Viewer.Start(Channel);
                    _framesCount = 0;
                    _framesCountStart = DateTime.Now;
                    _frameRateTimer.Start();
                }
            }
            else
            {
                _frameRateTimer.Stop();
                Viewer.Stop();
            }
        }

        private void Viewer_DecompressedFrame(object sender, DecompressedFrameEventArg e)
        {
            NewFrameEventArgs = e;
            NewFrameEventReceived = true;
            Interlocked.Increment(ref _framesCount);

            try
            {
                if (IsHandleCreated && !IsDisposed)
                {
                    BeginInvoke(new Action<DecompressedFrameEventArg>(OnImageDecompressed), e);
                }
            }
            catch (InvalidOperationException)
            {
                // the handle went away while the frame arrived
            }
        }

        private void FrameRateTimer_Tick(object sender, EventArgs e)
        {
            DateTime now = DateTime.Now;
            int frames = Interlocked.Exchange(ref _framesCount, 0);
            double ms = (now - _framesCountStart).TotalMilliseconds;
            _framesCountStart = now;
            FrameRate = ms > 0 ? Math.Round(frames * 1000 / ms, 1) : 0;

            try
            {
                OnFrameRateUpdated();
            }
            catch (Exception ex)
            {
                Logger.AppendException(ex);
            }
        }

        private void CloseViewer()
        {
            _frameRateTimer.Stop();
            if (Viewer == null)
            {
                return;
            }

            Viewer.DecompressedFrame -= Viewer_DecompressedFrame;
            Viewer.Stop();
            Viewer.Dispose();
            Viewer = null;
            NewFrameEventArgs = null;
            NewFrameEventReceived = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                CloseViewer();
                _frameRateTimer.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
