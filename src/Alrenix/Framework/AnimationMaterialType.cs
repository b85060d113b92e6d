/*
 * Lists the kinds of material an animation can act on.
 */
namespace Alrenix.Framework
{
	public enum AnimationMaterialType
	{
		None,
		Image,
		Particle,
		Mesh,
		Other,
        /// <summary>
        /// Declared last, so its underlying value is 5.
        /// </summary>
        Text,
	}
}
