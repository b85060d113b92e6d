/*
 * Connects the MoPub plugin's static events to the Ad singleton, turning load, show, expiry and
 * reward callbacks into the flags in Ad.AdStatus and into Ad's reward success and failure calls.
 * Ad's fetch coroutines read InterstitialLoaded and RewardVideoLoaded every 5 seconds and request
 * a new ad only while the flag is false. These handlers set each flag true when an ad loads and
 * false when it fails, is shown, clicked, dismissed, closed or expires. Every handler reaches Ad
 * through Ad.Instance, so the Ad singleton must exist before any event fires.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

namespace Alrenix.StackJump.Ads
{
    public class AdEvent : MonoBehaviour
    {
        /*
         * Setting up MoPub events
         */
        public void Init()
        {
            AdEventLog("Init start");
            MoPubManager.onAdLoadedEvent += onAdLoadedEvent;
            MoPubManager.onAdFailedEvent += onAdFailedEvent;
            MoPubManager.onAdClickedEvent += onAdClickedEvent;
            MoPubManager.onAdExpandedEvent += onAdExpandedEvent;
            MoPubManager.onAdCollapsedEvent += onAdCollapsedEvent;
            MoPubManager.onInterstitialLoadedEvent += onInterstitialLoadedEvent;
            MoPubManager.onInterstitialFailedEvent += onInterstitialFailedEvent;
            MoPubManager.onInterstitialShownEvent += onInterstitialShownEvent;
            MoPubManager.onInterstitialClickedEvent += onInterstitialClickedEvent;
            MoPubManager.onInterstitialDismissedEvent += onInterstitialDismissedEvent;
            MoPubManager.onInterstitialExpiredEvent += onInterstitialExpiredEvent;
            MoPubManager.onRewardedVideoLoadedEvent += onRewardedVideoLoadedEvent;
            MoPubManager.onRewardedVideoFailedEvent += onRewardedVideoFailedEvent;
            MoPubManager.onRewardedVideoExpiredEvent += onRewardedVideoExpiredEvent;
            MoPubManager.onRewardedVideoShownEvent += onRewardedVideoShownEvent;
            MoPubManager.onRewardedVideoClickedEvent += onRewardedVideoClickedEvent;
            MoPubManager.onRewardedVideoFailedToPlayEvent += onRewardedVideoFailedToPlayEvent;
            MoPubManager.onRewardedVideoReceivedRewardEvent += onRewardedVideoReceivedRewardEvent;
            MoPubManager.onRewardedVideoClosedEvent += onRewardedVideoClosedEvent;
            MoPubManager.onRewardedVideoLeavingApplicationEvent += onRewardedVideoLeavingApplicationEvent;

            AdEventLog("Init end");
        }

        public void AdEventLog(string s)
        {
            Debug.Log("AdEventLog: " + s);
        }

        private void onAdLoadedEvent(float height)
        {
            AdEventLog("MOPUBEVENT -- onAdLoadedEvent. height: " + height);
            // Setting BannerSuccess ends the loop in Ad.TryCreateBanner, which otherwise creates a
            // banner again every 30 seconds; OnBannerSuccess then shows adBar, or searches for it
            // until it exists.
            Ad.Instance.AdStatus.BannerSuccess = true;
            Ad.Instance.OnBannerSuccess();
        }

        private void onAdFailedEvent(string errorMsg)
        {
            AdEventLog("MOPUBEVENT -- onAdFailedEvent: " + errorMsg);
        }

        private void onAdClickedEvent(string adUnitId)
        {
            AdEventLog("MOPUBEVENT -- onAdClickedEvent: " + adUnitId);
        }

        private void onAdExpandedEvent(string adUnitId)
        {
            AdEventLog("MOPUBEVENT -- onAdExpandedEvent: " + adUnitId);
        }

        private void onAdCollapsedEvent(string adUnitId)
        {
            AdEventLog("MOPUBEVENT -- onAdCollapsedEvent: " + adUnitId);
        }

        private void onInterstitialLoadedEvent(string adUnitId)
        {
            // PlayInterstitialAd shows whatever ID is stored here, and the true flag stops
            // PeriodicFetchInterstitial from requesting more interstitials until one of the
            // handlers below clears it.
            Ad.Instance.AdStatus.InterstitialLoaded = true;
            Ad.Instance.AdStatus.InterstitialLoadedID = adUnitId;

            AdEventLog("MOPUBEVENT -- onInterstitialLoadedEvent: " + adUnitId);
        }

        private void onInterstitialFailedEvent(string errorMsg)
        {
            // Clearing the flag makes PeriodicFetchInterstitial request again on its next 5 second
            // tick; InterstitialLoadedID keeps its old value.
            Ad.Instance.AdStatus.InterstitialLoaded = false;
            AdEventLog("MOPUBEVENT -- onInterstitialFailedEvent: " + errorMsg);
        }

        private void onInterstitialShownEvent(string adUnitId)
        {
            // A shown interstitial is used up, so the flag is cleared here, as it is on click,
            // dismiss and expiry, and a replacement is fetched.
            Ad.Instance.AdStatus.InterstitialLoaded = false;
            AdEventLog("MOPUBEVENT -- onInterstitialShownEvent: " + adUnitId);
        }

        private void onInterstitialClickedEvent(string adUnitId)
        {
            Ad.Instance.AdStatus.InterstitialLoaded = false;
            AdEventLog("MOPUBEVENT -- onInterstitialClickedEvent: " + adUnitId);
        }

        private void onInterstitialDismissedEvent(string adUnitId)
        {
            Ad.Instance.AdStatus.InterstitialLoaded = false;
            AdEventLog("MOPUBEVENT -- onInterstitialDismissedEvent: " + adUnitId);
        }

        private void onInterstitialExpiredEvent(string adUnitId)
        {
            Ad.Instance.AdStatus.InterstitialLoaded = false;
            AdEventLog("MOPUBEVENT -- onInterstitialExpiredEvent: " + adUnitId);
        }

        private void onRewardedVideoLoadedEvent(string adUnitId)
        {
            // PlayRewardAd shows the video under this stored ID; while the flag is true,
            // PeriodicFetchReward makes no new request.
            Ad.Instance.AdStatus.RewardVideoLoaded = true;
            Ad.Instance.AdStatus.RewardVideoLoadedID = adUnitId;

            AdEventLog("MOPUBEVENT -- onRewardedVideoLoadedEvent: " + adUnitId);
        }

        private void onRewardedVideoFailedEvent(string errorMsg)
        {
            // Failure, expiry, showing, clicking, failing to play, closing and leaving the app all
            // clear the flag so that PeriodicFetchReward loads a new video.
            Ad.Instance.AdStatus.RewardVideoLoaded = false;
            AdEventLog("MOPUBEVENT -- onRewardedVideoFailedEvent: " + errorMsg);
        }

        private void onRewardedVideoExpiredEvent(string adUnitId)
        {
            Ad.Instance.AdStatus.RewardVideoLoaded = false;
            AdEventLog("MOPUBEVENT -- onRewardedVideoExpiredEvent: " + adUnitId);
        }

        private void onRewardedVideoShownEvent(string adUnitId)
        {
            Ad.Instance.AdStatus.RewardVideoLoaded = false;
            AdEventLog("MOPUBEVENT -- onRewardedVideoShownEvent: " + adUnitId);
        }

        private void onRewardedVideoClickedEvent(string adUnitId)
        {
            Ad.Instance.AdStatus.RewardVideoLoaded = false;
            AdEventLog("MOPUBEVENT -- onRewardedVideoClickedEvent: " + adUnitId);
        }

        private void onRewardedVideoFailedToPlayEvent(string errorMsg)
        {
            Ad.Instance.AdStatus.RewardVideoLoaded = false;
            AdEventLog("MOPUBEVENT -- onRewardedVideoFailedToPlayEvent: " + errorMsg);
        }

        private void onRewardedVideoReceivedRewardEvent(MoPubManager.RewardedVideoData rewardedVideoData)
        {
            // OnRewardSuccess runs the stored success callback and clears both callbacks, so when
            // the closed event arrives after a reward, OnRewardFailure finds nothing to call. If
            // the video closes without a reward, the failure callback runs instead.
            Ad.Instance.OnRewardSuccess();
            AdEventLog("MOPUBEVENT -- onRewardedVideoReceivedRewardEvent: " + rewardedVideoData);
        }

        private void onRewardedVideoClosedEvent(string adUnitId)
        {
            // Closing counts as a failure only when no reward has already used up the callbacks.
            Ad.Instance.OnRewardFailure();
            Ad.Instance.AdStatus.RewardVideoLoaded = false;
            AdEventLog("MOPUBEVENT -- onRewardedVideoClosedEvent: " + adUnitId);
        }

        private void onRewardedVideoLeavingApplicationEvent(string adUnitId)
        {
            // Leaving the application is handled like closing the video.
            Ad.Instance.OnRewardFailure();
            Ad.Instance.AdStatus.RewardVideoLoaded = false;
            AdEventLog("MOPUBEVENT -- onRewardedVideoLeavingApplicationEvent: " + adUnitId);
        }
    }
}
