/*
 * Counts full-screen and rewarded-video ads shown and sends each one to Mixpanel with its running
 * number, but only for players in a split-test cohort. The totals persist in PlayerPrefs. The
 * first instance to start subscribes to the MoPub shown events and claims the static slot, and
 * later copies remove themselves.
 */
using UnityEngine;

using Alrenix.Framework.Currencies;
using Alrenix.Framework.Platform;
using Alrenix.Framework.Utility;


public class ExtraMixpanelEvents : MonoBehaviour
{
	private static ExtraMixpanelEvents instance;
	
	const string FullScreensShownCount = "ExtraMixpanelEvents_FullScreensShownCount";
	const string RewardsShownCount = "ExtraMixpanelEvents_RewardsShownCount";

	void Start ()
	{
		// Removing later copies stops the handlers from being subscribed twice, which would
		// double-count each ad.
		if (instance != null)
		{
			Destroy (this);
			return;
		}

		MoPubManager.onInterstitialShownEvent += FullScreenShown;
		MoPubManager.onRewardedVideoShownEvent += RewardVideoShown;

		instance = this;
	}

	public void FullScreenShown (string adID)
	{
        if (!SplitTestManager.Instance.PlayerIsInACohort())
            return;

		mixpanel.Value mixpanelData = new mixpanel.Value();

		// A missing key means this is the first ad, so the count starts at 1. Otherwise the stored
		// total is incremented, so a stored 4 gives "FS Number" 5.
		int fullScreensShownCount = 1;
		if (PlayerPrefs.HasKey (FullScreensShownCount))
		{
			fullScreensShownCount = PlayerPrefs.GetInt (FullScreensShownCount);
			fullScreensShownCount++;
		}

		mixpanelData ["FS Number"] = fullScreensShownCount;
		mixpanel.Mixpanel.Track ("FS Shown", mixpanelData);

		// Saving after tracking lets the next call continue from this number.
		PlayerPrefs.SetInt (FullScreensShownCount, fullScreensShownCount);
		PlayerPrefs.Save ();
	}

	public void RewardVideoShown (string adID)
	{
        if (!SplitTestManager.Instance.PlayerIsInACohort())
            return;

		mixpanel.Value mixpanelData = new mixpanel.Value();

		int rewardsShownCount = 1;
		if (PlayerPrefs.HasKey (RewardsShownCount))
		{
			rewardsShownCount = PlayerPrefs.GetInt (RewardsShownCount);
			rewardsShownCount++;
		}

		mixpanelData ["RV Number"] = rewardsShownCount;
		mixpanel.Mixpanel.Track ("RV Shown", mixpanelData);

		PlayerPrefs.SetInt (RewardsShownCount, rewardsShownCount);
		PlayerPrefs.Save ();
	}	
}
