/*
 * Sends a run's coin count to GameAnalytics as a "RunCoins" design event.
 */
namespace Alrenix.Framework.Analytics
{
	public static class AnalyticsManager
	{
		public static void RunFinished(int coins)
		{
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("RunCoins", coins);
		}
	}
}
