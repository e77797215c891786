/*
 * Stores a channel ID, description and global number passed to the constructor, and keeps all
 * three writable through their properties. Dispose releases nothing.
 */
using System;
using System.Runtime.InteropServices;

namespace ALVEZO.Ellevia.Wrapper.MediaPlayer
{
	/// <summary>
	/// This class contains all the parameters used for the access to one media channel.
	/// </summary>
	public class ElleviaMediaChannelInfo:IDisposable
	{
		long _ChannelID;
		string _Desc;
		long _GlobalNumber;

		/// <summary>
		/// Values are stored without checks, so a null description or any ID, including 0 or a
		/// negative number, is accepted.
		/// </summary>
		public ElleviaMediaChannelInfo(
			long initChannelID, 
			string initDesc, 
			long initGlobalNumber
			)
		{
			this._ChannelID = initChannelID;
			this._Desc = initDesc;
			this._GlobalNumber = initGlobalNumber;
		}

		public long ChannelID 
		{
			get
			{
				return this._ChannelID;
			}
			set
			{
				this._ChannelID = value;
			}
		}

		public string Desc 
		{
			get
			{
				return this._Desc;
			}
			set
			{
				this._Desc = value;
			}
		}

		public long GlobalNumber 
		{
			get
			{
				return this._GlobalNumber;
			}
			set
			{
				this._GlobalNumber = value;
			}
		}

		/// <summary>
		/// Returns immediately. The public Dispose adds only finalizer suppression.
		/// </summary>
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			return;
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
	} // ElleviaMediaChannelInfo
} // namespace ALVEZO.Ellevia.Wrapper.MediaPlayer
