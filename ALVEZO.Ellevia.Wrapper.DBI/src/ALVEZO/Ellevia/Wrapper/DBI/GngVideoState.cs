/*
 * Copies three native video state bytes into the sync, contrast and norm enums.
 */
using Gng;
namespace ALVEZO.Ellevia.Wrapper.DBI
{
	public struct GngVideoState
	{
		public GngVideoSyncState sync;
		public GngContrastState contrast;
		public GngVideoSignalNorm norm;
		/// <summary>
		/// Reads the bytes at offsets 0, 1 and 2, so the native layout must keep them in that
		/// order.
		/// </summary>
		internal unsafe GngVideoState(VideoState* nativeVideoState)
		{
			this.sync = (GngVideoSyncState)(*(byte*)nativeVideoState);
			this.contrast = (GngContrastState)(*((byte*)nativeVideoState + 1));
			this.norm = (GngVideoSignalNorm)(*((byte*)nativeVideoState + 2));
		}
	}
}
