using System;
using System.Runtime.InteropServices;

namespace ALVEZO.Ellevia.Wrapper.MediaPlayer
{
	/// <summary>
	/// This class provides information for additional SQL selections supported by the Viewer Component.
	/// </summary>
	public class ElleviaViewerAddlSQLStatement:IDisposable
	{
		string _SQLStatement;
		ElleviaViewerLocateMode _LocateMode;

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			return;
		} // Dispose

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		} // Dispose

		public ElleviaViewerAddlSQLStatement()
		{
			this._SQLStatement = "";
			this._LocateMode = ElleviaViewerLocateMode.lm_WhereFirst;
			return;
		} // ElleviaViewerAddlSQLStatement
	
		public string SQLStatement
		{
			get
			{
				return this._SQLStatement;
			} // get
			set
			{
				this._SQLStatement = value;
			} // set
		} // SQLStatement

		public ElleviaViewerLocateMode LocateMode
		{
			get
			{
				return this._LocateMode;
			} // get
			set
			{
				this._LocateMode = value;
			} // set
		} // LocateMode
	} // ElleviaViewerAddlSQLStatement
} // namespace ALVEZO.Ellevia.Wrapper.MediaPlayer
