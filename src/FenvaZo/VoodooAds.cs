/*
 * Keeps one banner, one interstitial and one rewarded video ad object in static fields, and gates
 * interstitial display through one shared InterstitialAdDisplayConditions instance. Init has to
 * run first, because it creates that conditions object, and ResetInterstitialTiming,
 * ShowRewardedVideo and OnGamePlayed use it without a null check. SetAdUnit then creates, replaces
 * or clears each ad object by type. When an ad is missing or not loaded, the show methods invoke
 * the caller's callback at once; otherwise they attach it to the ad's completion event.
 */
using System;
using UnityEngine;

namespace FenvaZo
{
    internal static class VoodooAds
    {
        public static bool AutoFetch = true;

        /// <summary>
        /// Each ad field stays null until SetAdUnit gives its type a non-empty unit, and an empty
        /// unit sets it back to null. Every method that touches an ad field checks it for null
        /// first.
        /// </summary>
        private static BannerAd _bannerAd;
        private static InterstitialAd _interstitialAd;
        private static RewardedVideoAd _rewardedVideoAd;

        /// <summary>
        /// Interstitials consult this object before showing, and both ad kinds subscribe handlers
        /// on it to their completion events.
        /// </summary>
        private static InterstitialAdDisplayConditions _interstitialAdDisplayConditions;

        public static void Init()
        {
            Debug.Log("Initializing Ads ...");
            // Default conditions apply until SetInterstitialAdsDisplayConditions replaces them.
            // Calling Init again afterwards puts the defaults back.
            _interstitialAdDisplayConditions = new InterstitialAdDisplayConditions();
            Debug.Log("Interstitial ads display conditions set to : " + _interstitialAdDisplayConditions);

            Debug.Log("Initializing Mopub and ad networks ...");
            MoPubWrapper.InitializeMoPubManager();
            AdZoneInit.Initialize();
        }

        /// <summary>
        /// Any type other than Banner or Interstitial goes to the rewarded video slot. A null or
        /// empty unit destroys the current ad of that type and leaves the slot empty.
        /// </summary>
        public static void SetAdUnit(AdUnitType adUnitType, string adUnit)
        {
            if (adUnitType == AdUnitType.Banner)
            {
                UpdateBannerAdUnit(adUnit);
            }
            else if (adUnitType == AdUnitType.Interstitial)
            {
                UpdateInterstitialAdUnit(adUnit);
            }
            else
            {
                UpdateRewardedVideoAdUnit(adUnit);
            }
        }

        public static void SetInterstitialAdsDisplayConditions(int delayInSecondsBeforeFirstInterstitialAd, int delayInSecondsBetweenInterstitialAds, int maxGamesBetweenInterstitialAds)
        {
            Debug.Log("Setting interstitial ad display conditions to : " + delayInSecondsBeforeFirstInterstitialAd + "s before the first interstitial, " + delayInSecondsBetweenInterstitialAds + "s OR " + maxGamesBetweenInterstitialAds + " max games between two interstitial ads.");
            // A new instance replaces the old one, so no state held by the previous conditions
            // object carries over.
            _interstitialAdDisplayConditions = new InterstitialAdDisplayConditions(delayInSecondsBeforeFirstInterstitialAd, delayInSecondsBetweenInterstitialAds, maxGamesBetweenInterstitialAds);
        }
        
        public static void ResetInterstitialTiming(bool rewardWatched)
        {
            _interstitialAdDisplayConditions.ResetInterstitialTiming();
        }

        #region AD RELATED REMOTE METHODS

        public static void ShowBanner(Action onBannerDisplayed)
        {
            if (_bannerAd == null)
            {
                return;
            }

            Debug.Log("Showing banner ...");
            // The callback is subscribed before Show is called, so it is in place by the time the
            // shown event can fire.
            _bannerAd.OnAdShown += onBannerDisplayed;
            _bannerAd.Show();
        }

        public static void HideBanner()
        {
            if (_bannerAd == null)
            {
                return;
            }

            Debug.Log("Hiding banner ...");
            _bannerAd.Hide();
        }

        internal static bool IsInterstitialAvailable()
        {
            return _interstitialAd != null && _interstitialAd.IsLoaded;
        }

        public static void ShowInterstitial(Action onComplete)
        {
            if (_interstitialAd == null)
            {
                Debug.Log("No registered interstitial ad unit.");
                // Each early exit still invokes onComplete, so the caller's flow carries on as if
                // an ad had finished.
                onComplete?.Invoke();
                return;
            }
            if (!_interstitialAd.IsLoaded)
            {
                Debug.Log("Interstitial ad is not loaded yet.");
                onComplete?.Invoke();
                return;
            }

            // The conditions are checked only after the ad is known to exist and be loaded.
            if (!_interstitialAdDisplayConditions.AreConditionsMet())
            {
                Debug.Log("Interstitial ad display conditions not met.");
                onComplete?.Invoke();
                return;
            }

            // Timing is reset before the ad shows, so the next interstitial's timing is measured
            // from this display.
            ResetInterstitialTiming(false);

            Debug.Log("Displaying an interstitial ad ...");
            _interstitialAd.OnComplete += _interstitialAdDisplayConditions.InterstitialDisplayed;

            if (onComplete != null)
            {
                _interstitialAd.OnComplete += onComplete;
            }
            if (_rewardedVideoAd != null)
            {
                // A finished rewarded video also resets interstitial timing, through the bool
                // overload that fits the Action<bool> signature used on the rewarded OnComplete
                // event.
                _rewardedVideoAd.OnComplete += ResetInterstitialTiming;
            }

            VoodooAnalytics.OnFsShown(); //Tracking
            _interstitialAd.Show();
        }

        public static bool IsRewardedVideoAvailable()
        {
            return _rewardedVideoAd != null && _rewardedVideoAd.IsLoaded();
        }

        public static void ShowRewardedVideo(Action<bool> onComplete)
        {
            if (_rewardedVideoAd == null)
            {
                Debug.Log("No registered rewarded video ad unit.");
                // Reports false when no video could be shown.
                onComplete?.Invoke(false);
                return;
            }
            if (!_rewardedVideoAd.IsLoaded())
            {
                Debug.Log("Rewarded video ad is not loaded yet.");
                onComplete?.Invoke(false);
                return;
            }

            Debug.Log("Displaying a rewarded video ad ...");
            // Lets the conditions object react when the rewarded video completes, next to the
            // caller's own handler.
            _rewardedVideoAd.OnComplete += _interstitialAdDisplayConditions.RewardedVideoDisplayed;

            if (onComplete != null)
            {
                _rewardedVideoAd.OnComplete += onComplete;
            }

            VoodooAnalytics.OnRvShown(); //Tracking
            _rewardedVideoAd.Show();
        }

        public static void OnGamePlayed()
        {
            // Passes the game-played signal to the shared conditions object, so Init must have run
            // before this is called.
            _interstitialAdDisplayConditions.GamePlayed();
        }

        #endregion
        #region AD REGISTRATION
        
        private static void UpdateBannerAdUnit(string adUnit)
        {
            // The old banner is destroyed first, so an empty unit still clears a banner registered
            // earlier.
            if (_bannerAd != null)
            {
                _bannerAd.Destroy();
                _bannerAd = null;
            }

            if (string.IsNullOrEmpty(adUnit))
            {
                Debug.Log("Banner ad unit is empty, no banners will be fetched or displayed.");
                return;
            }

            _bannerAd = new BannerAd(adUnit);
        }

        private static void UpdateInterstitialAdUnit(string adUnit)
        {
            if (_interstitialAd != null)
            {
                _interstitialAd.Destroy();
                _interstitialAd = null;
            }

            // As with banners, an empty unit leaves the interstitial slot null, and
            // ShowInterstitial then completes immediately.
            if (string.IsNullOrEmpty(adUnit))
            {
                Debug.Log("Interstitial ad unit is empty, no interstitial ad will be fetched or displayed.");
                return;
            }

            _interstitialAd = new InterstitialAd(adUnit);
        }

        private static void UpdateRewardedVideoAdUnit(string adUnit)
        {
            if (_rewardedVideoAd != null)
            {
                _rewardedVideoAd.Destroy();
                _rewardedVideoAd = null;
            }

            if (string.IsNullOrEmpty(adUnit))
            {
                Debug.Log("Rewarded video ad unit is empty, no rewarded video ad will be fetched or displayed.");
                return;
            }

            // A new object is created even when the unit matches the old one, because the old ad
            // was already destroyed above.
            _rewardedVideoAd = new RewardedVideoAd(adUnit);
        }

        #endregion
    }
}
