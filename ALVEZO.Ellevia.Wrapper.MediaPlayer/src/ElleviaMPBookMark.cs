/*
 * Pairs a new database bookmark object with a connection type that starts as ctUnknown. The class
 * exposes neither value.
 */
using ALVEZO.Ellevia.Wrapper.DBI;

namespace ALVEZO.Ellevia.Wrapper.MediaPlayer
{
	public class ElleviaMPBookMark
	{
		ElleviaDBIBookmark _BookMark;
		ElleviaConnectionType _ConnectionType;

		public ElleviaMPBookMark()
		{
			this._BookMark = new ElleviaDBIBookmark();
			this._ConnectionType = ElleviaConnectionType.ctUnknown;
		} // ElleviaMPBookMark
	} // ElleviaMPBookMark
} // namespace ALVEZO.Ellevia.Wrapper.MediaPlayer
