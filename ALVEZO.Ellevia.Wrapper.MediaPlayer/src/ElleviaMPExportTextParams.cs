/*
 * Carries the options for text placed on exported material: which items to insert (date and time,
 * channel description, alarm text, event name, text and parameters, cut-list name and
 * description), their horizontal and vertical alignment, and font flags, color, size and name. The
 * constructor fixes the structure size and turns every insert option off, so a fresh instance asks
 * for no text, centered at the top. Every other property is a plain pass-through with no checks,
 * and Dispose releases nothing.
 */
using System;
using System.Runtime.InteropServices;

using Ellevia;

namespace ALVEZO.Ellevia.Wrapper.MediaPlayer
{
	public class ElleviaMPExportTextParams:IDisposable
	{
		/// <summary>
		/// Set only by the constructor and exposed read-only through StructSize.
		/// </summary>
		uint _StructSize;
		bool _InsertDateTime;
		bool _InsertChannelDesc;
		bool _InsertAlarmText;
		bool _InsertEventName;
		bool _InsertEventText;
		bool _InsertEventParams;
		bool _InsertCutListName;
		bool _InsertCutListDesc;
		ElleviaTextHorizontalAlign _HorizontalAlign;
		ElleviaTextVerticalAlign _VerticalAlign;
		FontData _Font;
		/// <summary>
		/// _Reserved has no property and stays 0. Only Reserved1 can be read and written from
		/// outside.
		/// </summary>
		byte _Reserved;
		long _Reserved1;
		int _FontColor;
		int _FontSize;
		string _FontName;
		
		public ElleviaMPExportTextParams()
		{
			// 156 is the only value StructSize ever reports, because no member writes this field
			// again.
			this._StructSize = 156;
			this._InsertAlarmText = false;
			this._InsertChannelDesc = false;
			this._InsertCutListDesc = false;
			this._InsertCutListName = false;
			this._InsertDateTime = false;
			this._InsertEventName = false;
			this._InsertEventParams = false;
			this._InsertEventText = false;
			this._HorizontalAlign = ElleviaTextHorizontalAlign.haCenter;
			this._VerticalAlign = ElleviaTextVerticalAlign.vaTop;
			this._Font = FontData.NoFlag;
			this._Reserved = 0;
			this._Reserved1 = 0;
			// Color and size start at 0 and the font name at an empty string. The setters store
			// any value unchanged, including negative numbers or null.
			this._FontColor = 0;
			this._FontSize = 0;
			this._FontName = "";
		} // ElleviaMPExportTextParams

		public UInt32 StructSize
		{
			get 
			{
				return this._StructSize;
			} // get
		} // StructSize

		public bool InsertDateTime
		{
			// MarshalAs U1 marks the boolean as a one-byte value for interop marshaling. Every
			// bool accessor in this class carries the same pair of attributes.
			[return: MarshalAs(UnmanagedType.U1)]
			get 
			{
				return this._InsertDateTime;
			} // get
			[param: MarshalAs(UnmanagedType.U1)]
			set 
			{
				this._InsertDateTime = value;
			} // set
		} // InsertDateTime

		public bool InsertChannelDesc
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get 
			{
				return this._InsertChannelDesc;
			} // get
			[param: MarshalAs(UnmanagedType.U1)]
			set 
			{
				this._InsertChannelDesc = value;
			} // set
		} // InsertChannelDesc

		public bool InsertAlarmText
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get 
			{
				return this._InsertAlarmText;
			} // get
			[param: MarshalAs(UnmanagedType.U1)]
			set 
			{
				this._InsertAlarmText = value;
			} // set
		} // InsertAlarmText

		public bool InsertEventName
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get 
			{
				return this._InsertEventName;
			} // get
			[param: MarshalAs(UnmanagedType.U1)]
			set 
			{
				this._InsertEventName = value;
			} // set
		} // InsertEventName

		public bool InsertEventText
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get 
			{
				return this._InsertEventText;
			} // get
			[param: MarshalAs(UnmanagedType.U1)]
			set 
			{
				this._InsertEventText = value;
			} // set
		} // InsertEventText

		public bool InsertEventParams
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get 
			{
				return this._InsertEventParams;
			} // get
			[param: MarshalAs(UnmanagedType.U1)]
			set 
			{
				this._InsertEventParams = value;
			} // set
		} // InsertEventParams

		public bool InsertCutListName
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get 
			{
				return this._InsertCutListName;
			} // get
			[param: MarshalAs(UnmanagedType.U1)]
			set 
			{
				this._InsertCutListName = value;
			} // set
		} // InsertCutListName

		public bool InsertCutListDesc
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get 
			{
				return this._InsertCutListDesc;
			} // get
			[param: MarshalAs(UnmanagedType.U1)]
			set 
			{
				this._InsertCutListDesc = value;
			} // set
		} // InsertCutListDesc

		/// <summary>
		/// Alignment starts at haCenter and vaTop. The setters store any enum value without
		/// checking it.
		/// </summary>
		public ElleviaTextHorizontalAlign HorizontalAlign
		{
			get 
			{
				return this._HorizontalAlign;
			} // get
			set 
			{
				this._HorizontalAlign = value;
			} // set
		} // HorizontalAlign

		public ElleviaTextVerticalAlign VerticalAlign
		{
			get 
			{
				return this._VerticalAlign;
			} // get
			set 
			{
				this._VerticalAlign = value;
			} // set
		} // VerticalAlign

		public FontData Font
		{
			get 
			{
				return this._Font;
			} // get
			set 
			{
				this._Font = value;
			} // set
		} // Font

		/// <summary>
		/// Reserved1 is stored as given, and nothing in this class reads it except the getter.
		/// </summary>
		public long Reserved1
		{
			get 
			{
				return this._Reserved1;
			} // get
			set 
			{
				this._Reserved1 = value;
			} // set
		} // Reserved1

		public int FontColor
		{
			get 
			{
				return this._FontColor;
			} // get
			set 
			{
				this._FontColor = value;
			} // set
		} // FontColor

		public int FontSize
		{
			get 
			{
				return this._FontSize;
			} // get
			set 
			{
				this._FontSize = value;
			} // set
		} // FontSize

		public string FontName
		{
			get 
			{
				return this._FontName;
			} // get
			set 
			{
				this._FontName = value;
			} // set
		} // FontName

		/// <summary>
		/// Returns immediately whatever disposing is. The parameterless Dispose calls it with true
		/// and then suppresses finalization.
		/// </summary>
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			return;
		} // Dispose

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		} // Dispose
	} // ElleviaMPExportTextParams
} // namespace ALVEZO.Ellevia.Wrapper.MediaPlayer
