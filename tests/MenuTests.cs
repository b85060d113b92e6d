/*
 * Drives the main menu through a scripted host that launches the game, advances time in seconds or
 * frames, presses keys and records analytics, vibrations and quit requests, then asserts on UI,
 * save and event state. Each test starts with Game.Launch, optionally with a before callback for
 * setup, and relaunch: true keeps saved data between launches. Helpers reach components through
 * Game.Get and scene objects by name. PlayRun and ShowAds wrap the usual sequences of finishing a
 * run and showing both ad kinds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alrenix.Framework.Saving;
using Alrenix.Framework.Stats;
using Alrenix.Framework.Utility;
using Alrenix.StackJump.Ads;
using Alrenix.StackJump.Gameplay;
using Alrenix.StackJump.Themes;
using Alrenix.StackJump.UI;
using DG.Tweening;
using GameAnalyticsSDK;
using I2.Loc;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;
using Xunit;
using Mixpanel = mixpanel.Mixpanel;

public class MenuTests
{
    static MainMenu Menu => Game.Get<MainMenu>();
    static GameObject Obj(string name) => (GameObject)Scene.Find(name);
    static DOTweenAnimation Tween(string name) => Obj(name).GetComponent<DOTweenAnimation>();
    /// <summary>
    /// Writes a stat by name through the StatManager singleton, so unlock conditions can be met
    /// without playing.
    /// </summary>
    static void SetStat(string name, int value) => Singleton<StatManager>.Instance.GetStatFromName(name).SetStatValue(value);

    /// <summary>A first launch in that group of the ThemeSelection test (1 Control, 2 ThemeSelectionEnabled).</summary>
    static void Launch(int group, Action before = null) => Game.Launch(before: () =>
    {
        // A forced group of 0 leaves the choice to the saved preference, as the SplitTestComponent
        // test shows.
        Game.Get<SplitTestManager>().settings.splitTests[0].setGroup = group;
        before?.Invoke();
    });

    /// <summary>
    /// After the optional timed jumps, eight seconds pass, which the asserts after each PlayRun
    /// rely on for the run to end and the menu to reopen.
    /// </summary>
    static void PlayRun(int jumps = 0)
    {
        Game.Get<GameManager>().startButton.onClick.Invoke();
        for (int i = 0; i < jumps; i++)
            Game.JumpOnTime();
        Host.Run(8);
    }

    /// <summary>
    /// Both ads play after three seconds, one interstitial then one rewarded, and the final frame
    /// comes before any Shown check.
    /// </summary>
    static void ShowAds()
    {
        Host.Run(3);
        Game.Get<Ad>().PlayInterstitialAd();
        Game.Get<Ad>().PlayRewardAd();
        Host.Frame();
    }

    /// <summary>
    /// Formats each tracked Mixpanel event ending in "Shown" as name plus props, for example "FS
    /// Shown [FS Number, 1]".
    /// </summary>
    static string[] Shown() => Mixpanel.tracked.Where(t => t.name.EndsWith("Shown")).Select(t => t.name + " " + t.props).ToArray();

    [Fact]
    public void MenuOpensWithScoresCameraSoundTweensThemeAndPromptsOnlyLater()
    {
        Launch(2, () =>
        {
            // Written before launch, so the first menu opening reads them.
            PlayerPrefs.SetInt("PPHighScore", 7);
            PlayerPrefs.SetInt("PPScore", 3);
            SaveManager.Save(50, "StatTotalJumps");
            Game.Get<CharacterThemeMenu>().SelectedTheme = Game.Get<ThemeManager>().themes[2];
        });
        AudioSource swoosh = Game.Get<AudioController>().GetComponentsInChildren<AudioSource>().Single(a => a.name == "menuSwoosh");
        // The swoosh counts one play per menu opening: 1 at launch, 2 after the run.
        Assert.Equal(("7", "3", 1, 3), (Menu.HighScore.text, Menu.LastScore.text, swoosh.plays, GameManager.instance.theme));
        Assert.True(Tween("Title").isPlaying && !Tween("Title").isBackwards);
        // The first opening shows no unlock popup even with 50 saved jumps; the Runner popup only
        // appears after the run.
        Assert.Null(CharacterUnlockPopup.themeInstance.shownCharacter);
        PlayRun();
        // A run with zero jumps resets the last score to 0 while the high score stays 7.
        Assert.Equal(("7", "0", 2, "toMainMenu"), (Menu.HighScore.text, Menu.LastScore.text, swoosh.plays, CameraFollow.instance.currentPose));
        Assert.True(!Tween("Title").isBackwards && Tween("SubMenu").isBackwards);
        Assert.Equal("Runner", CharacterUnlockPopup.instance.shownCharacter.name);
        Assert.Null(CharacterUnlockPopup.themeInstance.shownCharacter);
    }

    [Fact]
    public void CloseHidesAfterTheLongestTweenUnlessReopenedAndShowsPauseInAGame()
    {
        Game.Launch();
        GameObject pause = Menu.enableOnClose[0];
        Menu.Close();
        // Still open at 0.45 s and hidden by 0.55 s, so the hide waits for the longest tween to
        // end between those times.
        Host.Run(0.45f);
        Assert.True(Menu.isOpen);
        Host.Run(0.1f);
        // The enableOnClose object stays off when closing outside a game.
        Assert.False(Menu.isOpen || Menu.gameObject.activeSelf || pause.activeSelf);
        // Reopening within 0.3 s of a close cancels the pending hide, so a second later the menu
        // is still open and accepts raycasts.
        Menu.Open();
        Menu.Close();
        Host.Run(0.3f);
        Menu.Open();
        Host.Run(1);
        Assert.True(Menu.isOpen && Menu.gameObject.activeSelf && Menu.canvasGroup.blocksRaycasts);
        Game.Get<GameManager>().startButton.onClick.Invoke();
        Host.Run(0.6f);
        // Closing because a run started is the case that turns the pause object on.
        Assert.True(pause.activeSelf && !Menu.isOpen);
    }

    [Fact]
    public void BackOnTheMenuAsksInThePlayersLanguageAndOnlyYesQuits()
    {
        Game.Launch();
        // Only the title and "Yes" get a term, so "No" keeps its text and Yes comes first in the
        // native dialog.
        LocalizationManager.Terms["Quit Stack Jump"] = "Quitter Stack Jump";
        LocalizationManager.Terms["Yes"] = "Oui";
        // No is pressed first so QuitRequested is checked false before the Yes press sets it.
        foreach (string answer in new[] { "No", "Oui" })
        {
            Host.Key(KeyCode.Escape);
            Host.Frame();
            Assert.Equal("Quitter Stack Jump", NPBinding.UI.Title);
            Assert.Equal(new[] { "Oui", "No" }, NPBinding.UI.Buttons);
            NPBinding.UI.Press(answer);
            Host.Frame();
            Assert.Equal(answer == "Oui", Host.QuitRequested);
        }
    }

    [Fact]
    public void ChallengesStateSurvivesRelaunchesUntilSavesAreDeleted()
    {
        Game.Launch();
        Menu.openLargeChallengesButton.onClick.Invoke();
        // The expanded flag must survive two relaunches, not just one.
        Game.Launch(relaunch: true);
        Game.Launch(relaunch: true);
        Assert.True(SaveManager.Load<bool>("MainMenu_ChallengesExpanded"));
        Menu.DeleteSaves();
        // DeleteSaves removes both the PlayerPrefs keys and the saved currency at once.
        Assert.False(PlayerPrefs.HasKey("PPFirstTime") || SaveManager.Exists("CurrencyBalance"));
        Host.Unload();
        // The challenges flag is only asserted gone after Host.Unload.
        Assert.False(SaveManager.Exists("MainMenu_ChallengesExpanded"));
    }

    [Fact]
    public void SubMenuToggleAlternatesAndCloseRewindsIt()
    {
        Game.Launch();
        DOTweenAnimation[] sub = Menu.openMainMenuAnimations;
        // Each toggle flips direction: forward, backwards, forward.
        foreach (bool backwards in new[] { false, true, false })
        {
            Menu.OpenCloseMainMenu();
            Assert.All(sub, t => Assert.True(t.isPlaying && t.isBackwards == backwards));
        }
        // A fourth toggle would play backwards; after Close it plays forward again, so Close
        // resets the toggle.
        Menu.Close();
        Menu.OpenCloseMainMenu();
        Assert.All(sub, t => Assert.False(t.isBackwards));
    }

    [Fact]
    public void TitlePressCountsADebugTapOnlyWhenAdsExist()
    {
        Game.Launch();
        Menu.OnTitlePress();
        Assert.Equal(1, Game.Get<Ad>().debugTap);
        // With the Ads object destroyed, a title press must not create a new Ad singleton.
        UnityEngine.Object.Destroy(Obj("Ads"));
        Menu.OnTitlePress();
        Assert.False(Singleton<Ad>.InstanceExists());
    }

    [Fact]
    public void CharacterButtonOpensTheThemeMenuOnlyWithThemeSelection()
    {
        foreach (int group in new[] { 1, 2 })
        {
            Launch(group);
            Menu.OpenCharacterMenu();
            // Group 1 opens CharacterMenu and group 2 opens CharacterThemeMenu; neither opens
            // both.
            Assert.Equal((group == 1, group == 2), (CharacterMenu.instance.isOpen, CharacterThemeMenu.instance.isOpen));
        }
    }

    [Fact]
    public void NewCharacterIndicatorShowsUntilTheCharacterMenuIsSeen()
    {
        foreach (int group in new[] { 1, 2 })
        {
            Launch(group);
            GameObject indicator = Game.Get<MainMenuCharacterButton>().indicator;
            Assert.False(indicator.activeSelf);
            PlayRun();
            // The finished run unlocks a character, which turns the indicator on in both groups.
            Assert.True(indicator.activeSelf);
            Menu.OpenCharacterMenu();
            Menu.Close();
            // The indicator only clears once the menu is reopened after the character menu was
            // visited.
            Host.Run(1);
            Menu.Open();
            Assert.False(indicator.activeSelf);
        }
    }

    [Fact]
    public void RunCoinsAreReportedAtDeathAndTheNextRunStartsFromZero()
    {
        Game.Launch();
        // Nine timed jumps are enough to earn coins.
        PlayRun(9);
        int coins = Player.Instance.currencyCount;
        Assert.True(coins > 0);
        PlayRun();
        // One RunCoins event per death: the first run's coins, then 0 for the next run.
        Assert.Equal(new float?[] { coins, 0 }, GameAnalytics.designEvents.Where(e => e.name == "RunCoins").Select(e => e.value));
    }

    [Fact]
    public void AdShowsAreNumberedAcrossLaunchesOnceEach()
    {
        Game.Launch();
        ShowAds();
        Assert.Equal(new[] { "FS Shown [FS Number, 1]", "RV Shown [RV Number, 1]" }, Shown());
        Game.Launch(relaunch: true);
        // An extra ExtraMixpanelEvents component is removed, and the events below are not doubled.
        GameObject copy = new GameObject("copy", typeof(ExtraMixpanelEvents));
        ShowAds();
        Assert.Null(copy.GetComponent<ExtraMixpanelEvents>());
        // The numbers continue from the first launch (1, then 2), while the tracked list holds
        // only this launch's events.
        Assert.Equal(new[] { "FS Shown [FS Number, 2]", "RV Shown [RV Number, 2]" }, Shown());
    }

    [Fact]
    public void CyveBexTesterGoesThroughSplitTestsMixpanelAndTheStore()
    {
        Launch(2);
        CyveBexTester tester = Game.Get<CyveBexTester>();
        List<string> bought = new List<string>();
        // Records the product id of each finished purchase, in order.
        Billing.DidFinishProductPurchaseEvent += t => bought.Add(t.ProductIdentifier);
        Assert.Equal("Cohort : ThemeSelectionEnabled", Obj("cohort").GetComponent<Text>().text);
        tester.StartGame();
        tester.FinishGame();
        tester.CustomEvent();
        Assert.Equal(new[] { "Game Started", "Game Finished", "My custom event" }, Mixpanel.tracked.Select(t => t.name));
        // The custom event carries its props, here "Test Int" set to 123.
        Assert.Equal(123, Mixpanel.tracked[2].props["Test Int"]);
        tester.Purchase();
        tester.EnablePremium();
        Host.Frame();
        Assert.Equal(new[] { "io.voodoo.iap.nonconsumable", "com.miterix.mfp18.noads" }, bought);
        // Buying through the tester does not turn ads off; only the restored no-ads purchase below
        // does.
        Assert.True(Game.Get<Ad>().AdsEnabled);
        Billing.MarkPaid("com.miterix.mfp18.noads");
        tester.RestorePurchases();
        Host.Frame();
        Assert.False(Game.Get<Ad>().AdsEnabled);
    }

    [Fact]
    public void SplitTestComponentPicksForcedSavedOrControlEventsAndTheFinalOne()
    {
        Launch(2);
        SplitTestComponent split = Game.Get<SplitTestComponent>();
        GameObject badge = Obj("themeBadge");
        Assert.True(badge.activeSelf);
        // Each case is (forced group, saved choice, badge shown): an unknown or empty saved choice
        // falls back to Control, and a forced group wins over the saved one.
        foreach ((int forced, string saved, bool on) in new[] { (0, "Bogus", false), (0, "ThemeSelectionEnabled", true), (0, "", false), (2, "Control", true) })
        {
            split.settings.splitTests[0].setGroup = forced;
            PlayerPrefs.SetString("AB Test ThemeSelection", saved);
            split.InvokeSplitTestEvents();
            Assert.Equal(on, badge.activeSelf);
        }
        split.settings.finishedSplitTests.Add(new SplitTestSettings.SplitTest { name = "Old", options = { "A" } });
        // Names from every list are returned in sorted order, but "Old" from the finished list is
        // not among them.
        Assert.Equal(new[] { "Disabled", "Finished", "ThemeSelection" }, split.GetTestNames());
        Assert.Equal(new[] { "Control", "ThemeSelectionEnabled" }, split.GetTestOptions("ThemeSelection"));
        Assert.Equal(new[] { "A" }, split.GetTestOptions("Old"));
        // Both an entry without options and an unknown name give null.
        Assert.Null(split.GetTestOptions("Finished") ?? split.GetTestOptions("Nope"));
        bool ran = false;
        UnityEvent final = new UnityEvent();
        final.AddListener(() => ran = true);
        // The final event runs after the split test events on the next invoke.
        split.SetFinalEvent(final);
        split.InvokeSplitTestEvents();
        Assert.True(ran);
    }

    [Fact]
    public void VibrationStartsOffVibratesWhenTurnedOnAndStaysOnAfterARelaunch()
    {
        Game.Launch();
        VibrationManager vibration = Game.Get<VibrationManager>();
        vibration.Vibrate(1);
        // Vibration starts off, so Vibrate does nothing until it is turned on.
        Assert.Equal(0, Handheld.vibrations);
        Assert.False(vibration.vibrationButton.activeSelf);
        vibration.ToggleActive();
        // Turning it on vibrates once as feedback.
        Assert.Equal(1, Handheld.vibrations);
        Assert.True(vibration.vibrationToggle.graphic.gameObject.activeSelf);
        Game.Launch(relaunch: true);
        Assert.Equal(0, PlayerPrefs.GetInt("vibrationActivatedSaveKey"));
        Game.Get<VibrationManager>().Vibrate(1);
        // The count reads 1 again after the relaunch's Vibrate, so it starts over each launch.
        Assert.Equal(1, Handheld.vibrations);
    }

    [Fact]
    public void BackIsLeftAloneWhenTheMenuIsClosed()
    {
        Game.Launch();
        Menu.Close();
        Host.Run(1);
        Host.Key(KeyCode.Escape);
        Host.Frame();
        // With the menu closed, Escape opens no dialog.
        Assert.Null(NPBinding.UI.Title);
    }

    [Fact]
    public void UnlockPromptsShowOneAnOpenAndThemeUnlocksGetTheThemePopup()
    {
        Game.Launch();
        // These stat values meet the unlock conditions for both characters below.
        SetStat("BestScore", 20);
        SetStat("DaysPlayedInARow", 3);
        foreach (string name in new[] { "Robot", "Astronaut" })
        {
            // Each opening shows one theme unlock: Robot first, then Astronaut.
            Menu.Open();
            Assert.Equal(name, CharacterUnlockPopup.themeInstance.shownCharacter.name);
        }
        Assert.Null(CharacterUnlockPopup.instance.shownCharacter);
    }

    [Fact]
    public void PlayersOutsideAnyRunningTestAreNoCohortAndTheirAdShowsGoUncounted()
    {
        Game.Launch(before: () =>
        {
            SplitTestSettings settings = Game.Get<SplitTestManager>().settings;
            // Moving every running test to the finished list leaves the player in no cohort.
            settings.finishedSplitTests.AddRange(settings.splitTests);
            settings.splitTests.Clear();
        });
        Assert.Equal("Cohort : None / Control", Obj("cohort").GetComponent<Text>().text);
        ShowAds();
        // Players without a cohort get no Shown events and no saved show count.
        Assert.Empty(Shown());
        Assert.False(PlayerPrefs.HasKey("ExtraMixpanelEvents_FullScreensShownCount"));
    }
}
