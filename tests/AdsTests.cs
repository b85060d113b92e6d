/*
 * Checks ad and purchase behaviour against the stubbed player loop, store and dialogs. Each test
 * starts from Game.Launch, moves time with Host.Frame and Host.Run, and then reads what the ad
 * network stub recorded and what the ad component reports. Store answers and dialog callbacks go
 * through Host.Later, so each purchase, restore or button press needs at least one more frame
 * before its effect can be asserted.
 */
using System.Linq;
using Alrenix.Framework.Events;
using Alrenix.StackJump.Ads;
using Alrenix.StackJump.Gameplay;
using Alrenix.StackJump.UI;
using UnityEngine;
using VoxelBusters.NativePlugins;
using Xunit;

public class AdsTests
{
    /// <summary>
    /// Marking this id paid makes the stub store answer PURCHASED or RESTORED for it, while an id
    /// that is not marked gets FAILED.
    /// </summary>
    const string NoAds = "com.miterix.mfp18.noads";

    static Ad Ads => Game.Get<Ad>();

    /// <summary>Ads go off only behind the purchase check: the test's own paid answer, then the purchase.</summary>
    static void BuyRemoveAds()
    {
        Billing.MarkPaid(NoAds);
        IAPManager.instance.PurchaseRemoveAds();
        // The stub store raises its purchase event through Host.Later, which runs only at the
        // start of the next Host.Frame, so without this frame the purchase would not be seen yet.
        Host.Frame();
    }

    static void PressTitle(int times)
    {
        // The presses come with no frame between them, so all of them fall at the same Time.time.
        for (int i = 0; i < times; i++)
            Game.Get<MainMenu>().OnTitlePress();
    }

    [Fact]
    public void AndroidAdsLoadOutsideARunAndShowTheBanner()
    {
        Game.Launch();
        Game.Get<GameManager>().GameStart();
        // The stub must record no request on any frame while the run lasts; requests are expected
        // only after it ends.
        while (GameManager.instance.gameStarted)
        {
            Assert.Empty(MoPub.requests);
            Host.Frame();
        }
        // 40 seconds is 2400 frames, which leaves time for all three ad units to load.
        Host.Run(40);
        Assert.Equal(new[] { "banner:banner-android", "interstitial:interstitial-android", "rewarded:rewarded-all" }, MoPub.requests.OrderBy(r => r));
        Assert.True(Ads.AdStatus.BannerSuccess && Ads.AdStatus.InterstitialLoaded && Ads.AdStatus.RewardVideoLoaded);
        Assert.True(Ads.adBar.gameObject.activeSelf);
    }

    [Fact]
    public void RewardedVideoRewardsOrFailsWhenClosedEarly()
    {
        Game.Launch();
        Host.Run(3);
        int rewards = 0, failures = 0, ends = 0;
        GameEventManager.Instance.Subscribe("OnRewardedVideoEnd", (s, a) => ends++);
        Ads.PlayRewardAd(() => rewards++, () => failures++);
        Host.Frame();
        // One play that is watched to the end gives one reward, no failure and one
        // OnRewardedVideoEnd.
        Assert.Equal((1, 0, 1), (rewards, failures, ends));
        Host.Run(6);
        MoPub.closeNextRewardedVideoEarly = true;
        Ads.PlayRewardAd(() => rewards++, () => failures++);
        Host.Frame();
        // A video closed early adds one failure but no reward and no end event, so the totals
        // become (1, 1, 1).
        Assert.Equal((1, 1, 1), (rewards, failures, ends));
    }

    [Fact]
    public void TenTitlePressesUseDebugUnitsFor300Seconds()
    {
        Game.Launch();
        Host.Run(3);
        PressTitle(10);
        // Ten presses inside one frame switch to the debug units and show this dialog.
        Assert.Equal("MoPub TEST enabled", NPBinding.UI.Message);
        NPBinding.UI.Press("OK");
        // Press queues the dialog's completion for the next frame, and the old requests are
        // cleared so that only loads made after that frame are compared.
        MoPub.requests.Clear();
        Host.Run(6);
        Assert.Equal(new[] { "banner:banner-debug", "interstitial:interstitial-debug", "rewarded:rewarded-debug" }, MoPub.requests.OrderBy(r => r));
        Assert.Equal(new[] { "banner-debug" }, MoPub.banners);
        // 300 seconds is 18000 frames at timeScale 1, after which debug mode must end and the
        // banner return to the normal unit.
        Host.Run(300);
        Assert.Equal("MoPub TEST completed", NPBinding.UI.Message);
        Assert.False(Ads.debugAds);
        Assert.Equal(new[] { "banner-android" }, MoPub.banners);
    }

    [Fact]
    public void RemovedAdsStayOffAfterARelaunchButRewardedStillLoads()
    {
        Game.Launch();
        Host.Run(3);
        BuyRemoveAds();
        Assert.Empty(MoPub.banners);
        Assert.False(Ads.adButton.gameObject.activeSelf);
        // Relaunch keeps the same data folder, but Host.Reset clears the stub's paid set, so ads
        // staying off here must come from what the game saved.
        Game.Launch(relaunch: true);
        Host.Run(40);
        Assert.False(Ads.AdsEnabled);
        Assert.Equal(new[] { "rewarded:rewarded-all" }, MoPub.requests);
        Assert.False(Ads.adButton.gameObject.activeSelf);
        Assert.False(Ads.adBar.gameObject.activeSelf);
    }

    [Fact]
    public void RemoveAdsPurchaseNeedsAPaidAnswer()
    {
        Game.Launch();
        Host.Run(3);
        // With nothing marked paid, the store answers FAILED with "Payment required", so ads stay
        // on.
        IAPManager.instance.PurchaseRemoveAds();
        Host.Run(1);
        Assert.True(Ads.AdsEnabled);
        Assert.Equal(new[] { "banner-android" }, MoPub.banners);
        BuyRemoveAds();
        Assert.False(Ads.AdsEnabled);
        Assert.Empty(MoPub.banners);
    }

    [Fact]
    public void RestoreTurnsAdsOffOnlyWhenTheProductIsRestored()
    {
        Game.Launch();
        Host.Run(3);
        IAPManager.instance.Restore();
        Host.Run(1);
        Assert.True(Ads.AdsEnabled);
        Billing.MarkPaid(NoAds);
        IAPManager.instance.Restore();
        Host.Frame();
        Assert.False(Ads.AdsEnabled);
    }

    [Fact]
    public void PaidOtherProductLeavesAdsOn()
    {
        Game.Launch();
        // Only the other product is paid, so both the purchase and the restore succeed for that id
        // alone.
        Billing.MarkPaid("io.voodoo.iap.nonconsumable");
        Game.Get<CyveBexTester>().Purchase();
        Game.Get<CyveBexTester>().RestorePurchases();
        Host.Run(1);
        Assert.True(Ads.AdsEnabled);
    }

    [Fact]
    public void ShowingAnUnloadedInterstitialFailsAndRefetches()
    {
        Game.Launch();
        Host.Run(3);
        Ads.PlayInterstitialAd();
        Host.Frame();
        int failed = 0;
        MoPubManager.onInterstitialFailedEvent += e => failed++;
        // The flag is forced true with no ad behind it, so showing must fail once, clear the flag
        // and request again.
        Ads.AdStatus.InterstitialLoaded = true;
        Ads.PlayInterstitialAd();
        Host.Frame();
        Assert.Equal(1, failed);
        Assert.False(Ads.AdStatus.InterstitialLoaded);
        Host.Run(6);
        Assert.Equal(2, MoPub.requests.Count(r => r.StartsWith("interstitial:")));
        Assert.True(Ads.AdStatus.InterstitialLoaded);
    }

    [Fact]
    public void DebugTapCountRestartsAfter15Seconds()
    {
        Game.Launch();
        PressTitle(9);
        // 15.1 s is 906 frames, so the tenth press lands after the count restarts; nine more
        // presses then make ten.
        Host.Run(15.1f);
        PressTitle(1);
        Assert.Null(NPBinding.UI.Message);
        PressTitle(9);
        Assert.Equal("MoPub TEST enabled", NPBinding.UI.Message);
    }

    [Fact]
    public void DisabledAndDebugIOSUnitsNeverLoad()
    {
        Game.Launch();
        foreach (bool debug in new[] { false, true })
        {
            if (debug)
                PressTitle(10);
            Assert.False(Ads.EnabledOnCurrentPlatform(Ad._AdSystem.Disabled));
            Assert.False(Ads.EnabledOnCurrentPlatform(Ad._AdSystem.DebugIOS));
        }
    }

    [Fact]
    public void NoAdsButtonShowingLaterIsHidden()
    {
        Game.Launch();
        GameObject button = Ads.adButton.gameObject;
        // The reference is cleared and the button hidden before the purchase, so it must be hidden
        // again when it becomes active, within 0.2 s (12 frames).
        Ads.adButton = null;
        button.SetActive(false);
        BuyRemoveAds();
        Host.Run(1);
        button.SetActive(true);
        Host.Run(0.2f);
        Assert.False(button.activeSelf);
    }
}
