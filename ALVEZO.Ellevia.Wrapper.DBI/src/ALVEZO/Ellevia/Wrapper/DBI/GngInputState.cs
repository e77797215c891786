/*
 * Copies the first byte of a native InputState into a GngAlarmInputState; the pointer is read with
 * no null check.
 */
using Gng;
namespace ALVEZO.Ellevia.Wrapper.DBI
{
	public struct GngInputState
	{
		public GngAlarmInputState state;
		internal unsafe GngInputState(InputState* nativeInputState)
		{
			this.state = (GngAlarmInputState)(*(byte*)nativeInputState);
		}
	}
}
