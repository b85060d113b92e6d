/*
 * Plays whole runs of the game through the stubbed loop and checks saved prefs, stats, analytics
 * events and scene state. Game.Launch's before callback runs after the scene is built but before
 * anything awakes, so values set there are seen at startup. Runs are driven by taps: JumpOnTime
 * waits for the next platform, and PlayOut runs frames until the run ends. Host.Run counts real
 * seconds at 60 frames each, while Time.time advances by timeScale/60 per frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Alrenix.Framework.Currencies;
using Alrenix.Framework.Events;
using Alrenix.Framework.Stats;
using Alrenix.Framework.Utility;
using Alrenix.Module.Character;
using Alrenix.StackJump.Ads;
using Alrenix.StackJump.Gameplay;
using Alrenix.StackJump.Level;
using Alrenix.StackJump.UI;
using GameAnalyticsSDK;
using UnityEngine;
using Xunit;

public class GameTests
{
    static GameManager Gm => GameManager.instance;
    static int Stat(string name) => Singleton<StatManager>.Instance.GetStatValue(name).GetValue<int>();
    static int Pref(string key) => PlayerPrefs.GetInt(key);
    /// <summary>
    /// With no value given, any event of that name matches; with a value, the event's value must be
    /// exactly equal.
    /// </summary>
    static bool Sent(string name, float? value = null) => GameAnalytics.designEvents.Any(e => e.name == name && (value == null || e.value == value));

    /// <summary>
    /// Has no frame limit, so a run that never ends keeps the test looping.
    /// </summary>
    static void PlayOut()
    {
        while (Gm.gameStarted)
            Host.Frame();
    }

    [Fact]
    public void LaunchGrantsCoinsOnceCountsDaysPicksThemeLoadsLevelsAndUnlocks()
    {
        // Setting the last play day to yesterday with a count of 2 should make 3 days in a row,
        // and the saved list holds one level.
        Game.Launch(before: () =>
        {
            PlayerPrefs.SetString("AB Test ThemeSelection", "ThemeSelectionEnabled");
            PlayerPrefs.SetInt("DayPlayLast", Game.Get<GameManager>().GetCurrentDay() - 1);
            PlayerPrefs.SetInt("DayPlayCount", 2);
            ES2.Save(new List<Level> { new Level { number = 3 } }, "Levels");
        });
        List<CharacterItem> characters = Singleton<CharacterManager>.Instance.characters;
        Assert.Equal(75, Singleton<CurrencyManager>.Instance.Balance);
        Assert.True(Gm.enableThemeSelection);
        Assert.Equal(3, Stat("DaysPlayedInARow"));
        Assert.Single((IList)typeof(GameManager).GetField("levels", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Gm));
        Assert.Equal(new[] { "Jumper", "Astronaut" }, characters.Where(c => c.unlocked).Select(c => c.name));
        // The same data folder is reused, so the balance staying 75 shows the starting coins are
        // granted once; a last play 3 days ago resets the streak to 1.
        Game.Launch(relaunch: true, before: () =>
        {
            PlayerPrefs.SetString("AB Test ThemeSelection", "Control");
            PlayerPrefs.SetInt("DayPlayLast", Game.Get<GameManager>().GetCurrentDay() - 3);
        });
        Assert.Equal(75, Singleton<CurrencyManager>.Instance.Balance);
        Assert.False(Gm.firstOpen || Gm.enableThemeSelection);
        Assert.Equal(1, Stat("DaysPlayedInARow"));
        Assert.True(Singleton<CharacterManager>.Instance.characters.Single(c => c.name == "Astronaut").unlocked);
    }

    [Fact]
    public void EndlessRunScoresSavesAndResets()
    {
        Game.Launch();
        bool ended = false;
        GameEventManager.Instance.Subscribe("OnGameEnd", (s, a) => ended = true);
        Game.Get<MainMenu>().Close();
        Game.Get<GameManager>().GameStart();
        for (int i = 0; i < 3; i++)
            Game.JumpOnTime();
        PlayOut();
        // Three on-time jumps score 3, and with one run the average is 3 too.
        Assert.Equal((3, 3, 3, 1), (Pref("PPHighScore"), Pref("PPScore"), Pref("PPTodayScore"), Pref("PPAverageCount")));
        Assert.Equal(3f, PlayerPrefs.GetFloat("PPAverageScore"));
        Assert.Equal((1, 3, 3, 3), (Stat("TotalRuns"), Stat("TotalJumps"), Stat("TotalPerfectJumps"), Stat("BestScore")));
        Assert.True(Sent("Score:5", 3) && Sent("RunsPlayed:1"));
        Assert.Equal(("RunsCompleted", "1"), Tenjin.events.Single());
        // The end event comes after between 1 and 3 seconds (60 and 180 frames), while the camera
        // moves back down.
        Host.Run(1);
        Assert.Equal(1.5f, CameraFollow.instance.focus.y);
        Assert.False(ended);
        Host.Run(2);
        Assert.True(ended && MainMenu.instance.isOpen && !((GameObject)Scene.Find("buttonPause")).activeSelf);
        Assert.Equal(0f, CameraFollow.instance.focus.y);
    }

    [Fact]
    public void LevelRunSetsSpeedCompletesOnItsLastPlatformOrFailsAndRestarts()
    {
        Game.Launch(before: () => ES2.Save(1, "CurrentLevel"));
        Gm.GameStartLevel();
        // Level 1 runs at timeScale 1.5, so each frame advances Time.time by 0.025 s while
        // Host.Run still counts real seconds.
        Assert.Equal(1.5f, Time.timeScale);
        CurrencyPanel.instance.gameObject.SetActive(false);
        for (int i = 0; i < 6; i++)
            Game.JumpOnTime();
        // After six jumps the score is 5 and the run is still going; it completes within the next
        // 30 frames.
        Assert.True(Gm.gameStarted && ChunksManager.instance.Score == 5);
        Host.Run(0.5f);
        Assert.False(Gm.gameStarted);
        Assert.Equal(2, ES2.Load<int>("CurrentLevel"));
        Assert.Equal(1, ES2.LoadList<Level>("Levels").Single().number);
        Assert.True(CurrencyPanel.instance.gameObject.activeSelf && Sent("LevelCompleted:1"));
        Host.Run(8);
        Gm.GameStartLevel();
        // Level 2 runs at timeScale 0.5, so each frame advances game time by only 1/120 s.
        Assert.Equal(0.5f, Time.timeScale);
        PlayOut();
        Assert.True(Sent("LevelFailed:2"));
        Host.Run(6);
        // After the failure, the same level starts again by itself within 6 seconds.
        Assert.True(Gm.gameStarted);
        Assert.Equal(2, Gm.levelNumber);
    }

    [Fact]
    public void ExitRunResetsAtOnceWithoutMoveOutOrRestart()
    {
        Game.Launch();
        int ends = 0;
        GameEventManager.Instance.Subscribe("OnGameEnd", (s, a) => ends++);
        foreach (bool level in new[] { false, true })
        {
            if (level)
                Gm.GameStartLevel();
            else
                Gm.GameStart();
            Game.JumpOnTime();
            Gm.exitRun();
            // Exiting ends the run once, at once, with no further end event in the next 8 seconds
            // and no score saved.
            Assert.Equal(level ? 2 : 1, ends);
            Assert.Equal(1f, Time.timeScale);
            Host.Run(8);
            Assert.Equal(level ? 2 : 1, ends);
            Assert.False(Gm.gameStarted);
        }
        Assert.False(PlayerPrefs.HasKey("PPScore"));
    }

    [Fact]
    public void InterstitialAfterEnoughRunsAndTimeWithIndicatorUntilClosed()
    {
        Game.Launch();
        GameObject indicator = Game.Get<LoadingIndicatorController>().indicator;
        List<bool> shown = new List<bool>();
        MoPubManager.onInterstitialShownEvent += id => shown.Add(indicator.activeSelf);
        // 30 seconds of frames before the first run, then runs 1 to 4 show nothing and the
        // interstitial appears from run 5.
        Host.Run(30);
        for (int run = 1; run <= 6; run++)
        {
            Gm.GameStart();
            PlayOut();
            Host.Run(4);
            Assert.Equal(run >= 5 ? 1 : 0, shown.Count);
        }
        // The single show came while the indicator was active, and the indicator is off once the
        // ad closes.
        Assert.Equal(new[] { true }, shown);
        Assert.False(indicator.activeSelf);
    }

    [Fact]
    public void NoInterstitialWithAdsOffOrNoneLoaded()
    {
        foreach (bool adsOff in new[] { true, false })
        {
            Game.Launch(before: () =>
            {
                // Set before anything awakes, so a single run would be enough if ads could show.
                Game.Get<GameManager>().minRunsForInterstitial = 1;
                if (!adsOff)
                    Game.Get<Ad>().interstitialAdData = new Ad.InterstitialAd[0];
            });
            if (adsOff)
            {
                VoxelBusters.NativePlugins.Billing.MarkPaid("com.miterix.mfp18.noads");
                IAPManager.instance.PurchaseRemoveAds();
            }
            Host.Run(30);
            Gm.GameStart();
            PlayOut();
            Host.Run(4);
            Assert.Equal(0f, Gm.lastInterstitialTime);
            Assert.False(Game.Get<LoadingIndicatorController>().indicator.activeSelf);
        }
    }

    [Fact]
    public void TapOnUiDoesNotJump()
    {
        Game.Launch();
        // The first tap starts the run, and the next two taps must not count as jumps; a tap at
        // the default centre of the screen does.
        Game.Tap(540, 800);
        Host.Run(0.6f);
        Assert.True(Gm.gameStarted && !MainMenu.instance.isOpen);
        Assert.NotNull(GameObject.Find("buttonPause"));
        Game.Tap(100, 1820);
        Game.Tap(900, 1700);
        Host.Run(0.3f);
        Assert.Equal(0, Player.Instance.jumpCount);
        Game.Tap();
        Assert.Equal(1, Player.Instance.jumpCount);
    }

    [Fact]
    public void TapJustBeforeLandingIsKeptAndPerfectNeedsPrecision()
    {
        Game.Launch();
        Gm.GameStart();
        Game.Tap();
        // The second tap comes 27 frames after the first, before landing, and still counts as a
        // jump.
        Host.Run(0.45f);
        Game.Tap();
        Host.Run(0.2f);
        Assert.Equal(2, Player.Instance.jumpCount);
        Game.Tap();
        PlayOut();
        Assert.Equal(2, Player.Instance.jumpCount);
        Host.Run(3);
        Gm.GameStart();
        Game.JumpOnTime();
        // This tap comes 0.35 s before the platform arrives, earlier than JumpOnTime's half jump
        // time, so it scores but is not perfect.
        while (!Player.Instance.canJump() || Time.time < ChunksManager.instance.nextArrivalTime - 0.35f)
            Host.Frame();
        Game.Tap();
        PlayOut();
        Assert.Equal((2, 1), (ChunksManager.instance.Score, Player.Instance.perfectJumpCount));
    }

    [Fact]
    public void CoinsEveryRangePlatformsFeedRunCoinsAndBalance()
    {
        // Setting both ends of the range to 2 gives a coin every second platform, so five jumps
        // earn 2 and the balance goes from 75 to 77.
        Game.Launch(before: () => Game.Get<GameManager>().currencyRangeMin = Game.Get<GameManager>().currencyRangeMax = 2);
        Gm.GameStart();
        for (int i = 0; i < 5; i++)
            Game.JumpOnTime();
        PlayOut();
        Assert.Equal(2, Player.Instance.currencyCount);
        Assert.True(Sent("RunCoins", 2));
        Assert.Equal(77, Singleton<CurrencyManager>.Instance.Balance);
    }

    [Fact]
    public void TodayScoreKeepsTheDaysBestAndAverageRunsOn()
    {
        Game.Launch(before: () =>
        {
            // A stored day of yesterday makes today's score start again, while the high score and
            // average carry on.
            PlayerPrefs.SetString("PPTodayTime", DateTime.Now.AddDays(-1).ToBinary().ToString());
            PlayerPrefs.SetInt("PPTodayScore", 5);
            PlayerPrefs.SetInt("PPHighScore", 9);
            PlayerPrefs.SetInt("PPAverageCount", 3);
            PlayerPrefs.SetFloat("PPAverageScore", 4);
        });
        foreach (int score in new[] { 1, 0 })
        {
            Gm.GameStart();
            for (int i = 0; i < score; i++)
                Game.JumpOnTime();
            PlayOut();
            Host.Run(3);
        }
        // Today's best is 1 from the two runs, the last score is 0, the high score stays 9, and
        // the count becomes 3 + 2 = 5.
        Assert.Equal((1, 0, 9, 5), (Pref("PPTodayScore"), Pref("PPScore"), Pref("PPHighScore"), Pref("PPAverageCount")));
        // (4 × 3 + 1 + 0) / 5 = 2.6.
        Assert.Equal(2.6f, PlayerPrefs.GetFloat("PPAverageScore"), 3);
    }
}
