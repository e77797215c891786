/*
 * Groups a server type, a native connection handle, event and event-type IDs, a hint time, an
 * include-data flag and a channel ID. All properties are read-only and the constructor is private,
 * so only code inside this partial class creates and fills instances.
 */
using System;
using System.Runtime.InteropServices;

using ALVEZO.Ellevia.Wrapper.ElleviaException;

namespace ALVEZO.Ellevia.Wrapper.MediaPlayer
{
	public partial class ElleviaXMLEventStringParams:IDisposable
	{
		ElleviaConnectionType _ServerType;
		IntPtr _Connection;
		long _EventID;
		long _EventTypeID;
		DateTimeOffset _EventHintTime;
		bool _IncludeEventData;
		long _ChannelID;

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// Exactly one release method runs per call. The public Dispose passes true and reaches
			// the managed release. A false disposing reaches the unmanaged release instead.
			if (disposing)
			{
				this.ReleaseManagedResources();
			} // if
			else
			{
				this.ReleaseUnmanagedResources();
			} // else
		} // Dispose

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		} // Dispose

		private ElleviaXMLEventStringParams()
		{
			this._ServerType = ElleviaConnectionType.ctUnknown;
			this._Connection = IntPtr.Zero;
			this._EventID = 0;
			this._EventTypeID = 0;
			// The hint time defaults to the current local time at construction, not to a fixed
			// value. The handle starts as IntPtr.Zero and the IDs as 0.
			this._EventHintTime = DateTimeOffset.Now;
			this._IncludeEventData = false;
			this._ChannelID = 0;
			return;
		} // ElleviaXMLEventStringParams

		public ElleviaConnectionType ServerType
		{
			get 
			{
				return this._ServerType;
			} // get
		} // ServerType

		public IntPtr Connection
		{
			get 
			{
				return this._Connection;
			} // get
		} // Connection

		public long EventID
		{
			get 
			{
				return this._EventID;
			} // get
		} // EventID

		public long EventTypeID
		{
			get 
			{
				return this._EventTypeID;
			} // get
		} // EventTypeID

		public DateTimeOffset EventHintTime
		{
			get 
			{
				return this._EventHintTime;
			} // get
		} // EventHintTime

		public bool IncludeEventData
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get 
			{
				return this._IncludeEventData;
			} // get
		} // IncludeEventData

		public long ChannelID
		{
			get 
			{
				return this._ChannelID;
			} // get
		} // ChannelID

	} // ElleviaXMLEventStringParams

} // namespace ALVEZO.Ellevia.Wrapper.MediaPlayer
