// Stand-in for the MoPub ad SDK: units load on request, ads play out on later frames.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public enum MoPubAdPosition { BottomCenter }

public static class MoPub
{
    public static List<string> requests = new();
    public static HashSet<string> banners = new(), loaded = new();
    public static bool closeNextRewardedVideoEarly;

    static MoPub()
    {
        Host.Resetting += () => { requests.Clear(); banners.Clear(); loaded.Clear(); closeNextRewardedVideoEarly = false; };
    }

    /// <summary>
    /// These plugin-loading calls have empty bodies here, while the MoPub SDK loads the native
    /// plugins for the listed ad units.
    /// </summary>
    public static void loadBannerPluginsForAdUnits(string[] ids) { }
    public static void loadInterstitialPluginsForAdUnits(string[] ids) { }
    public static void loadRewardedVideoPluginsForAdUnits(string[] ids) { }
    public static void initializeRewardedVideo() { }

    public static void createBanner(string id, MoPubAdPosition position)
    {
        requests.Add("banner:" + id);
        if (id != "")
            banners.Add(id);
        MoPubManager.Banner(id);
    }

    public static void destroyBanner(string id) => banners.Remove(id);
    public static void requestInterstitialAd(string id, string keywords) => MoPubManager.Request("interstitial:", id);
    public static void requestRewardedVideo(string id, List<object> mediationSettings, string keywords, double lat, double lon,
        string customerId) => MoPubManager.Request("rewarded:", id);
    public static void showInterstitialAd(string id) => MoPubManager.ShowInterstitial(id);
    public static void showRewardedVideo(string id) => MoPubManager.ShowRewardedVideo(id);
}

public class MoPubManager
{
    public class RewardedVideoData
    {
        public string adUnitId;
    }

    public static event Action<float> onAdLoadedEvent;
    public static event Action<string> onAdFailedEvent, onInterstitialLoadedEvent, onInterstitialFailedEvent,
        onInterstitialShownEvent, onInterstitialDismissedEvent, onRewardedVideoLoadedEvent, onRewardedVideoFailedEvent,
        onRewardedVideoShownEvent, onRewardedVideoFailedToPlayEvent, onRewardedVideoClosedEvent;
#pragma warning disable CS0067 // never raised here
    public static event Action<string> onAdClickedEvent, onAdExpandedEvent, onAdCollapsedEvent, onInterstitialClickedEvent,
        onInterstitialExpiredEvent, onRewardedVideoExpiredEvent, onRewardedVideoClickedEvent, onRewardedVideoLeavingApplicationEvent;
#pragma warning restore CS0067
    public static event Action<RewardedVideoData> onRewardedVideoReceivedRewardEvent;

    static MoPubManager()
    {
        Host.Resetting += () =>
        {
            foreach (FieldInfo f in typeof(MoPubManager).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
                f.SetValue(null, null);
        };
    }

    /// <summary>
    /// The stub reports a fixed banner height of 50 and fails only for an empty unit id, where the
    /// MoPub SDK reports the loaded banner's real height.
    /// </summary>
    internal static void Banner(string id) => Host.Later(() => { if (id == "") onAdFailedEvent?.Invoke("No unit"); else onAdLoadedEvent?.Invoke(50f); });

    internal static void Request(string kind, string id)
    {
        MoPub.requests.Add(kind + id);
        bool rewarded = kind == "rewarded:";
        Host.Later(() =>
        {
            if (id == "")
            {
                (rewarded ? onRewardedVideoFailedEvent : onInterstitialFailedEvent)?.Invoke("No unit");
                return;
            }
            MoPub.loaded.Add(kind + id);
            (rewarded ? onRewardedVideoLoadedEvent : onInterstitialLoadedEvent)?.Invoke(id);
        });
    }

    internal static void ShowInterstitial(string id)
    {
        if (!MoPub.loaded.Remove("interstitial:" + id))
            Host.Later(() => onInterstitialFailedEvent?.Invoke("Not loaded: " + id));
        else
            Host.Later(() => { onInterstitialShownEvent?.Invoke(id); onInterstitialDismissedEvent?.Invoke(id); });
    }

    internal static void ShowRewardedVideo(string id)
    {
        if (!MoPub.loaded.Remove("rewarded:" + id))
        {
            Host.Later(() => onRewardedVideoFailedToPlayEvent?.Invoke("Not loaded: " + id));
            return;
        }
        bool early = MoPub.closeNextRewardedVideoEarly;
        MoPub.closeNextRewardedVideoEarly = false;
        // Shown, reward and closed events fire together in one deferred call, where the MoPub SDK
        // spreads them over playback and the user closing the ad.
        Host.Later(() =>
        {
            onRewardedVideoShownEvent?.Invoke(id);
            if (!early)
                onRewardedVideoReceivedRewardEvent?.Invoke(new RewardedVideoData { adUnitId = id });
            onRewardedVideoClosedEvent?.Invoke(id);
        });
    }
}
