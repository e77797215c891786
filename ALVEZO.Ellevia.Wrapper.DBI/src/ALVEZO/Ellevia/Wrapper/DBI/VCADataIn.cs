/*
 * Value type with a data kind, TTLMinutes, DurationMS, a time, channel and data IDs, an optional
 * VCARectFloat and XML text.
 */
using System;
namespace ALVEZO.Ellevia.Wrapper.DBI
{
	public struct VCADataIn
	{
		public uint DataKind;
		public uint TTLMinutes;
		public uint DurationMS;
		public DateTimeOffset DataTime;
		public long ChannelID;
		public long DataID;
		public VCARectFloat? Rect;
		public string XMLData;
		public static long UnassignedInt64 = 0L;
		/// <summary>
		/// Chaining to this() zeroes every field first, so Rect and XMLData start null unless set
		/// afterwards.
		/// </summary>
		public VCADataIn(uint ADataKind, DateTimeOffset ADataTime, long AChannelID) : this()
		{
			this.DataKind = ADataKind;
			this.TTLMinutes = 0u;
			this.DurationMS = 0u;
			this.DataTime = ADataTime;
			this.ChannelID = AChannelID;
			this.DataID = 0L;
		}
	}
}
