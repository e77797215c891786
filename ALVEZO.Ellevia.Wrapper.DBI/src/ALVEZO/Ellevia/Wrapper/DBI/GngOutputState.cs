/*
 * Copies the first byte of a native OutputState into a GngAlarmOutputState; the pointer is read
 * with no null check.
 */
using Gng;
namespace ALVEZO.Ellevia.Wrapper.DBI
{
	public struct GngOutputState
	{
		public GngAlarmOutputState state;
		internal unsafe GngOutputState(OutputState* nativeOutputState)
		{
			this.state = (GngAlarmOutputState)(*(byte*)nativeOutputState);
		}
	}
}
