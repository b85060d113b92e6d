/*
 * Lists the animated properties; Rotation is zero, so it is the default.
 */
namespace Alrenix.Framework
{
	public enum AnimationType
	{
		Rotation,
		Position,
		Color,
		Scale
	}
}
