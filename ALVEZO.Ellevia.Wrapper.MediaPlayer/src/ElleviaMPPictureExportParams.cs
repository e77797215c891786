/*
 * Collects the settings for exporting one picture: the destination type and file name, the
 * channel, alarm and event texts to attach, the time mode for the picture, and flags for the shift
 * key, dialog display, privacy dialog and picture-info rendering. The constructor starts from a
 * BMP destination, empty strings, the default time mode and every flag off. Each property stores
 * and returns its field as is, and Dispose releases nothing.
 */
using System;
using System.Runtime.InteropServices;

namespace ALVEZO.Ellevia.Wrapper.MediaPlayer
{
	public class ElleviaMPPictureExportParams:IDisposable
	{
		ElleviaExportDestType _DestType;
		string _FileName;
		string _MediaChDesc;
		string _AlarmText;
		string _AlarmDesc;
		string _EventText;
		string _EventDesc;
		string _EventParamStr;
		ElleviaTimeMode _PicTimeMode;
		bool _ShiftPressed;
		bool _DontShowDialog;
		bool _ShowExportPrivacyDialog;
		bool _DontRenderPicInfo;

		public ElleviaMPPictureExportParams()
		{
			// edtBMP stays the destination until DestType is set, and FileName stays empty unless
			// a caller fills it.
			this._DestType = ElleviaExportDestType.edtBMP;
			this._FileName = "";
			this._MediaChDesc = "";
			this._AlarmText = "";
			this._AlarmDesc = "";
			this._EventText = "";
			this._EventDesc = "";
			this._EventParamStr = "";
			// tmDefault here differs from the backup settings in this namespace, which start at
			// tmClientLocal.
			this._PicTimeMode = ElleviaTimeMode.tmDefault;
			this._ShiftPressed = false;
			this._DontShowDialog = false;
			this._ShowExportPrivacyDialog = false;
			this._DontRenderPicInfo = false;

			return;
		} // Constructor

		public ElleviaExportDestType DestType
		{
			get 
			{
				return this._DestType;
			} // get
			set 
			{
				this._DestType = value;
			} // set
		} // DestType

		/// <summary>
		/// The setter does no validation, so null or an empty name is stored as given. The same
		/// holds for every string property below.
		/// </summary>
		public string FileName
		{
			get 
			{
				return this._FileName;
			} // get
			set
			{
				this._FileName = value;
			} // set
		} // FileName

		public string MediaChDesc
		{
			get 
			{
				return this._MediaChDesc;
			} // get
			set
			{
				this._MediaChDesc = value;
			} // set
		} // MediaChDesc

		public string AlarmText
		{
			get 
			{
				return this._AlarmText;
			} // get
			set
			{
				this._AlarmText = value;
			} // set
		} // AlarmText

		public string AlarmDesc
		{
			get 
			{
				return this._AlarmDesc;
			} // get
			set
			{
				this._AlarmDesc = value;
			} // set
		} // AlarmDesc

		public string EventText
		{
			get 
			{
				return this._EventText;
			} // get
			set
			{
				this._EventText = value;
			} // set
		} // EventText
		
		public string EventDesc
		{
			get 
			{
				return this._EventDesc;
			} // get
			set
			{
				this._EventDesc = value;
			} // set
		} // EventDesc
		
		public string EventParamStr
		{
			get 
			{
				return this._EventParamStr;
			} // get
			set
			{
				this._EventParamStr = value;
			} // set
		} // EventParamStr
		
		public ElleviaTimeMode PicTimeMode
		{
			get 
			{
				return this._PicTimeMode;
			} // get
			set
			{
				this._PicTimeMode = value;
			} // set
		} // PicTimeMode
		
		/// <summary>
		/// ShiftPressed is only stored here. The class attaches no behavior to it or to the other
		/// flags.
		/// </summary>
		public bool ShiftPressed
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get 
			{
				return this._ShiftPressed;
			} // get
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this._ShiftPressed = value;
			} // set
		} // ShiftPressed
		
		public bool DontShowDialog
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get 
			{
				return this._DontShowDialog;
			} // get
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this._DontShowDialog = value;
			} // set
		} // DontShowDialog

		public bool ShowExportPrivacyDialog
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get 
			{
				return this._ShowExportPrivacyDialog;
			} // get
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this._ShowExportPrivacyDialog = value;
			} // set
		} // ShowExportPrivacyDialog

		public bool DontRenderPicInfo
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get 
			{
				return this._DontRenderPicInfo;
			} // get
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this._DontRenderPicInfo = value;
			} // set
		} // DontRenderPicInfo

		/// <summary>
		/// Returns at once for either value of disposing, because the class holds only strings, an
		/// enum and flags.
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
	} // ElleviaMPPictureExportParams
} // namespace ALVEZO.Ellevia.Wrapper.MediaPlayer
