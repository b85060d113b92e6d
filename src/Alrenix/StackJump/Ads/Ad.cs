using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.Events;
using Alrenix.Framework.Events;
using Alrenix.Framework.Saving;
using Alrenix.Framework.Utility;
using Alrenix.StackJump.Gameplay;

using VoxelBusters.NativePlugins;
using UnityEngine.SceneManagement;

#pragma warning disable CS0108, CS0114

namespace Alrenix.StackJump.Ads
{
    /// <summary>
    /// Handles functions for ads
    /// </summary>
    public class Ad : Singleton<Ad>
    {

        #region public struct

        [System.Serializable]
        public struct BannerAd
        {
            public _AdSystem System;
            public string Handle;
            public string[] ID;
        }

        [System.Serializable]
        public struct InterstitialAd
        {
            public _AdSystem System;
            public string Handle;
            public string[] ID;
        }

        [System.Serializable]
        public struct RewardAd
        {
            public _AdSystem System;
            public string Handle;
            public string[] ID;
        }
        
        /// <summary>
        /// Ad network status
        /// </summary>
        [System.Serializable]
        public struct _AdStatus
        {
            [Header("Do not edit!")]
            public bool BannerSuccess;
            public bool InterstitialLoaded;
            public bool RewardVideoLoaded;

            public string InterstitialLoadedID;
            public string RewardVideoLoadedID;
        }

        /// <summary>
        /// Target OS
        /// </summary>
        public enum _AdSystem
        {
            Disabled,
            iOS,
            Android,
            All,
            DebugIOS,
            DebugAndroid
        }
        #endregion

        #region public variables

        public BannerAd[] bannerAdData;
        public InterstitialAd[] interstitialAdData;
        public RewardAd[] rewardAdData;

        public _AdStatus AdStatus;

        private List<string> bannerIDs;
        private List<string> rewardIDs;
        private List<string> interstitialIDs;

        public UnityAction rewardAction;
        public UnityAction rewardFailure;

        public AdEvent eventManager;

        public Transform adBar;

        public Transform adButton;

        public bool debugAds;

        public int debugTap;

        static VoxelBusters.NativePlugins.UI.AlertDialogCompletion buttonPressCompletion;

        static VoxelBusters.NativePlugins.UI.AlertDialogCompletion buttonRemoveCompletion;

        #endregion

        #region properties

        public bool AdsEnabled
        {
            get { return adsEnabled; }
        }

        #endregion

        bool adsEnabled = true;

        private void Start()
        {
            if (SaveManager.Exists("adsEnabled"))
            {
                adsEnabled = SaveManager.Load<bool>("adsEnabled");
            }
            else
            {
                adsEnabled = true;
            }

            eventManager.Init();
            Init();
        }

        /// <summary>
        /// Initialises the ad manager and loads the ad network
        /// </summary>
        void Init(bool debug = false)
        {
            StopAllCoroutines();

            if (bannerIDs != null && bannerIDs.Count > 0)
            {
                for (int i = 0; i < bannerIDs.Count; i++)
                {
                    MoPub.destroyBanner(bannerIDs[i]);
                }
            }

            debugAds = debug;

            bannerIDs = new List<string>();
            rewardIDs = new List<string>();
            interstitialIDs = new List<string>();

            if (adsEnabled)
            {
                for (int i = 0; i < bannerAdData.Length; i++)
                {
                    if (EnabledOnCurrentPlatform(bannerAdData[i].System))
                    {
                        for (int j = 0; j < bannerAdData[i].ID.Length; j++)
                        {
                            bannerIDs.Add(bannerAdData[i].ID[j]);
                        }
                    }
                }
            }

            for (int i = 0; i < rewardAdData.Length; i++)
            {
                if (EnabledOnCurrentPlatform(rewardAdData[i].System))
                {
                    for (int j = 0; j < rewardAdData[i].ID.Length; j++)
                    {
                        rewardIDs.Add(rewardAdData[i].ID[j]);
                    }
                }
            }

            if (adsEnabled)
            {
                for (int i = 0; i < interstitialAdData.Length; i++)
                {
                    if (EnabledOnCurrentPlatform(interstitialAdData[i].System))
                    {
                        for (int j = 0; j < interstitialAdData[i].ID.Length; j++)
                        {
                            interstitialIDs.Add(interstitialAdData[i].ID[j]);
                        }
                    }
                }
            }

            if (!adsEnabled)
            {
                if (adButton != null)
                {
                    adButton.gameObject.SetActive(false);
                }
                else
                {
                    StartCoroutine(hideWhenAvailable());
                }
            }

            AdStatus.BannerSuccess = false;
            AdStatus.InterstitialLoaded = false;
            AdStatus.InterstitialLoadedID = string.Empty;
            AdStatus.RewardVideoLoaded = false;
            AdStatus.RewardVideoLoadedID = string.Empty;

            StartCoroutine(LoadCoroutine());
        }

        public IEnumerator LoadCoroutine()
        {
            try {
                if (adsEnabled)
                {
                    MoPub.loadBannerPluginsForAdUnits(bannerIDs.ToArray());
                }
            }
            catch (ArgumentException)
            {
            }

            try
            {
                if (adsEnabled)
                {
                    MoPub.loadInterstitialPluginsForAdUnits(interstitialIDs.ToArray());
                }
            }
            catch (ArgumentException)
            {
            }

            try
            {
                MoPub.loadRewardedVideoPluginsForAdUnits(rewardIDs.ToArray());
            }
            catch (ArgumentException)
            {
            }

            MoPub.initializeRewardedVideo();

            if (adsEnabled)
            {
                StartCoroutine(TryCreateBanner());
                StartCoroutine(PeriodicFetchInterstitial());
            }
            StartCoroutine(PeriodicFetchReward());

            yield return null;
        }

        public void DebugTap()
        {
            if (debugAds)
            {
                return;
            }

            CancelInvoke("ResetTaps");
            Invoke("ResetTaps", 15f);

            debugTap += 1;

            if (debugTap == 10)
            {
                NPBinding.UI.ShowAlertDialogWithSingleButton(string.Empty, "MoPub TEST enabled", "OK", (string buttonPressed) => {});
                Invoke("ResetDebug", 300f);
                Init(true);
            }
        }

        public void ResetDebug()
        {
            NPBinding.UI.ShowAlertDialogWithSingleButton(string.Empty, "MoPub TEST completed", "OK", (string buttonPressed) => {});
            debugTap = 0;
            Init(false);
        }

        void ResetTaps()
        {
            debugTap = 0;
        }

        IEnumerator TryCreateBanner()
        {
            yield return new WaitForSeconds(0.5f);

            while (!AdStatus.BannerSuccess)
            {
#pragma warning disable CS0618 // Type or member is obsolete
                yield return new WaitWhile(() =>
                {
                    return GameManager.instance != null && GameManager.instance.gameStarted;
                });
#pragma warning restore CS0618 // Type or member is obsolete

                string handle = GetBannerID();
                CreateBanner(handle);

                yield return new WaitForSeconds(30f);
            }
        }

        IEnumerator PeriodicFetchInterstitial()
        {
            while (true)
            {

                if (!AdStatus.InterstitialLoaded)
                {
#pragma warning disable CS0618 // Type or member is obsolete
                    yield return new WaitWhile(() =>
                    {
                        return GameManager.instance != null && GameManager.instance.gameStarted;
                    });
#pragma warning restore CS0618 // Type or member is obsolete

                    MoPub.requestInterstitialAd(GetInterstitialID(), string.Empty);
                }

                yield return new WaitForSeconds(5f);
            }

        }

        IEnumerator PeriodicFetchReward()
        {
            yield return new WaitForSeconds(2.5f);

            while (true)
            {
                if (!AdStatus.RewardVideoLoaded)
                {
#pragma warning disable CS0618 // Type or member is obsolete
                    yield return new WaitWhile(() =>
                    {
                        return GameManager.instance != null && GameManager.instance.gameStarted;
                    });
#pragma warning restore CS0618 // Type or member is obsolete

                    MoPub.requestRewardedVideo(GetRewardID(), null, null, 99999d, 99999d, null);
                }

                yield return new WaitForSeconds(5f);
            }

        }
           

        public void CreateBanner(string id)
        {
            MoPub.createBanner(id, MoPubAdPosition.BottomCenter);
        }

        public string GetBannerID()
        {
            string handle = string.Empty;
            if (bannerIDs.Count > 0)
            {
                handle = bannerIDs[UnityEngine.Random.Range(0, bannerIDs.Count)];
            }

            return handle;
        }

        public string GetInterstitialID()
        {
            string handle = string.Empty;
            if (interstitialIDs.Count > 0)
            {
                handle = interstitialIDs[UnityEngine.Random.Range(0, interstitialIDs.Count)];
            }
            return handle;
        }

        public string GetRewardID()
        {
            string handle = string.Empty;
            if (rewardIDs.Count > 0)
            {
                handle = rewardIDs[UnityEngine.Random.Range(0, rewardIDs.Count)];
            }
            return handle;
        }

        public void OnBannerSuccess()
        {
            if (adBar == null)
            {
                StartCoroutine(ActivateBannerWhenAvailable());
            }
            else
            {
                adBar.gameObject.SetActive(true);
            }
        }

        IEnumerator ActivateBannerWhenAvailable()
        {
            while (adBar == null)
            {
                GameObject bar = GameObject.Find("adBar");
                if (bar != null)
                {
                    adBar = bar.GetComponent<RectTransform>();
                }
                yield return new WaitForSeconds(.3f);
            }
        }

        public void PlayInterstitialAd()
        {
            if (Instance.AdsEnabled)
            {
                MoPub.showInterstitialAd(AdStatus.InterstitialLoadedID);
            }
        }

        public void PlayRewardAd(UnityAction onSuccess = null, UnityAction onFailure = null)
        {
            if (onSuccess != null)
            {
                rewardAction = onSuccess;
            }

            if (onFailure != null)
            {
                rewardFailure = onFailure;
            }

            MoPub.showRewardedVideo(AdStatus.RewardVideoLoadedID);
        }

        public void OnRewardSuccess()
        {
            if (rewardAction != null)
            {
                rewardAction();
                rewardAction = null;
                rewardFailure = null;
            }

            SingletonClass<GameEventManager>.Instance.Notify("OnRewardedVideoEnd", new GameEventArgs(1));
        }

        public void OnRewardFailure()
        {
            if (Instance.rewardFailure != null)
            {
                Instance.rewardFailure();
                Instance.rewardAction = null;
                Instance.rewardFailure = null;
            }
        }

        public bool EnabledOnCurrentPlatform(_AdSystem system)
        {
            if (debugAds)
            {
                return system == _AdSystem.DebugAndroid;
            }

            return system == _AdSystem.Android || system == _AdSystem.All;
        }

        public void PermanentDisableAds()
        {
            StopAllCoroutines();

            adsEnabled = false;
            SaveManager.Save(false, "adsEnabled");

            AdStatus.BannerSuccess = false;
            AdStatus.InterstitialLoaded = false;
            AdStatus.InterstitialLoadedID = string.Empty;

            if (bannerIDs != null && bannerIDs.Count > 0)
            {
                for (int i = 0; i < bannerIDs.Count; i++)
                {
                    MoPub.destroyBanner(bannerIDs[i]);
                }
            }

            if (adButton != null)
            {
                adButton.gameObject.SetActive(false);
            }
            else
            {
                StartCoroutine(hideWhenAvailable());
            }
        }

        IEnumerator hideWhenAvailable()
        {
            while (adButton == null)
            {
                yield return new WaitForSeconds(.1f);
                GameObject button = GameObject.Find("buttonNoAds");
                if (button != null)
                {
                    adButton = button.transform;
                }
            }

            adButton.gameObject.SetActive(false);
        }
    }
}
