/*
 * Holds a read-only snapshot of a backup run: the format and MPEG settings, the first, last and
 * current record times, a status value, and counters for bytes, records and Finished. Every
 * property only returns its field. The private constructor leaves all fields at their defaults, so
 * only code inside the class can create or fill instances. Dispose does no cleanup of its own.
 */
using System;
using System.Runtime.InteropServices;

namespace ALVEZO.Ellevia.Wrapper.MediaPlayer
{
	public class ElleviaBackupStatusData:IDisposable
	{
		ElleviaBackupFormat _Format;
		ElleviaMPEGSubFormat _SubFormat;
		ElleviaMPEGImageSize _ImgSize;
		DateTimeOffset _FirstRecTime;
		DateTimeOffset _LastRecTime;
		DateTimeOffset _CurrentRecTime;
		ElleviaBackupStatus _Status;
		long _BytesSaved;
		long _RecordsSaved;
		long _Finished;

		private ElleviaBackupStatusData()
		{
			return;
		} // ElleviaBackupStatusData

		public ElleviaBackupFormat Format
		{
			get
			{
				return _Format;
			} // get
		} // Format

		public ElleviaMPEGSubFormat SubFormat
		{
			get
			{
				return _SubFormat;
			} // get
		} // SubFormat

		public ElleviaMPEGImageSize ImgSize
		{
			get
			{
				return _ImgSize;
			} // get
		} // ImgSize

		public DateTimeOffset FirstRecTime
		{
			get
			{
				return _FirstRecTime;
			} // get
		} // FirstRecTime

		public DateTimeOffset LastRecTime
		{
			get
			{
				return _LastRecTime;
			} // get
		} // LastRecTime

		public DateTimeOffset CurrentRecTime
		{
			get
			{
				return _CurrentRecTime;
			} // get
		} // CurrentRecTime

		public ElleviaBackupStatus Status
		{
			get
			{
				return _Status;
			} // get
		} // Status

		public long BytesSaved
		{
			get
			{
				return _BytesSaved;
			} // get
		} // BytesSaved

		public long RecordsSaved
		{
			get
			{
				return _RecordsSaved;
			} // get
		} // RecordsSaved

		public long Finished
		{
			get
			{
				return _Finished;
			} // get
		} // Finished

		/// <summary>
		/// Returns at once for either value of disposing, since the class owns nothing to release.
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
	} // ElleviaBackupStatusData
} // namespace ALVEZO.Ellevia.Wrapper.MediaPlayer
