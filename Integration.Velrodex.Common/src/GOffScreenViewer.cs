/*
 * Off-screen decoding support and the records returned by database queries. GOffScreenViewer is
 * the abstract base for viewers that decode a channel without a window and raise
 * DecompressedFrame. FrameRate passes the target rate into the nested GFrequency. For each
 * arriving frame a derived viewer can call GFrequency.CheckFrame. It measures the real arrival
 * rate over the last 15 frames and builds a 40-slot keep/drop pattern whose share of kept slots
 * matches target/real. It then answers, slot by slot, whether the frame should be shown.
 * GDataBaseData is the common base of the two result shapes from GServer.GetDataBaseData.
 */
using System;
using System.Globalization;

namespace Integration.Velrodex.Common
{
    public class NewDecompressedImageEventArg : System.EventArgs
    {
        /// <summary>
        /// The bitmap is stored and returned as is; this class does not dispose it.
        /// </summary>
        private readonly System.Drawing.Bitmap _bitmap;

        public NewDecompressedImageEventArg(System.Drawing.Bitmap bitmap)
        {
            _bitmap = bitmap;
        }

        public System.Drawing.Bitmap Bitmap
        {
            get { return _bitmap; }
        }
    }

    /// <summary>
    /// Besides the abstract GetBitmap, carries a lock object, a wait handle and a buffer index
    /// supplied by the derived viewer; this class only stores and exposes them.
    /// </summary>
    public abstract class DecompressedFrameEventArg : System.EventArgs
    {
        private readonly object _globalLockObject;
        private readonly System.Threading.EventWaitHandle _frameReadyToUseWh;
        private readonly int _bufferNum;

        public abstract System.Drawing.Bitmap GetBitmap();

        protected DecompressedFrameEventArg(object globalLockObject, System.Threading.EventWaitHandle frameReadyToUseWh, int bufferNum)
        {
            _globalLockObject = globalLockObject;
            _frameReadyToUseWh = frameReadyToUseWh;
            _bufferNum = bufferNum;
        }

        public object GlobalLockObject
        {
            get { return _globalLockObject; }
        }

        public System.Threading.EventWaitHandle FrameReadyToUseWh
        {
            get { return _frameReadyToUseWh; }
        }

        public int BufferNum
        {
            get { return _bufferNum; }
        }
    }

    public class GeneralErrorEventArgs : System.IO.ErrorEventArgs
    {
        public GeneralErrorEventArgs(DateTime dateTime, Exception exception)
            : base(exception)
        {
            DateTime = dateTime;
        }

        public DateTime DateTime { get; }
    }

    /// <summary>
    /// Results come back typed as this base. The As methods use the as operator, so each returns
    /// null when the instance is of the other derived type.
    /// </summary>
    public class GDataBaseData
    {
        public GDataBaseEventData AsEventData()
        {
            return this as GDataBaseEventData;
        }

        public GDataBaseEvents AsEvents()
        {
            return this as GDataBaseEvents;
        }
    }

    public class GDataBaseEventData : GDataBaseData
    {
        public GDataBaseEventData(int eventdataid, int eventid, int eventtypeid, DateTimeOffset eventdatatime,
            int eventdatakind, int eventint32A, int eventint32B, int eventint32C, int eventint32D, 
            long eventint64A, long eventint64B, long eventint64C, long eventint64D, double eventdoubleA, double eventdoubleB, 
            DateTimeOffset eventtimeA, DateTimeOffset eventtimeB, 
            string eventstringA, string eventstringB, string eventstringC, string eventstringD, 
            string firstuser, string seconduser, string windowsuser, string windowshost)
        {
            Eventdataid = eventdataid;
            Eventid = eventid;
            Eventtypeid = eventtypeid;
            Eventdatatime = eventdatatime;
            Eventdatakind = eventdatakind;
            Eventint32_a = eventint32A;
            Eventint32_b = eventint32B;
            Eventint32_c = eventint32C;
            Eventint32_d = eventint32D;
            Eventint64_a = eventint64A;
            Eventint64_b = eventint64B;
            Eventint64_c = eventint64C;
            Eventint64_d = eventint64D;
            Eventdouble_a = eventdoubleA;
            Eventdouble_b = eventdoubleB;
            Eventtime_a = eventtimeA;
            Eventtime_b = eventtimeB;
            Eventstring_a = eventstringA;
            Eventstring_b = eventstringB;
            Eventstring_c = eventstringC;
            Eventstring_d = eventstringD;
            Firstuser = firstuser;
            Seconduser = seconduser;
            Windowsuser = windowsuser;
            Windowshost = windowshost;
        }

        /// <summary>
        /// The parameterless form gives a record with zero numbers, default DateTimeOffset values
        /// and empty strings rather than nulls.
        /// </summary>
        public GDataBaseEventData()
        {
            Eventdataid = 0;
            Eventid = 0;
            Eventtypeid = 0;
            Eventdatatime = new DateTimeOffset();
            Eventdatakind = 0;
            Eventint32_a = 0;
            Eventint32_b = 0;
            Eventint32_c = 0;
            Eventint32_d = 0;
            Eventint64_a = 0;
            Eventint64_b = 0;
            Eventint64_c = 0;
            Eventint64_d = 0;
            Eventdouble_a = 0;
            Eventdouble_b = 0;
            Eventtime_a = new DateTimeOffset();
            Eventtime_b = new DateTimeOffset();
            Eventstring_a = string.Empty;
            Eventstring_b = string.Empty;
            Eventstring_c = string.Empty;
            Eventstring_d = string.Empty;
            Firstuser = string.Empty;
            Seconduser = string.Empty;
            Windowsuser = string.Empty;
            Windowshost = string.Empty;
        }

        /// <summary>
        /// Setters are internal, so only code in this assembly can change a record after it is
        /// built.
        /// </summary>
        public int Eventdataid { get; internal set; }

        public int Eventid { get; internal set; }

        public int Eventtypeid { get; internal set; }

        public DateTimeOffset Eventdatatime { get; internal set; }

        public int Eventdatakind { get; internal set; }

        public int Eventint32_a { get; internal set; }

        public int Eventint32_b { get; internal set; }

        public int Eventint32_c { get; internal set; }

        public int Eventint32_d { get; internal set; }

        public long Eventint64_a { get; internal set; }

        public long Eventint64_b { get; internal set; }

        public long Eventint64_c { get; internal set; }

        public long Eventint64_d { get; internal set; }

        public double Eventdouble_a { get; internal set; }

        public double Eventdouble_b { get; internal set; }

        public DateTimeOffset Eventtime_a { get; internal set; }

        public DateTimeOffset Eventtime_b { get; internal set; }


        public string Eventstring_a { get; internal set; }
        public string Eventstring_b { get; internal set; }
        public string Eventstring_c { get; internal set; }
        public string Eventstring_d { get; internal set; }
        public string Firstuser { get; internal set; }

        public string Seconduser { get; internal set; }

        public string Windowsuser { get; internal set; }

        public string Windowshost { get; internal set; }
    }

    public class GDataBaseEvents : GDataBaseData
    {
        public GDataBaseEvents(int eventid, int eventtypeid, DateTimeOffset starttime, DateTimeOffset prehisttime, DateTimeOffset stoptime, int stophintid, int foreignkey, System.Collections.ArrayList mediachannels)
        {
            Eventid = eventid;
            Eventtypeid = eventtypeid;
            Starttime = starttime;
            Prehisttime = prehisttime;
            Stoptime = stoptime;
            Stophintid = stophintid;
            Foreignkey = foreignkey;
            Mediachannels = mediachannels;
        }

        public GDataBaseEvents()
        {
            Eventid = 0;
            Eventtypeid = 0;
            Starttime = new DateTimeOffset();
            Prehisttime = new DateTimeOffset();
            Stoptime = new DateTimeOffset();
            Stophintid = 0;
            Foreignkey = 0;
            // An empty list is created here, so Mediachannels is never null after this
            // constructor; the other constructor stores whatever list it is given.
            Mediachannels = new System.Collections.ArrayList();
        }
        
        public int Eventid { get; internal set; }

        public int Eventtypeid { get; internal set; }

        public DateTimeOffset Starttime { get; internal set; }

        public DateTimeOffset Prehisttime { get; internal set; }

        public DateTimeOffset Stoptime { get; internal set; }

        public int Stophintid { get; internal set; }

        public int Foreignkey { get; internal set; }

        public System.Collections.ArrayList Mediachannels { get; internal set; }
    }

    public abstract class GOffScreenViewer : GBase
    {
        public event EventHandler<DecompressedFrameEventArg> DecompressedFrame;
        protected GMediaChannel MediaChannel;
        private float _frameRate;

        public abstract void Start(GMediaChannel mediaChannel);

        public abstract void Stop();

        public abstract void SetViewerSize(long width, long height, bool scaleToSize);

        public bool IsStarted
        {
            get; set;
        }

        public FrameSize SourceFrameSize { get; }

        public FrameSize CurrentFrameSize { get; protected set; }

        /// <summary>
        /// Setting the rate also pushes it into Frequency, so the drop pattern follows each new
        /// target.
        /// </summary>
        public float FrameRate
        {
            get { return _frameRate; }
            set
            {
                _frameRate = value;
                Frequency.RequiredFreq = _frameRate;
            }
        }

        /// <summary>
        /// Defaults to 100 by 100 with ScaleToSize true until a derived viewer changes it.
        /// </summary>
        protected readonly GOffScreenViewerSize Size = new GOffScreenViewerSize();

        protected GFrequency Frequency = new GFrequency();

        protected void OnDecompressedFrame(DecompressedFrameEventArg arg)
        {
            DecompressedFrame?.Invoke(this, arg);
        }

        protected GOffScreenViewer(GType type)
            : base(type)
        {
            CultureInfo = System.Globalization.CultureInfo.CurrentCulture;
            SourceFrameSize = new FrameSize(0, 0);
            CurrentFrameSize = new FrameSize( 0, 0);
            // Field initializers have already created Frequency, so this setter call is valid and
            // makes 25 frames per second the starting target.
            FrameRate = 25.0f;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                DecompressedFrame = null;
            }

            base.Dispose(disposing);
        }


        public double DecompressAverageTimeMs { get; protected set; }

        public double AverageTimeBetweenFramesMs { get; protected set; }

        public bool UseFrmeTimeForAverange { get; set; }

        /// <summary>
        /// The averages are written only by derived viewers; these resets just set them back to
        /// zero.
        /// </summary>
        public void ResetDecompressAverageTime()
        {
            DecompressAverageTimeMs = 0;
        }

        public void ResetAverageTimeBetweenFrames()
        {
            AverageTimeBetweenFramesMs = 0;
        }


        /// <summary>
        /// Decides which incoming frames to keep so that the output roughly matches RequiredFreq.
        /// State is the timestamp window, the measured rate _realFreq and the 40-entry pattern
        /// walked by _countr. It has no locking, so it must be used from one thread.
        /// </summary>
        protected class GFrequency
        {
            private float _realFreq;
            private float _needFreq;
            /// <summary>
            /// _times holds the last 15 frame arrival times; _frames is the cyclic keep (true) or
            /// drop (false) pattern.
            /// </summary>
            private readonly DateTime[] _times = new DateTime[15];
            private readonly bool[] _frames = new bool[40];
            private int _countr;
            private int _timesCount;
            private bool _framesInited;

            public float RequiredFreq 
            {
                get { return _needFreq; }
                set
                {
                    // Changes under 0.001 are ignored so repeated assignments of the same float do
                    // not rebuild the pattern.
                    if (Math.Abs(_needFreq - value) > 0.001)
                    {
                        _needFreq = value;
                        float newFreq = ReCalculateRealFreq();
                        // With fewer than two timestamps no real rate is known yet. The pattern is
                        // then left to CheckFrame to build on later frames.
                        if(newFreq != 0)
                            SetNewFreq(newFreq);
                    }
                }
            }

            public bool CheckFrame()
            {
                // The current arrival is recorded before the rate is measured, so every call
                // counts one frame.
                AddNewFrame();

                float newFreq = ReCalculateRealFreq();
                // The pattern is rebuilt only when the measured rate moves more than 4% from the
                // rate it was built for. Example: built for 25, measured 26 gives 0.04, so it is
                // kept; 26.5 gives 0.06, so it is rebuilt. While _realFreq is still 0 the float
                // ratio is infinite, so the first nonzero measurement always installs a pattern.
                if (newFreq != 0 && Math.Abs((newFreq - _realFreq) / _realFreq) > 0.04)
                {
                    SetNewFreq(newFreq);
                }

                // Without a pattern every frame passes. This happens when the target is at least
                // 97% of the real rate or no rate is known.
                if (_framesInited)
                {
                    if (_countr >= _frames.Length)
                    {
                        _countr = 0;
                    }

                    // _countr steps through the 40 slots and wraps to 0, so the same keep/drop
                    // sequence repeats every 40 frames.
                    return _frames[_countr++];
                }
                return true;
            }

            private void SetNewFreq(float freq)
            {
                _realFreq = freq;
                CreateFramesArray();
                // Restarting at slot 0 keeps the new pattern's spacing from being cut off midway.
                _countr = 0;
            }

            private void AddNewFrame()
            {
                // Once full, the window slides: entries move one place left, the oldest is dropped
                // and the newest goes last, so _timesCount stays at 15.
                if (_timesCount >= _times.Length)
                {
                    for (int i = 0; i < _times.Length - 1; i++)
                    {
                        _times[i] = _times[i + 1];
                    }

                    _times[_times.Length - 1] = DateTime.Now;
                }
                else
                {
                    _times[_timesCount++] = DateTime.Now;
                }
            }

            private float ReCalculateRealFreq()
            {
                if (_timesCount < 2)
                {
                    return 0;
                }

                // The span runs from the oldest to the newest stored arrival. Example: 15
                // timestamps spread over 560 ms are 14 intervals: 1000 * 14 / 560 = 25 frames per
                // second.
                TimeSpan dT = _times[_timesCount - 1] - _times[0];
                // A zero span (frames stamped in the same clock tick) or a negative one
                // (DateTime.Now moved backwards) yields 0, meaning "rate unknown", which callers
                // treat as no change; a negative span is also logged.
                if (dT.TotalMilliseconds <= 0)
                {
                    if (dT.TotalMilliseconds < 0)
                    {
                        Logger.AppendException(new Exception("ReCalculateRealFreq   dT.TotalMilliseconds<0  =" + dT.TotalMilliseconds.ToString()));
                    }
                    return 0;
                }

                return (float)(1000 * (_timesCount - 1) / dT.TotalMilliseconds);

            }

            private void CreateFramesArray()
            {
                // Cleared first so every early return leaves CheckFrame passing all frames.
                _framesInited = false;
                if (_realFreq == 0)
                {
                    return;
                }

                // percent is the share of frames to keep; 0.97 and above, including targets faster
                // than the source, means no dropping.
                float percent = _needFreq / _realFreq;
                if (percent >= 0.97)
                {
                    return;
                }

                // spacing is the distance between frames to drop. It is 2 or more exactly when at least
                // half the frames are kept, so that branch marks drops, and the other branch marks
                // keeps.
                float spacing = 1.0F / (1.0F - percent);
                if (spacing <= 1)
                    return;

                float position, start, step;
                

                // Example: target 20, real 25 gives percent 0.8 and step 5. Slots 2, 7, 12 … 37
                // become false, which is 8 drops in 40, so 32 frames are kept, that is 80%, or 20
                // per second.
                if (spacing >= 2)
                {
                    step = spacing;
                    if (step < 2f)
                    {
                        Console.WriteLine($"step = {step}");
                    }
                    if (step > _frames.Length)
                    {
                        step = _frames.Length;
                    }
                    // Starting half a step in spreads the marks evenly and avoids marking slot 0
                    // every time.
                    start = step / 2;

                    for (int k = 0; k < _frames.Length; k++)
                    {
                        _frames[k] = true;
                    }
                    position = start;
                    do
                    {
                        // The float position is truncated to a slot index, so fractional steps
                        // still spread marks evenly over the 40 slots.
                        _frames[(int) position] = false;
                        position += step;
                    } while (position < _frames.Length);
                }
                else
                {
                    // Here the spacing between kept frames is used. Example: target 10, real 25
                    // gives step 2.5. Slots 1, 3, 6, 8 … 38 become true, which is 16 of 40, that
                    // is 40%, or 10 per second.
                    spacing = 1.0F / percent;
                    if (spacing <= 1)
                        return;
                    step = spacing;
                    // The step is capped at 40, so at least one slot stays true. Example: target
                    // 0.5, real 25 gives step 50, capped to 40; only slot 20 is kept, one frame in
                    // 40.
                    if (step > _frames.Length)
                    {
                        step = _frames.Length;
                    }
                    start = step / 2;
                    if (step < 2f)
                    {
                        Console.WriteLine($"step = {step}");
                    }

                    for (int k = 0; k < _frames.Length; k++)
                    {
                        _frames[k] =false;
                    }
                    position = start;
                    do
                    {
                        _frames[(int)position] = true;
                        position += step;
                    } while (position < _frames.Length);
                }

                _framesInited = true;
            } 
        }
    }

    public class GOffScreenViewerSize
    {
        public GOffScreenViewerSize()
        {
            Width = 100;
            Height = 100;
            ScaleToSize = true;
        }


        public long Width { get; set; }

        public long Height { get; set; }

        public bool ScaleToSize { get; set; }
    }
}
