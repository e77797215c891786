/*
 * Rectangle of four double edges that ToNative copies into a native TVCARectFloat. As a struct, it
 * is copied by value on every assignment.
 */
using Gng;
namespace ALVEZO.Ellevia.Wrapper.DBI
{
	public struct VCARectFloat
	{
		public double Left;
		public double Top;
		public double Right;
		public double Bottom;
		public VCARectFloat(double ALeft, double ATop, double ARight, double ABottom)
		{
			this.Left = ALeft;
			this.Top = ATop;
			this.Right = ARight;
			this.Bottom = ABottom;
		}
		/// <summary>
		/// Sets all four edges to one value; for example, 0 gives Left, Top, Right and Bottom all
		/// 0.
		/// </summary>
		public VCARectFloat(double InitValueForAll)
		{
			this.Left = InitValueForAll;
			this.Top = InitValueForAll;
			this.Right = InitValueForAll;
			this.Bottom = InitValueForAll;
		}
		internal unsafe TVCARectFloat* ToNative(TVCARectFloat* nativeRect)
		{
			nativeRect->Left = this.Left;
			nativeRect->Top = this.Top;
			nativeRect->Right = this.Right;
			nativeRect->Bottom = this.Bottom;
			return nativeRect;
		}
	}
}
