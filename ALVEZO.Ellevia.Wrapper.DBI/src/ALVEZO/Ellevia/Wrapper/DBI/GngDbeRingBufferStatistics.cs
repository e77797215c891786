/*
 * Mutable value type holding one ring's number, archive level, allocated page count, and oldest
 * and newest times. The constructor only assigns its five arguments.
 */
using System;
namespace ALVEZO.Ellevia.Wrapper.DBI
{
	public struct GngDbeRingBufferStatistics
	{
		public int RingNo;

		public int ArchiveLevel;

		public long AllocatedPages;

		public DateTimeOffset OldestTime;

		public DateTimeOffset NewestTime;
		public GngDbeRingBufferStatistics(int RingNo, int ArchiveLevel, long AllocatedPages, DateTimeOffset OldestTime, DateTimeOffset NewestTime)
		{
			this.RingNo = RingNo;
			this.ArchiveLevel = ArchiveLevel;
			this.AllocatedPages = AllocatedPages;
			this.OldestTime = OldestTime;
			this.NewestTime = NewestTime;
		}
	}
}
