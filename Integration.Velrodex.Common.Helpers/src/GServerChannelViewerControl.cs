/*
 * Shows one media channel's decoded frames in a picture box, next to labels with frame rate, sizes
 * and timing averages. It overrides hooks of its base control: a decompressed-frame notice only
 * invalidates the picture box, and the Paint handler then draws the latest frame under the frame
 * arguments' shared lock and ready wait handle. SetChannel clears the labels and pushes the
 * picture box's client size into ViewerSize, and the SizeChanged handler keeps that size and the
 * viewer in step. The checkbox switches how the viewer averages its frame timing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Integration.Velrodex.Common;

namespace Integration.Velrodex.Common.Helpers.Controls
{
    public partial class GServerChannelViewerControl : GServerChannelViewerBaseControl
    {
        public GServerChannelViewerControl()
        {
            InitializeComponent();
            FrameRateValueLbl.Text = string.Empty;
        }

        protected override void OnFrameRateUpdated()
        {
            base.OnFrameRateUpdated();

            // The averages are read and then reset below, so each update shows only the averages
            // gathered since the previous update.
            FrameRateValueLbl.Text = FrameRate.ToString(System.Globalization.CultureInfo.InvariantCulture);
            FrameSizeValueLbl.Text = CurrentFrameSize.Width + " x " + CurrentFrameSize.Height;
            FrameOriginalSizeValueLbl.Text = SourceFrameSize.Width + " x " + SourceFrameSize.Height;

            FrameDecodeTimeLbl.Text = Math.Round(Viewer.DecompressAverageTimeMs, 3).ToString(System.Globalization.CultureInfo.InvariantCulture);
            TimeBetweenFramesLbl.Text = Math.Round(Viewer.AverageTimeBetweenFramesMs, 3).ToString(System.Globalization.CultureInfo.InvariantCulture);

            Viewer.ResetAverageTimeBetweenFrames();
            Viewer.ResetDecompressAverageTime();
        }

        public override void SetChannel(GMediaChannel channel)
        {
            base.SetChannel(channel);
            if (Viewer != null)
                Viewer.UseFrmeTimeForAverange = UseFrameTimeCb.Checked;

            pbViewer.BackColor = Color.White;

            FrameOriginalSizeValueLbl.Text = string.Empty;
            FrameSizeValueLbl.Text = string.Empty;

            pbViewer.Invalidate();

            // This mirrors the client size into ViewerSize with scaling on, as the SizeChanged
            // handler does, but without calling Viewer.SetViewerSize.
            ViewerSize.Width = pbViewer.ClientRectangle.Width;
            ViewerSize.Height = pbViewer.ClientRectangle.Height;
            ViewerSize.ScaleToSize = true;

            // The same string goes to the label and to the control's Text; channel is dereferenced
            // here, so a null channel throws after base.SetChannel has run.
            ChannelNameLbl.Text = Text = channel.Server.Address
                            + " LN: " + channel.ChannelId.ToString()
                            + " GN: " + channel.GlobalNumber.ToString()
                            + " " + channel.Name;
        }

        protected override void OnImageDecompressed(DecompressedFrameEventArg e)
        {
            base.OnImageDecompressed(e);
            pbViewer.Invalidate();
        }

        private void GServerChannelViewerControl_VisibleChanged(object sender, System.EventArgs e)
        {
        }

        private void pbViewer_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            // Before any frame arguments exist there is nothing to draw, and the white background
            // set in SetChannel stays visible.
            if (NewFrameEventArgs == null)
                return;

            lock (NewFrameEventArgs.GlobalLockObject)
            {
                if (!NewFrameEventReceived)
                    return;

                // The buffer is handed back in finally only where this paint took it.
                var frameTaken = false;
                try
                {
                    // A null handle means no wait; otherwise a 100 ms timeout logs and skips this
                    // paint, leaving NewFrameEventReceived set so a later paint retries.
                    if (NewFrameEventArgs.FrameReadyToUseWh != null && !NewFrameEventArgs.FrameReadyToUseWh.WaitOne(100))
                    {
                        Logger.AppendException(new Exception("Gsc " + Channel.Server.Address
                            + " Channel: " + Channel.ChannelId.ToString() + " " + Channel.Name
                            + " Buffer" + NewFrameEventArgs.BufferNum.ToString(System.Globalization.CultureInfo.InvariantCulture) + "ReadyToUseWh timeout in Viewer control Paint"));
                        return;
                    }

                    frameTaken = true;
                    // Resetting the handle marks the buffer as in use while it is drawn.
                    NewFrameEventArgs.FrameReadyToUseWh?.Reset();

                    var bitmap = NewFrameEventArgs.GetBitmap();
                    e.Graphics.DrawImage(bitmap, pbViewer.ClientRectangle);
                    bitmap.Dispose();
                    // The flag is cleared only after a successful draw, so an exception in
                    // GetBitmap or DrawImage leaves the frame pending.
                    NewFrameEventReceived = false;
                }
                catch (Exception ex)
                {
                    Logger.AppendException(ex);
                }
                finally
                {
                    if (frameTaken)
                        NewFrameEventArgs.FrameReadyToUseWh?.Set();
                }
            }
        }

        private void pbViewer_SizeChanged(object sender, System.EventArgs e)
        {
            if (Viewer == null)
                return;
    
            ViewerSize.Width = pbViewer.ClientRectangle.Width;
            ViewerSize.Height = pbViewer.ClientRectangle.Height;
            ViewerSize.ScaleToSize = true;

            // Until a viewer exists, resizing changes nothing; SetChannel sets the size later.
            Viewer.SetViewerSize(pbViewer.ClientRectangle.Width, pbViewer.ClientRectangle.Height, true);
        }

        private void UseFrameTimeCb_CheckedChanged(object sender, System.EventArgs e)
        {
            if (Viewer == null)
                return;

            // Changing the checkbox before a channel is set has no effect here, but SetChannel
            // applies its current state once the viewer exists.
            Viewer.UseFrmeTimeForAverange = UseFrameTimeCb.Checked;
        }
    }
}
