/*
 * Decodes a live channel into two alternating native buffers and raises a frame event for each
 * decoded picture. Each buffer has a manual-reset handle that is signalled while that buffer is
 * free. Before each decode, the accept callback takes the buffer the viewer offers and redirects
 * decoding into the other one, after waiting up to 100 ms for its handle and then resetting it.
 * The decoded callback, holding BufferLocker, finds the filled buffer, updates frame size and
 * timing averages, raises OnDecompressedFrame and then sets that buffer's handle again. Dispose
 * unregisters the callbacks before freeing the buffers and handles.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;
using ALVEZO.Ellevia.Wrapper.MediaPlayer;
using Integration.Velrodex.Common.Helpers;

namespace Integration.Velrodex.Common.Gng
{
    public class GngOffScreenViewer : GOffScreenViewer
    {
        /// <summary>
        /// Watchdog count of consecutive failed 100 ms waits on the side held in _wdSide (1 or 2).
        /// The accept callback resets it to 0 whenever it accepts a frame for decoding.
        /// </summary>
        private int _wdCounter;
        private int _wdSide;

        
        private GngOffscreenViewer _offscreenViewer;
        private GngDecompBuffer _decompBuffer1;
        private GngDecompBuffer _decompBuffer2;
        
        /// <summary>
        /// Side (1 or 2) of the buffer the previous decoded callback handled. It is 0 after Start
        /// or after an unrecognised buffer.
        /// </summary>
        private ushort _callbackDelegateLastBufSide;
        /// <summary>
        /// Held for the whole decoded callback, and handed to every frame event arg as its lock
        /// object.
        /// </summary>
        private readonly object _bufferLocker = new object();

        /// <summary>
        /// Signalled while buffer 1 may be decoded into. The accept callback resets it when it
        /// claims the buffer, and the decoded callback sets it again after raising its event.
        /// </summary>
        private EventWaitHandle _buffer1ReadyToUseWh = new EventWaitHandle(false, EventResetMode.ManualReset);
        private EventWaitHandle _buffer2ReadyToUseWh = new EventWaitHandle(false, EventResetMode.ManualReset);

        private DateTime _decompressBuf1StartTime = DateTime.MinValue;
        private DateTime _decompressBuf2StartTime = DateTime.MinValue;
        /// <summary>
        /// Time of the previous delivered frame, either picture time or wall clock; MinValue means
        /// no frame yet.
        /// </summary>
        private DateTime _lastFrameDateTime = DateTime.MinValue;
        private const string TAG = "Video";
        
        public GngOffScreenViewer() : base(GType.Gsc)
        {
            // Both buffers start at 100x100 RGB24, and each frame's real dimensions are read back
            // from GetBufPointer.
            _decompBuffer1 = new GngDecompBuffer();
            _decompBuffer1.SetBufferSize(100, 100, GngDecompBufferFormat.GNGDC_BUF_RGB24);

            _decompBuffer2 = new GngDecompBuffer();
            _decompBuffer2.SetBufferSize(100, 100, GngDecompBufferFormat.GNGDC_BUF_RGB24);

            _offscreenViewer = new GngOffscreenViewer(_decompBuffer1);
            _offscreenViewer.SetCustomDrawCallBack(CustomDrawCallbackDelegate);

            // Both handles are created unsignalled and set here, before the callbacks are
            // registered, so each buffer starts free.
            _buffer1ReadyToUseWh.Set();
            _buffer2ReadyToUseWh.Set();

            _offscreenViewer.SetOffscreenViewerAcceptCallBack(AcceptCallbackDelegate);

            _offscreenViewer.SetOffscreenViewerCallBack(CallbackDelegate);
        }

        public object BufferLocker {
            get { return _bufferLocker; }
        }

        public EventWaitHandle Buffer1ReadyToUseWh
        {
            get { return _buffer1ReadyToUseWh; }
        }

        public EventWaitHandle Buffer2ReadyToUseWh
        {
            get { return _buffer2ReadyToUseWh; }
        }

        private object _sync = new object();
        
        
     

        public override void Start(GMediaChannel mediaChannel)
        {
            lock (_sync)
            {
                if (IsStarted) return;

                try
                {
                    // Clearing the last side keeps a value left from a previous run from setting
                    // off the same-buffer-twice check on the first new frame.
                    _callbackDelegateLastBufSide = 0;

                    MediaChannel = mediaChannel;
                    _offscreenViewer.SetOffscreenViewerSize(Size.Width, Size.Height, Size.ScaleToSize);

                    var gngViewerConnectData = new GngViewerConnectData();

                    // Throws InvalidCastException if the channel's server is not a GngGCoreServer;
                    // the catch logs it and leaves IsStarted false.
                    gngViewerConnectData.GngServer = ((GngGCoreServer) MediaChannel.Server).Server;

                    gngViewerConnectData.MediaChID = MediaChannel.ChannelId;


                    _offscreenViewer.ConnectDB(gngViewerConnectData, GngViewerPlayMode.Live);

                    IsStarted = true;
                }
                catch (Exception ex)
                {
                    Logger.AppendException(ex);
                    IsStarted = false;
                }

            }
            


        }

        public override void Stop()
        {

            lock (_sync)
            {
                if (!IsStarted) return;
                if (_offscreenViewer != null)
                {
                    // Only the play mode changes here, and the viewer stays connected until
                    // Dispose calls Disconnect.
                    _offscreenViewer.SetPlayMode(GngViewerPlayMode.Stop);
                    IsStarted = false;
                }
            }
        }

        public override void SetViewerSize(long width, long height, bool scaleToSize)
        {

           lock (_sync)
           {
               try
               {
                   // The size is stored even while stopped, so the next Start applies it; the
                   // native viewer is resized and redrawn only while started.
                   Size.Width = width;
                   Size.Height = height;
                   Size.ScaleToSize = scaleToSize;

                   if (_offscreenViewer != null && IsStarted)
                   {
                       _offscreenViewer.SetOffscreenViewerSize(Size.Width, Size.Height, Size.ScaleToSize);
                       _offscreenViewer.Refresh(true);
                   }
               }
               catch (Exception ex)
               {
                   Logger.AppendException(ex);
                   IsStarted = false;
               }
           }

        }

        private void AcceptCallbackDelegate(OffscreenViewerAcceptCallbackEventArgs e)
        {
          
            try
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = CultureInfo;
                System.Threading.Thread.CurrentThread.CurrentUICulture = CultureInfo;
                // Cleared first, so every early return below tells the viewer to skip decoding
                // this frame; only the end of the method sets it true.
                e.DoDecompressImage = false;

                

                // Frames that Frequency rejects are dropped without decoding and leave the
                // watchdog untouched.
                if (!Frequency.CheckFrame())
                {

                    return;
                }

                // The viewer offered buffer 2, so decoding is redirected into buffer 1, which must
                // first be free.
                if (e.OffscreenBufferHandle.IsNativeBufferIdentical(_decompBuffer2))
                {
                    if (Buffer1ReadyToUseWh != null)
                    {
                        // A miss after 100 ms drops this frame instead of decoding into a buffer
                        // whose decoded callback has not yet set its handle.
                        if (!Buffer1ReadyToUseWh.WaitOne(100))
                        {

                            // The first miss on a new side only records that side with a count of
                            // 0, and later misses count up; once the count exceeds 4 the handle is
                            // forced set. For example, after an accepted frame zeroed the count,
                            // the fifth straight miss on side 1 forces it, but right after a side
                            // switch it takes the sixth.
                            if(_wdSide==1)
                            {
                                _wdCounter++;
                                if (_wdCounter > 4) 
                                {
                                    // The frame is still skipped, and the forced handle lets the
                                    // next accept claim buffer 1.
                                    Buffer1ReadyToUseWh.Set(); _wdCounter = 0;
                                    Logger.AppendException(new Exception("Gsc " + MediaChannel.Server.Address + " Channel: "+MediaChannel.ChannelId +" "+ MediaChannel.Name+ "  Fatal Error _wdCounter Buffer1ReadyToUseWh.Set" + " " +
                                                       TAG));
                                    return;
                                }
                            }
                            else
                            {
                                _wdSide = 1;
                                _wdCounter = 0;
                            }
                           

                            return;
                        }

                        // Reset marks buffer 1 busy until its decoded callback sets the handle
                        // again.
                        Buffer1ReadyToUseWh.Reset();
                    }
                    else
                    {
                        Logger.AppendException(
                            new ArgumentNullException("AcceptCallbackDelegate   Buffer1ReadyToUseWh = null"));
                        return;
                    }
                   
                    e.OffscreenBufferHandle = _decompBuffer1;
                    _decompressBuf1StartTime = DateTime.Now;
            
                }
                else if (e.OffscreenBufferHandle.IsNativeBufferIdentical(_decompBuffer1))
                {
                    // Mirrors the branch above: buffer 1 was offered, so decoding goes to buffer 2
                    // with the same 100 ms wait and a watchdog on side 2.
                    if (Buffer2ReadyToUseWh != null)
                    {
                        if (!Buffer2ReadyToUseWh.WaitOne(100))
                        {
							if(_wdSide==2)
                            {
                                _wdCounter++;
                                if (_wdCounter > 4) 
								{
									Buffer2ReadyToUseWh.Set(); _wdCounter = 0;
                                    Logger.AppendException(new Exception("Gsc " + MediaChannel.Server.Address + " Channel: "+MediaChannel.ChannelId +" "+ MediaChannel.Name+"  Fatal Error _wdCounter Buffer2ReadyToUseWh.Set" + " " +
                                                       TAG));
									return;
								}
                                
                            }
                            else
                            {
                                _wdSide = 2;
                                _wdCounter = 0;
                            }
                            return;
                        }
                        Buffer2ReadyToUseWh.Reset();
                    }
                    else
                    {
                        Logger.AppendException(
                            new ArgumentNullException("AcceptCallbackDelegate   Buffer2ReadyToUseWh = null"));
                        return;
                        
                    }
                    
                    e.OffscreenBufferHandle = _decompBuffer2;
                    _decompressBuf2StartTime = DateTime.Now;
                }
                else
                {
                    Logger.AppendException(new Exception("Gsc " + MediaChannel.Server.Address + " Channel: "+MediaChannel.ChannelId +" "+ MediaChannel.Name+" OffscreenBufferHandle.IsNativeBufferIdentical unknown buffer" + " " +
                                                       TAG));
                    return;

                }

                // A successful claim restarts the watchdog count but keeps _wdSide.
                _wdCounter = 0;
                e.DoDecompressImage = true;
            }
            catch (Exception ex)
            {
                Logger.AppendException(ex);
            }


        }

        

        private void CallbackDelegate(OffscreenViewerCallbackEventArgs e)
        {
          
            System.Threading.Thread.CurrentThread.CurrentCulture = CultureInfo;
            System.Threading.Thread.CurrentThread.CurrentUICulture = CultureInfo;
            EventWaitHandle currentReadyWh = null;
            var err = false;
            // The whole callback, frame event included, runs under BufferLocker, the same object
            // each GngDecompressedFrameEventArg receives.
            lock (BufferLocker)
            {
                try
                {
                    IntPtr gngBuf;
                    long width;
                    long height;
                    long rowBytes;

                    ushort currentBufferSide = 0;


                    var message = new System.Text.StringBuilder();

                    // The side is chosen by which native buffer the viewer filled. Any other
                    // buffer sets err and leaves the side at 0, so no frame event is raised.
                    if (e.OffscreenBufferHandle.IsNativeBufferIdentical(_decompBuffer2))
                    {
                        currentBufferSide = 2;
                    }
                    else if (e.OffscreenBufferHandle.IsNativeBufferIdentical(_decompBuffer1))
                    {
                        currentBufferSide = 1;
                    }
                    else
                    {
                        // WaitOne(0) only samples each manual-reset handle's state for the log,
                        // without blocking or changing it.
                        Logger.AppendException(new Exception(" Channel: " + MediaChannel.ChannelId + "  CallbackDelegate e.OffscreenBufferHandle.IsNativeBufferIdentical  error. buf1= " + Buffer1ReadyToUseWh.WaitOne(0) + "  buf2="+Buffer2ReadyToUseWh.WaitOne(0)));
                        err = true;
                    }




                    // The same side twice in a row means the other buffer had no decoded callback
                    // in between, so its handle may still be reset from its claim; it is set here
                    // if so.
                    if (_callbackDelegateLastBufSide > 0 && _callbackDelegateLastBufSide == currentBufferSide)
                    {
                        message.AppendFormat("last = {0} new = {1} <>  buf1= {2}  buf2= {3}", _callbackDelegateLastBufSide, currentBufferSide, Buffer1ReadyToUseWh.WaitOne(0), Buffer2ReadyToUseWh.WaitOne(0));

                        if (currentBufferSide == 1)
                        {
                            currentReadyWh = Buffer2ReadyToUseWh;

                        }
                        else
                        {
                            currentReadyWh = Buffer1ReadyToUseWh;
                        }

                        if (!currentReadyWh.WaitOne(0))
                        {
                            currentReadyWh.Set();
                            // currentBufferSide ^ 3 gives the other side: 1 ^ 3 = 2 and 2 ^ 3 = 1.
                            message.AppendFormat("   Buffer{0}ReadyToUseWh.Set()", currentBufferSide ^ 3);
                        }


                    }



                    if (message.Length > 0)
                    {
                        // The diagnostic is logged only when a handle was actually forced set.
                        if (message.ToString().Contains("ReadyToUseWh.Set"))
                        {
                            Logger.AppendException(new Exception(" Ch:" + MediaChannel.ChannelId + ": " + message));
                        }

                    }


                    // This is stored even on error, so an unrecognised buffer stores 0 and turns
                    // off the next same-side comparison.
                    _callbackDelegateLastBufSide = currentBufferSide;
                    if (!err)
                    {
                        
                        DateTime decompStart;
                        GngDecompBuffer gngDecompBuffer = null;
                        if (currentBufferSide == 2)
                        {
                            decompStart = _decompressBuf2StartTime;
                            gngDecompBuffer = _decompBuffer2;
                            // From here on currentReadyWh is this buffer's own handle, replacing
                            // any handle picked above, so finally releases the buffer just
                            // delivered.
                            currentReadyWh = Buffer2ReadyToUseWh;

                            _decompBuffer2.GetBufPointer(out gngBuf, out width, out height, out rowBytes);
                        }
                        else
                        {
                            decompStart = _decompressBuf1StartTime;
                            gngDecompBuffer = _decompBuffer1;
                            currentReadyWh = Buffer1ReadyToUseWh;
                            _decompBuffer1.GetBufPointer(out gngBuf, out width, out height, out rowBytes);
                        }

                        var newFrameSize = new FrameSize((int)width, (int)height);
                        if (!CurrentFrameSize.Equals(newFrameSize))
                        {
                            CurrentFrameSize = newFrameSize;


                        }



                        // Decode time runs from the accept callback's claim of this buffer until
                        // now.
                        var decompressTime = (DateTime.Now - decompStart);
                        // A zero average takes the first sample as it is, and after that each
                        // sample is averaged with the previous value. For example, 10 ms then 20
                        // ms gives 15 ms.
                        if (Math.Abs(DecompressAverageTimeMs - 0) < 0.001d)
                        {
                            DecompressAverageTimeMs = decompressTime.TotalMilliseconds;
                        }
                        else
                        {
                            DecompressAverageTimeMs = (DecompressAverageTimeMs + decompressTime.TotalMilliseconds) / 2;
                        }
                        var frameTime = e.PicData.GLibPicTime.DateTime;
                        if (!UseFrmeTimeForAverange)
                        {
                            frameTime = DateTime.Now;
                        }
                        var frameInterval = frameTime -_lastFrameDateTime;
                        // The first frame has no frame before it to measure from.
                        if (_lastFrameDateTime == DateTime.MinValue) frameInterval = TimeSpan.Zero;
                        // The first frame's interval is 0, so the average stays 0 and the second
                        // frame's interval seeds it; for example, 40 ms then 60 ms gives 50 ms.
                        if (Math.Abs(AverageTimeBetweenFramesMs - 0) < 0.001d)
                        {
                            AverageTimeBetweenFramesMs = frameInterval.TotalMilliseconds;
                        }
                        else
                        {
                            AverageTimeBetweenFramesMs = (AverageTimeBetweenFramesMs + frameInterval.TotalMilliseconds) / 2;
                        }

                        // Handlers run while BufferLocker is held and before this buffer's handle
                        // is set, so the accept callback cannot claim this buffer again until they
                        // return.
                        OnDecompressedFrame(new GngDecompressedFrameEventArg(gngDecompBuffer, BufferLocker, currentReadyWh, currentBufferSide));
                        // In wall-clock mode the previous-frame time is taken after handlers
                        // return, so time spent in handlers is not counted in the next interval.
                        if (!UseFrmeTimeForAverange)
                        {
                            _lastFrameDateTime = DateTime.Now;
                        }
                        else
                        {
                            _lastFrameDateTime = e.PicData.GLibPicTime.DateTime;
                        }

                   }


                }
                catch (Exception ex)
                {

                    Logger.AppendException(ex);
                }
                finally
                {
                    // This runs even after an exception, so the delivered buffer is released. It
                    // stays null on err, which leaves both handles as they are.
                    if (currentReadyWh != null)
                        currentReadyWh.Set();
                    e.ImageWasHandled = true;
                }
            }
            
        }

        


        private void CustomDrawCallbackDelegate(CustomDrawCallbackEventArgs e)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_offscreenViewer != null)
                {
                    try
                    {
                        // Callbacks are unregistered before disconnecting and before the buffers
                        // are disposed, and teardown exceptions are swallowed so the buffers and
                        // handles below are still released.
                        _offscreenViewer.CloseCustomDrawCallBack();
                       
                        _offscreenViewer.CloseOffscreenViewerAcceptCallBack();
                        _offscreenViewer.CloseOffscreenViewerCallBack();
                        _offscreenViewer.Disconnect(true);

                        _offscreenViewer.Dispose();
                        _offscreenViewer = null;

                    }
                    catch (Exception)
                    {
                    }
                }

                if (_decompBuffer1 != null)
                {
                    _decompBuffer1.Dispose();
                    _decompBuffer1 = null;
                }

                if (_decompBuffer2 != null)
                {
                    _decompBuffer2.Dispose();
                    _decompBuffer2 = null;
                }

                if (_buffer1ReadyToUseWh != null)
                {
                    // Set before Close so any thread blocked waiting on the handle is released.
                    _buffer1ReadyToUseWh.Set();
                    _buffer1ReadyToUseWh.Close();
                    _buffer1ReadyToUseWh = null;
                }

                if (_buffer2ReadyToUseWh != null)
                {
                    _buffer2ReadyToUseWh.Set();
                    _buffer2ReadyToUseWh.Close();
                    _buffer2ReadyToUseWh = null;
                }
            }


        }
    }
}
