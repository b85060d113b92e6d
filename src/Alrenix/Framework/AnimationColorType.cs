/*
 * Lists color animation modes; an unset value equals None, which is zero.
 */
namespace Alrenix.Framework
{
	public enum AnimationColorType
	{
		None,
		Fade,
		HueShift,
		ColorShift
	}
}
