namespace Alrenix.StackJump.Gameplay
{
	// One platform on its way to the player.
	public class PlatformValues
	{
		public float arrivalTime;
		public bool hasCurrency;
	}
}
