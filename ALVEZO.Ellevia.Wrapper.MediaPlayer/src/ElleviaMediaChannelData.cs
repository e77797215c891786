/*
 * Describes one media channel with its ID, global number, active flag, name and description, all
 * exposed read-only. The class is partial and its constructor private, so only code inside the
 * class can create instances or set the fields. Dispose releases nothing.
 */
using System;
using System.Runtime.InteropServices;

using ALVEZO.Ellevia.Wrapper.ElleviaException;
using Ellevia;

namespace ALVEZO.Ellevia.Wrapper.MediaPlayer
{
	public partial class ElleviaMediaChannelData:IDisposable
	{
		long _ChannelID;
		long _GlobalNumber;
		bool _IsActive;
		string _Name;
		string _Desc;

		private ElleviaMediaChannelData()
		{
			return;
		} // ElleviaMediaChannelData

		public long ChannelID
		{
			get 
			{
				return this._ChannelID;
			} // get
		} // ChannelID

		public long GlobalNumber
		{
			get 
			{
				return this._GlobalNumber;
			} // get
		} // GlobalNumber

		/// <summary>
		/// There is no setter, so the one-byte marshaling attribute applies only to the getter's
		/// return value.
		/// </summary>
		public bool IsActive
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get 
			{
				return this._IsActive;
			} // get
		} // IsActive

		public string Name
		{
			get 
			{
				return this._Name;
			} // get
		} // Name

		public string Desc
		{
			get 
			{
				return this._Desc;
			} // get
		} // Desc

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			return;
		} // Dispose

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		} // Dispose
	} // ElleviaMediaChannelData
} // namespace ALVEZO.Ellevia.Wrapper.MediaPlayer
