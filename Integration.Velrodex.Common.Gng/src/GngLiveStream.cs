/*
 * Streams live video for one media channel from a Gng server on a background worker and raises
 * each decoded frame as a bitmap. The worker opens the server's live stream for every media kind
 * but audio and waits on the stream's event handle in 100 ms slices. It fetches each data item,
 * decompresses video frames to RGB24 and hands the item back. StartStream resets a manual-reset
 * handle and starts the worker. StopStream and Dispose request cancellation and block on that
 * handle, which the worker sets when it leaves on cancellation or error. One decompressor and one
 * buffer, owned by this instance, are reused for every frame.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Threading;
using ALVEZO.Ellevia.Wrapper.MediaPlayer;
using Integration.Velrodex.Common.Helpers;
using DBI = ALVEZO.Ellevia.Wrapper.DBI;

namespace Integration.Velrodex.Common.Gng
{
    public class GngLiveStream : GLiveStream
     {               

        private GngGCoreServer _gngServer;

        // The event handle of the live stream is waited on through a managed wait handle (kernel32 is not there under Mono).
        private static UInt32 WaitForSingleObject(IntPtr hHandle, UInt32 dwMilliseconds)
        {
            // Returns WAIT_OBJECT_0 when the event is signalled within the timeout and 0x102
            // otherwise.
            using (var waitHandle = new StreamEventWaitHandle(hHandle))
                return waitHandle.WaitOne((int)dwMilliseconds) ? WAIT_OBJECT_0 : 0x102;
        }

        private sealed class StreamEventWaitHandle : WaitHandle
        {
            /// <summary>
            /// ownsHandle is false, so disposing this wrapper after each wait leaves the stream's
            /// native event open.
            /// </summary>
            public StreamEventWaitHandle(IntPtr handle) { SafeWaitHandle = new Microsoft.Win32.SafeHandles.SafeWaitHandle(handle, false); }
        }
        private const UInt32 WAIT_OBJECT_0 = 0;

        private readonly BackgroundWorker _decompressWorker = new BackgroundWorker();
        /// <summary>
        /// Manual reset, so once the worker sets it, every waiter passes: StopStream, Dispose, or
        /// both.
        /// </summary>
        private EventWaitHandle _decompressThreadFinishedWh = new EventWaitHandle(false, EventResetMode.ManualReset);
        private readonly GngDecompressor _gngDecompressor = new GngDecompressor();
        private readonly GngDecompBuffer _gngDecompBuffer = new GngDecompBuffer();
     
        public GngLiveStream() : base(GType.Gsc)
        {
            CultureInfo = CultureInfo.CurrentCulture;
            _decompressWorker.DoWork += _decompressWorker_DoWork;
            _decompressWorker.WorkerSupportsCancellation = true;


        }

        public override bool Started
        {
            // Tracks the worker only, so after an open or read error ends the worker this turns
            // false.
            get { return _decompressWorker.IsBusy; }

        }

        public override void StartStream(GMediaChannel mediaChannel,GServer server)
        {
            // Checked before any field is assigned, so a wrong server leaves the instance
            // unchanged and makes the cast below valid.
            if (server.GType != GType.Gng) throw new ArgumentException("Server.Gtype is not Gng", "server");
            MediaChannel = mediaChannel;
            _gngServer = (GngGCoreServer) server;
            // Must come before RunWorkerAsync, or a set left by a previous run would release
            // StopStream before the new worker had finished.
            _decompressThreadFinishedWh.Reset();
            _decompressWorker.RunWorkerAsync();

        }

        public override void StopStream()
        {
            if (Started && _decompressWorker != null)
            {
                _decompressWorker.CancelAsync();

                if (_decompressThreadFinishedWh!=null)
                {
                    // Cancellation is seen only at the top of the worker loop, so this can block
                    // for up to about 100 ms plus one frame's decompression and event handlers.
                    _decompressThreadFinishedWh.WaitOne();
                }
                
            }
        }

        private void _decompressWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            var decompressWorker = sender as BackgroundWorker;


            // Uses the culture captured in the constructor, so the worker formats like the thread
            // that created the stream.
            System.Threading.Thread.CurrentThread.CurrentCulture = CultureInfo;
            System.Threading.Thread.CurrentThread.CurrentUICulture = CultureInfo;

            // A pool thread's name can be set only once.
            if (System.Threading.Thread.CurrentThread.Name == null)
            System.Threading.Thread.CurrentThread.Name = "Gsc " + MediaChannel.Server.Address +
                                                         " channel " + MediaChannel.Name + "(" +
                                                         MediaChannel.GlobalNumber.ToString() +
                                                         ") decompression thread";


            var gMode = DBI.GngMediaEmulationLevel.GNG_MED_EMLEV_NOEMULATION;
            // XOR with the all mask clears only the audio bit.
            DBI.GngMediaMask gMask = DBI.GngMediaMask.GNG_MED_MASK_ALL ^ DBI.GngMediaMask.GNG_MED_MASK_AUDIO;
            long gSubId = 0;
            long id = MediaChannel.ChannelId;
            DBI.GngLiveStreamWrapper gngLiveStream = null;


            try
            {
                var gLiveStreamDescriptor = new DBI.GngLiveStreamDescriptor(ref gMode, ref gMask , ref gSubId, ref id );


                var gLiveStreamParameter = new DBI.GngLiveStreamParameter(10, 10, 0, false, false, 0);
               

                DBI.GngMediaTaskMode eventMode;
                

                gngLiveStream = _gngServer.Server.CreateLiveStream();

                IntPtr hEvent;

                // hEvent belongs to the open stream, so it is waited on only while gngLiveStream
                // is still alive.
                gngLiveStream.Open(ref gLiveStreamDescriptor, DBI.GngLiveStreamConnectionType.GNG_LIVESTREAM_DEFAULT, out hEvent, out eventMode, gLiveStreamParameter);
                gngLiveStream.Start();
                while (true)
                {

                    if (decompressWorker.CancellationPending)
                    {
                        e.Cancel = true;

                        // The stream is disposed before the handle is set, so StopStream and
                        // Dispose return only after the native stream is closed.
                        gngLiveStream.Dispose();
                        _decompressThreadFinishedWh.Set();
                        return;
                    }

                    // The 100 ms timeout keeps the loop checking for cancellation while no data
                    // arrives.
                    if (WaitForSingleObject(hEvent, 100) == WAIT_OBJECT_0)
                    {
                        var gLiveStreamData = new DBI.GngLiveStreamData();

                       
                        if (gngLiveStream.GetData(ref gLiveStreamData))
                        {
                            try
                            {
                                DecompressImage(gLiveStreamData.MediaDesc,OnlyIFrames);
                            }
                            catch (Exception ex)
                            {
                                // Errors in a single frame are reported and the loop goes on; the
                                // item is still handed back below.
                                OnErrorEvent(ex);
                            }

                            gngLiveStream.DoneData(gLiveStreamData, true, 0, 0);

                        }
                        
                    }


                }

            }
            catch (Exception ex)
            {
                // Errors in opening, starting or fetching end the worker; the handle is set so a
                // later stop or dispose does not block forever.
                gngLiveStream?.Dispose();
                OnErrorEvent(ex);
                _decompressThreadFinishedWh.Set();
            }

        }

        private void DecompressImage(DBI.GngMediaDesc desc, bool onlyIFrames = false)
        {
            // Non-video items are ignored here, but the caller still returns them with DoneData.
            if (desc.MediaHdr.MediaClass == DBI.GngMediaClass.GNG_VIDEO)
            {
                // With onlyIFrames, any frame whose differential type is not none is dropped and
                // only self-contained frames are shown.
                if (onlyIFrames && desc.SubHdr.VideoHdr.DifferentialType != DBI.GngDifferentialType.GNG_DIFFTYPE_NONE)
                {
                    return;
                }

                _gngDecompressor.DecompressImage(_gngDecompBuffer, desc, GngDecompBufferFormat.GNGDC_BUF_RGB24);

                long width;
                long height;
                long rowBytes;

                IntPtr gngBuf;

                // rowBytes is passed on as the stride of each row.
                _gngDecompBuffer.GetBufPointer(out gngBuf, out width, out height, out rowBytes);


                // Copied through ImageHelper: a Bitmap made on the 24-bit buffer reads wrong pixels under Mono.
                var bmp = ImageHelper.CreateAndFlip(gngBuf, (int)width, (int)height, (int)rowBytes, PixelFormat.Format24bppRgb);

                OnDecompressedImage(bmp);
                // The bitmap is disposed as soon as the event returns, so handlers must copy it to
                // keep it.
                bmp.Dispose();




            }


           

        }

        protected override void Dispose(bool disposing)
        {
             
            if (disposing)
            {
                if (_decompressWorker != null)
                {
                    if (_decompressWorker.IsBusy)
                    {
                        _decompressWorker.CancelAsync();

                        // When the worker is busy, it is disposed only after the finished handle
                        // signals.
                        if (_decompressThreadFinishedWh != null && _decompressThreadFinishedWh.WaitOne())
                        {
                            _decompressWorker.Dispose();
                        }
                    }
                    else
                    {
                        _decompressWorker.Dispose();
                    }
                }

                if (_decompressThreadFinishedWh != null)
                {
                    // Set before Close so any thread still blocked in StopStream is released. The
                    // field is then nulled, which StopStream checks before waiting.
                    _decompressThreadFinishedWh.Set();
                    _decompressThreadFinishedWh.Close();
                    _decompressThreadFinishedWh = null;
                }

                _gngDecompressor.Dispose();

                _gngDecompBuffer.Dispose();
              
            }
            base.Dispose(disposing);

        }
    }
}
