/*
 * Holds playback settings for the media player and copies them into a native TPlayerParams
 * structure through ToNative. Properties read and write the fields directly. The smoothing factor
 * is kept as one byte in tenths and is offered both as that raw byte and as a double. The private
 * constructor leaves every field at false or 0, so only code inside the class creates instances.
 * ToNative needs a pointer to a writable structure and narrows several values as it copies them.
 */
using System;
using System.Runtime.InteropServices;

using Ellevia;

namespace ALVEZO.Ellevia.Wrapper.MediaPlayer
{
	public class ElleviaPlayerParams:IDisposable
	{
		bool _EnableMaxDelay;
		bool _EnableFrameSkipping;
		bool _StopOnEOD;
		bool _UnsyncAudio;
		int  _MaxPlaybackDelay;
		int  _PlaySpeedFactor;
		int  _PlaySpeedDelay;
		int  _AudioLevel;
		long _PreBufferSizeMS;
		long _RuntimeBufferSizeMS;
		long _FetchRecordCount;
		int  _LiveStreamDelayMS;
		int  _LetterBoxedPillarBoxed;
		bool _NonBlockingViewerSync;
    /// <summary>
    /// Smoothing factor in tenths, so 15 stands for 1.5. PlaySmoothFactorF and PlaySmoothFactorB
    /// both read and write this one field.
    /// </summary>
    byte _PlaySmoothFactor;

		private ElleviaPlayerParams()
		{
			return;
		} // ElleviaPlayerParams

		/// <summary>
		/// Fills the structure that e points to and returns the same pointer, so the call can be
		/// used inline. e is not checked for null.
		/// </summary>
		internal unsafe TPlayerParams *ToNative(TPlayerParams *e)
		{
			// StructSize is always written as 40, whatever values the class holds.
			e->StructSize = 40;
			e->EnableMaxDelay = this._EnableMaxDelay;
			e->EnableFrameSkipping = this._EnableFrameSkipping;
			e->StopOnEOD = this._StopOnEOD;
			e->UnsyncAudio = this._UnsyncAudio;
			e->MaxPlaybackDelay = this._MaxPlaybackDelay;
			e->PlaySpeedFactor = this._PlaySpeedFactor;
			e->PlaySpeedDelay = this._PlaySpeedDelay;
			e->AudioLevel = this._AudioLevel;
			// The three long values are cast to int. In an unchecked context, a value outside the
			// int range keeps only its low 32 bits, so 5000000000 becomes 705032704.
			e->PreBufferSizeMS = (int)this._PreBufferSizeMS;
			e->RuntimeBufferSizeMS = (int)this._RuntimeBufferSizeMS;
			e->FetchRecordCount = (int)this._FetchRecordCount;
      // These two int values are cast to sbyte, so only -128..127 pass through unchanged. In an
      // unchecked context, 200 becomes -56.
      e->LiveStreamDelayMS = (sbyte)this._LiveStreamDelayMS;
      e->LetterBoxedPillarBoxed = (sbyte)(this._LetterBoxedPillarBoxed);
      e->NonBlockingViewerSync = this._NonBlockingViewerSync;
      e->PlaySmoothFactor = this._PlaySmoothFactor;
			return e;
		} // ToNative

		public bool EnableMaxDelay
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get 
			{
				return this._EnableMaxDelay;
			} // get
			[param: MarshalAs(UnmanagedType.U1)]
			set 
			{
				this._EnableMaxDelay = value;
			} // set
		} // EnableMaxDelay

		public bool EnableFrameSkipping
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get 
			{
				return this._EnableFrameSkipping;
			} // get
			[param: MarshalAs(UnmanagedType.U1)]
			set 
			{
				this._EnableFrameSkipping = value;
			} // set
		} // EnableFrameSkipping

		public bool StopOnEOD
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get 
			{
				return this._StopOnEOD;
			} // get
			[param: MarshalAs(UnmanagedType.U1)]
			set 
			{
				this._StopOnEOD = value;
			} // set
		} // StopOnEOD

		public bool UnsyncAudio
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get 
			{
				return this._UnsyncAudio;
			} // get
			[param: MarshalAs(UnmanagedType.U1)]
			set 
			{
				this._UnsyncAudio = value;
			} // set
		} // UnsyncAudio

		public int MaxPlaybackDelay
		{
			get 
			{
				return this._MaxPlaybackDelay;
			} // get
			set 
			{
				this._MaxPlaybackDelay = value;
			} // set
		} // MaxPlaybackDelay

		public int PlaySpeedFactor
		{
			get 
			{
				return this._PlaySpeedFactor;
			} // get
			set 
			{
				this._PlaySpeedFactor = value;
			} // set
		} // PlaySpeedFactor

		public int PlaySpeedDelay
		{
			get 
			{
				return this._PlaySpeedDelay;
			} // get
			set 
			{
				this._PlaySpeedDelay = value;
			} // set
		} // PlaySpeedDelay

		public int AudioLevel
		{
			get 
			{
				return this._AudioLevel;
			} // get
			set 
			{
				this._AudioLevel = value;
			} // set
		} // AudioLevel

		public long PreBufferSizeMS
		{
			get 
			{
				return this._PreBufferSizeMS;
			} // get
			set 
			{
				this._PreBufferSizeMS = value;
			} // set
		} // PreBufferSizeMS

		public long RuntimeBufferSizeMS
		{
			get 
			{
				return this._RuntimeBufferSizeMS;
			} // get
			set 
			{
				this._RuntimeBufferSizeMS = value;
			} // set
		} // RuntimeBufferSizeMS

		public long FetchRecordCount
		{
			get 
			{
				return this._FetchRecordCount;
			} // get
			set 
			{
				this._FetchRecordCount = value;
			} // set
		} // FetchRecordCount

		public int LiveStreamDelayMS
		{
			get 
			{
				return this._LiveStreamDelayMS;
			} // get
			set 
			{
				this._LiveStreamDelayMS = value;
			} // set
		} // LiveStreamDelayMS

		public int LetterBoxedPillarBoxed
		{
			get 
			{
				return this._LetterBoxedPillarBoxed;
			} // get
			set 
			{
				this._LetterBoxedPillarBoxed = value;
			} // set
		} // LetterBoxedPillarBoxed

		public bool NonBlockingViewerSync
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get 
			{
				return this._NonBlockingViewerSync;
			} // get
			[param: MarshalAs(UnmanagedType.U1)]
			set 
			{
				this._NonBlockingViewerSync = value;
			} // set
		} // NonBlockingViewerSync

    public double PlaySmoothFactorF
    {
      get
      {
        // Divides the stored byte by 10, so 13 reads back as 1.3. The readable range is 0 to 25.5.
        return (double)this._PlaySmoothFactor / 10;
      } // get
      set
      {
        // Scales by 10, rounds halves away from zero and keeps the low 8 bits. For example, 1.25
        // gives 12.5, which rounds to 13 and reads back as 1.3. A value of 30.0 gives 300, which
        // is masked to 44 and reads back as 4.4.
        this._PlaySmoothFactor = (byte)((uint)(Math.Round(value * 10, MidpointRounding.AwayFromZero)) & 255);
      } // set
    } // PlaySmoothFactorF

    public byte PlaySmoothFactorB
    {
      get
      {
        return this._PlaySmoothFactor;
      } // get
      set
      {
        // Writes the raw tenths value and skips the rounding done by PlaySmoothFactorF.
        this._PlaySmoothFactor = value;
      } // set
    } // PlaySmoothFactorB

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			return;
		} // Dispose

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		} // Dispose

	} // ElleviaPlayerParams
} // namespace ALVEZO.Ellevia.Wrapper.MediaPlayer
