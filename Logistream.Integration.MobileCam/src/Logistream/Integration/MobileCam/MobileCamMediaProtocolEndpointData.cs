/*
 * Holds the per-connection state of the media protocol: the negotiated codecs and frame rates, a
 * poll-failure counter, a received flag, and a byte buffer with read-length flags. Public
 * properties raise PropertyChanged only when their value actually changes. The Internal-suffixed
 * properties and the buffer fields are plain storage with no notification. Clear returns most of
 * this to its starting values and then lets the base class drop the endpoint addresses.
 */
using System;
using System.Collections.Generic;

namespace Logistream.Integration.MobileCam
{
	public class MobileCamMediaProtocolEndpointData : ProtocolEndpointData
	{
		private int _videoFrameRate;
		private int _audioFrameRate;
		private MediaPacketType _audioCodec = MediaPacketType.None;
		private MediaPacketType _videoCodec = MediaPacketType.None;
		private DateTime _frameGmt0Time;
		private bool _saveRawFrame;
		private int _pollFailCount;
		private bool _dataReceived;
		internal List<byte> Buffer { get; } = new List<byte>();

		/// <summary>
		/// Starts at uint.MaxValue. Clear restores that value together with GotPacketLength =
		/// false, so the two are always reset as a pair.
		/// </summary>
		internal uint DataCountToRead { get; set; } = uint.MaxValue;

		public MobileCamMediaProtocolEndpointData(EndpointData parent) : base(parent)
		{
			// Buffer is created by its initializer before this body runs, so the Buffer.Clear
			// inside Clear already has a list to work on.
			Clear();
		}

		/// <summary>
		/// Backing fields are written directly, so resetting raises no PropertyChanged for codecs,
		/// rates, PollFailCount or DataReceived. SaveRawFrames, FrameGmt0Time and
		/// FrameGmt0TimeInternal are not touched and keep their values across a Clear.
		/// </summary>
		internal sealed override void Clear()
		{
			_videoFrameRate = 0;
			_audioFrameRate = 0;
			_audioCodec = MediaPacketType.None;
			_videoCodec = MediaPacketType.None;
			_pollFailCount = 0;
			_dataReceived = false;
			H264ConfigFrame = null;
			DataCountToRead = uint.MaxValue;
			GotPacketLength = false;
			LastFrameNum = 0;
			VideoFrameRateInternal = 0;
			AudioFrameRateInternal = 0;
			HasVideoStreamReceiver = false;
			Buffer.Clear();

			base.Clear();
		}

		internal bool GotPacketLength { get; set; }

		internal uint LastFrameNum { get; set; }

		internal int VideoFrameRateInternal { get; set; }

		internal int AudioFrameRateInternal { get; set; }

		internal DateTime FrameGmt0TimeInternal { get; set; }

		public bool HasVideoStreamReceiver { get; set; }

		public int PollFailCount
		{
			get => _pollFailCount;
			internal set
			{
				if (Equals(_pollFailCount, value))
					return;

				_pollFailCount = value;
				OnPropertyChanged();
			}
		}

		public bool DataReceived
		{
			get => _dataReceived;
			internal set
			{
				if (Equals(_dataReceived, value))
					return;

				_dataReceived = value;
				OnPropertyChanged();
			}
		}

		public int VideoFrameRate
		{
			get => _videoFrameRate;
			internal set
			{
				if (_videoFrameRate == value)
					return;

				_videoFrameRate = value;
				OnPropertyChanged();
			}
		}

		public int AudioFrameRate
		{
			get => _audioFrameRate;
			internal set
			{
				if (_audioFrameRate == value)
					return;

				_audioFrameRate = value;
				OnPropertyChanged();
			}
		}

		public bool SaveRawFrames
		{
			get => _saveRawFrame;
			set
			{
				if (_saveRawFrame == value)
					return;

				_saveRawFrame = value;
				OnPropertyChanged();
			}
		}

		public DateTime FrameGmt0Time
		{
			get => _frameGmt0Time;
			internal set
			{
				if (_frameGmt0Time == value)
					return;

				_frameGmt0Time = value;
				OnPropertyChanged();
			}
		}

		public MediaPacketType AudioCodec
		{
			get => _audioCodec;
			internal set
			{
				if (Equals(_audioCodec, value))
					return;

				_audioCodec = value;
				OnPropertyChanged();
			}
		}

		public MediaPacketType VideoCodec
		{
			get => _videoCodec;
			internal set
			{
				if (Equals(_videoCodec, value))
					return;

				_videoCodec = value;
				OnPropertyChanged();
			}
		}

		public MediaPacket H264ConfigFrame { get; set; }
	}
}
