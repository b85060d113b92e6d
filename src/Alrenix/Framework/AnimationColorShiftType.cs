/*
 * Lists the targets a color shift can apply to; None is the default.
 */
namespace Alrenix.Framework
{
	public enum AnimationColorShiftType
	{
		None,
		Text,
		Image,
		Material,
	}
}
