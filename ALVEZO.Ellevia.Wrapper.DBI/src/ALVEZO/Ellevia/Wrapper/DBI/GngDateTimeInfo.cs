/*
 * Plain mutable container for a current time, a time-range GUID and time-zone settings: three bias
 * values, standard and daylight names, a zone key name and a flag. It has no constructor logic and
 * no conversion, and every property reads and writes only its own backing field.
 */
using System;
using System.Runtime.InteropServices;
namespace ALVEZO.Ellevia.Wrapper.DBI
{
	public class GngDateTimeInfo
	{
		/// <summary>
		/// DateTimeOffset keeps the UTC offset together with the moment, so the zone offset is not
		/// lost as it would be with a plain DateTime.
		/// </summary>
		private DateTimeOffset _CurrentTime;

		private Guid _CurrentTimeRangeID;

		private int _Bias;

		private int _StandardBias;

		private int _DaylightBias;

		private string _StandardName;

		private string _DaylightName;

		private string _TimeZoneKeyName;

		private bool _DynamicDaylightTimeDisabled;
		public DateTimeOffset CurrentTime
		{
			get
			{
				return this._CurrentTime;
			}
			set
			{
				this._CurrentTime = value;
			}
		}
		public Guid CurrentTimeRangeID
		{
			get
			{
				return this._CurrentTimeRangeID;
			}
			set
			{
				this._CurrentTimeRangeID = value;
			}
		}
		public int Bias
		{
			get
			{
				return this._Bias;
			}
			set
			{
				this._Bias = value;
			}
		}
		public int StandardBias
		{
			get
			{
				return this._StandardBias;
			}
			set
			{
				this._StandardBias = value;
			}
		}
		public int DaylightBias
		{
			get
			{
				return this._DaylightBias;
			}
			set
			{
				this._DaylightBias = value;
			}
		}
		public string StandardName
		{
			get
			{
				return this._StandardName;
			}
			set
			{
				this._StandardName = value;
			}
		}
		public string DaylightName
		{
			get
			{
				return this._DaylightName;
			}
			set
			{
				this._DaylightName = value;
			}
		}
		public string TimeZoneKeyName
		{
			get
			{
				return this._TimeZoneKeyName;
			}
			set
			{
				this._TimeZoneKeyName = value;
			}
		}
		public bool DynamicDaylightTimeDisabled
		{
			// MarshalAs U1 marshals this bool as a single byte when the accessor is used across
			// interop; inside .NET it is an ordinary bool.
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this._DynamicDaylightTimeDisabled;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this._DynamicDaylightTimeDisabled = value;
			}
		}
	}
}
