/*
 * Lists position animation modes, with separate UI forms of the point modes.
 */
namespace Alrenix.Framework
{
	public enum AnimationPositionType
	{
		None,
		ObjectWithOffset,
		Point,
		PointToPoint,
		Force,
		ForceWithCurve,
		UI_PointToPoint,
		UI_Point,
	}
}
