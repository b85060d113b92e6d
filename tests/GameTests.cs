using System.Linq;
using Alrenix.Framework.Stats;
using Alrenix.Framework.Utility;
using Alrenix.StackJump.Gameplay;
using GameAnalyticsSDK;
using UnityEngine;
using Xunit;

public class GameTests
{
    [Fact]
    public void EndlessRunScoresSavesAndResets()
    {
        Game.Launch();
        bool ended = false;
        Alrenix.Framework.Events.GameEventManager.Instance.Subscribe("OnGameEnd", (s, a) => ended = true);
        Game.Get<GameManager>().GameStart();
        for (int i = 0; i < 3; i++)
            Game.JumpOnTime();
        Host.Run(3);
        Assert.False(GameManager.instance.gameStarted);
        Assert.Equal(3, PlayerPrefs.GetInt("PPHighScore"));
        Assert.Equal(3, PlayerPrefs.GetInt("PPScore"));
        Assert.Equal(1, Singleton<StatManager>.Instance.GetStatValue("TotalRuns").GetValue<int>());
        Assert.Contains(GameAnalytics.designEvents, e => e.name == "RunsPlayed:1");
        Host.Run(3);
        Assert.True(ended);
    }
}
