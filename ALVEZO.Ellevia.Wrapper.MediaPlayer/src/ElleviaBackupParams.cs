using System;
using System.Runtime.InteropServices;

namespace ALVEZO.Ellevia.Wrapper.MediaPlayer
{
	public class ElleviaBackupOptions
	{
    /// <summary>
    /// Should the user be prohibited to copy the viewer application to other drives?
    /// </summary>
    /// <remarks>
    /// Default: false
    /// </remarks>
    public bool UserCannotCopyViewer;
    /// <summary>
    /// Should a further export of the data be prohibited?
    /// </summary>
    /// <remarks>
    /// Default: false
    /// </remarks>
    public bool FurtherExportProhibited;
    /// <summary>
    /// Should an autorun file be generated for selecting the viewer?
    /// </summary>
    /// <remarks>
    /// Default: false
    /// </remarks>
    public bool CreateAutoRunInf;

    /// <summary>
    /// Indicates that the backup is to an USB Backup Station
    /// and not to CD/DVD devices.
    /// </summary>
    /// <remarks>
    /// Default: false
    /// </remarks>
    public bool ExportToUSB;
    public String DVDWriterTempPath;
    public String ExportPath;

    public ElleviaBackupOptions()
    {
      this.UserCannotCopyViewer = false;
      this.FurtherExportProhibited = false;
      this.CreateAutoRunInf = false;
      this.ExportToUSB = false;
    } // ElleviaBackupOptions
  } // ElleviaBackupOptions

  public class ElleviaBackupParams:IDisposable
	{
		ElleviaBackupFormat _Format;
		string _FileName;
		Nullable<DateTimeOffset> _SelectionBegin;
		Nullable<DateTimeOffset> _SelectionEnd;
		string _AddlFilter;
		string _gbf_KryptKey;
		long[] _MediaChannelList;
		long _MaxFileSizeMB;
		bool _SplitFiles;
		bool _IncludeViewer;
		bool _ShowProgressForm;
    bool _CutListSplitByEntry;
		// Parameters for exporting to MPEG
		ElleviaMPEGSubFormat _mpg_SubFormat;
		ElleviaMPEGImageSize _mpg_ImgSize;
		long _mpg_Quality;
		ElleviaTimeMode _mpg_TimeMode;
		bool _mpg_FastMotion;
		ElleviaInsertTextOpt _mpg_InsertText;
		bool _mpg_InsertTextAlways;
		long _BandwidthLimit;

    public ElleviaBackupParams()
		{
			this._Format = ElleviaBackupFormat.bfGBF;
			this._FileName = "";
			this._AddlFilter = "";
			this._gbf_KryptKey = "";
			this._MediaChannelList = null;
			this._MaxFileSizeMB = 0;
			this._SplitFiles = false;
			this._IncludeViewer = false;
			this._ShowProgressForm = false;
			this._mpg_SubFormat = ElleviaMPEGSubFormat.msfMPEG2;
			this._mpg_ImgSize = ElleviaMPEGImageSize.mis4CIF;
			this._mpg_Quality = 70;
			this._mpg_TimeMode = ElleviaTimeMode.tmClientLocal;
			this._mpg_FastMotion = false;
			this._mpg_InsertText = ElleviaInsertTextOpt.TInsNone;
			this._mpg_InsertTextAlways = false;
			this._BandwidthLimit = 0;
		} // ElleviaBackupParams


    public ElleviaBackupFormat Format
		{
			get 
			{
				return this._Format;
			} // get
			set 
			{
				this._Format = value;
			} // set
		} // Format

    public String FileName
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

		public Nullable<DateTimeOffset> SelectionBegin
		{
			get 
			{
				return this._SelectionBegin;
			} // get
			set 
			{
				this._SelectionBegin = value;
			} // set
		} // SelectionBegin

		public Nullable<DateTimeOffset> SelectionEnd
		{
			get 
			{
				return this._SelectionEnd;
			} // get
			set 
			{
				this._SelectionEnd = value;
			} // set
		} // SelectionEnd

		public string AddlFilter
		{
			get 
			{
				return this._AddlFilter;
			} // get
			set 
			{
				this._AddlFilter = value;
			} // set
		} // AddlFilter

		public string gbf_KryptKey
		{
			get 
			{
				return this._gbf_KryptKey;
			} // get
			set 
			{
				this._gbf_KryptKey = value;
			} // set
		} // gbf_KryptKey

		public long[] MediaChannelList
		{
			get 
			{
				return this._MediaChannelList;
			} // get
			set 
			{
				this._MediaChannelList = value;
			} // set
		} // MediaChannelList

		public long MaxFileSizeMB
		{
			get 
			{
				return this._MaxFileSizeMB;
			} // get
			set 
			{
				this._MaxFileSizeMB = value;
			} // set
		} // MaxFileSizeMB

		public bool SplitFiles
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get 
			{
				return this._SplitFiles;
			} // get
			[param: MarshalAs(UnmanagedType.U1)]
			set 
			{
				this._SplitFiles = value;
			} // set
		} // SplitFiles

		public bool IncludeViewer
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get 
			{
				return this._IncludeViewer;
			} // get
			[param: MarshalAs(UnmanagedType.U1)]
			set 
			{
				this._IncludeViewer = value;
			} // set
		} // IncludeViewer

		public bool ShowProgressForm
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get 
			{
				return this._ShowProgressForm;
			} // get
			[param: MarshalAs(UnmanagedType.U1)]
			set 
			{
				this._ShowProgressForm = value;
			} // set
		} // ShowProgressForm

		public bool CutListSplitByEntry
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get 
			{
				return this._CutListSplitByEntry;
			} // get
			[param: MarshalAs(UnmanagedType.U1)]
			set 
			{
				this._CutListSplitByEntry = value;
			} // set
		} // CutListSplitByEntry

		public ElleviaMPEGSubFormat mpg_SubFormat
		{
			get 
			{
				return this._mpg_SubFormat;
			} // get
			set 
			{
				this._mpg_SubFormat = value;
			} // set
		} // mpg_SubFormat

		public ElleviaMPEGImageSize mpg_ImgSize
		{
			get 
			{
				return this._mpg_ImgSize;
			} // get
			set 
			{
				this._mpg_ImgSize = value;
			} // set
		} // mpg_ImgSize

		public long mpg_Quality
		{
			get 
			{
				return this._mpg_Quality;
			} // get
			set 
			{
				this._mpg_Quality = value;
			} // set
		} // mpg_Quality

		public ElleviaTimeMode mpg_TimeMode
		{
			get 
			{
				return this._mpg_TimeMode;
			} // get
			set 
			{
				this._mpg_TimeMode = value;
			} // set
		} // mpg_TimeMode

		public bool mpg_FastMotion
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get 
			{
				return this._mpg_FastMotion;
			} // get
			[param: MarshalAs(UnmanagedType.U1)]
			set 
			{
				this._mpg_FastMotion = value;
			} // set
		} // mpg_FastMotion

		public bool mpg_InsertText
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get 
			{
				return (this._mpg_InsertText != ElleviaInsertTextOpt.TInsNone);
			} // get
			[param: MarshalAs(UnmanagedType.U1)]
			set 
			{
				this._mpg_InsertText = value ? ElleviaInsertTextOpt.TInsAlarmAndEvent : ElleviaInsertTextOpt.TInsNone;
			} // set
		}  // mpg_InsertText

		public ElleviaInsertTextOpt mpg_InsertTextOpt
		{
			get 
			{
				return this._mpg_InsertText;
			} // get
			set 
			{
				this._mpg_InsertText = value;
			} // set
		} // mpg_InsertTextOpt

		public bool mpg_InsertTextAlways
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get 
			{
				return this._mpg_InsertTextAlways;
			} // get
			[param: MarshalAs(UnmanagedType.U1)]
			set 
			{
				this._mpg_InsertTextAlways = value;
			} // set
		} // mpg_InsertTextAlways

		public long BandwidthLimit
		{
			get 
			{
				return this._BandwidthLimit;
			} // get
			set 
			{
				this._BandwidthLimit = value;
			} // set
		} // BandwidthLimit

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			return;
		} // Dispose

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		} // Dispose
	} // ElleviaBackupParams

	public class ElleviaDVDWriterParams
	{
    /// <summary>
    /// If true, data are copied to a rewritable CD or DVD.
    /// </summary>
    /// <remarks>
    /// If false, the destination, specified in "pBackupParams" will be used.
    /// Default: false
    /// </remarks>
		public bool WriteToDVD;

    /// <summary>
    /// The name of the (existing) CD or DVD burner or an empty string.
    /// /// </summary>
    /// <remarks>
    /// If set to and empty string, the user will be prompted to enter the name of an existing CD or DVD-burner device.
    /// </remarks>
    public string BurnerDevice;

    /// <summary>
    /// Name of the ISO-image file.
    /// </summary>
    /// <remarks>
    /// This file will be created.
    /// 
    /// Don't use this! Use std. file destination parameters. See ElleviaBackupParams.
    /// </remarks>
    public string ISOFileName;

		public ElleviaDVDWriterParams()
		{
			this.WriteToDVD = false;
		} // ElleviaDVDWriterParams
	} // ElleviaDVDWriterParams

} // namespace ALVEZO.Ellevia.Wrapper.MediaPlayer
