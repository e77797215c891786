/*
 * Holds the control-channel data for one device endpoint: the video-receiver flag last sent to the
 * phone, the bind request counter, and a State object with the phone's reported statistics. Clear
 * resets the flag and counter and zeroes the actual bitrates; it runs from the constructor and
 * when the control connection drops. Changes inside State are forwarded as property-change
 * notifications prefixed with "State.".
 */
#region Usings


#endregion

namespace Logistream.Integration.MobileCam
{
    public class MobileCamControlProtocolEndpointData : ProtocolEndpointData
    {
        #region Properties

        public State State { get; } = new State();

        #endregion

        #region Constructors

        public MobileCamControlProtocolEndpointData(EndpointData parent) : base(parent)
        {
            // Clear is sealed, so calling it from the constructor runs this class's version, which
            // starts Request at 1.
            Clear();
            State.PropertyChanged += State_PropertyChanged;
        }

        #endregion

        #region Internal properties

        /// <summary>
        /// Holds the receiver value last sent to the phone in a GCore command. The control
        /// protocol's poller compares it with the media side's flag.
        /// </summary>
        public bool HasVideoStreamReceiver { get; set; }

        /// <summary>
        /// Starts at 1 and is reset to 1 by Clear. Each get_bind raises it by one after sending.
        /// </summary>
        private uint _request = 1;
        public uint Request
        {
            get
            {
                return _request;
            }
            internal set
            {
                // A notification is raised only on an actual change, so resetting a counter that
                // is already 1 is silent.
                if (!Equals(_request, value))
                {
                    _request = value;
                    OnPropertyChanged(nameof(Request));
                }
            }
        }

        internal sealed override void Clear()
        {
            HasVideoStreamReceiver = false;

            Request = 1;
            State.Clear();

            base.Clear();
        }

        #endregion

        #region Overrides

        protected override void Dispose(bool disposing)
        {
            if(disposing)
            {
                State.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Event handling

        /// <summary>
        /// Forwards nested notifications; for example, a Bitrates change becomes "State.Bitrates".
        /// </summary>
        private void State_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            OnPropertyChanged("State." + e.PropertyName);
        }

        #endregion
    }


    public class State : Flekosoft.Common.PropertyChangedErrorNotifyDisposableBase
    {
        #region Json Parser

        public string Cpu { get; set; }
        public string Resolution { get; set; }

        /// <summary>
        /// Copies only the actual audio and video bitrates from the parsed message; the other
        /// groups keep their values. One notification is raised for Bitrates.
        /// </summary>
        internal void Update(Json.CommandState commandState)
        {
            Bitrates.Actually.Audio = commandState.bitrates.actually.audio;
            Bitrates.Actually.Video = commandState.bitrates.actually.video;
            OnPropertyChanged(nameof(Bitrates));
        }

        #endregion

        #region Properties

        public BitRates Bitrates { get; } = new BitRates();
        public MemoryUsage Mem { get; } = new MemoryUsage();
        public Buffers Buffers { get; } = new Buffers();
        public Fps Fps { get; } = new Fps();
        public H264 H264 { get; } = new H264();
        public Battery Battery { get; } = new Battery();
        public Packets Packets { get; } = new Packets();

        #endregion

        #region internal Functions

        /// <summary>
        /// Zeroes only the actual bitrates, without raising a notification.
        /// </summary>
        internal void Clear()
        {
            Bitrates.Actually.Audio = 0;
            Bitrates.Actually.Video = 0;
        }

        #endregion
    }

    public class BitRates
    {
        /// <summary>
        /// Holds the rates copied from state messages by Update.
        /// </summary>
        public BitRateValue Actually { get; } = new BitRateValue();
        public BitRateValue Setup { get; } = new BitRateValue();
    }

    public class BitRateValue
    {
        public float Video { get; set; }
        public float Audio { get; set; }
    }

    public class MemoryUsage
    {
        public float App { get; set; }
        public float Device { get; set; }
    }

    public class Buffers
    {
        public float Count { get; set; }
        public float Video { get; set; }
        public float Audio { get; set; }
    }

    public class Fps
    {
        public float Camera { get; set; }
        public float Encoder { get; set; }
    }

    public class H264
    {
        public float Level { get; set; }
        public string Profile { get; set; }
    }

    public class Battery
    {
        public bool Charging { get; set; }
        public float Level { get; set; }
    }

    public class Packets
    {
        public bool Skip { get; set; }
        public int Sent { get; set; }
    }
}
