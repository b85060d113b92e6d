using System;
using System.IO;
using System.Reflection;
using Alrenix.Framework.Events;
using Alrenix.Framework.Saving;
using Alrenix.Framework.Utility;
using Alrenix.StackJump.Gameplay;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the example's scene as a launch of the game does, on a data folder of the test's own.</summary>
public static class Game
{
    static string data;

    /// <summary>A first launch on an empty data folder; with relaunch, the same player's next launch.</summary>
    public static void Launch(bool relaunch = false, Action before = null)
    {
        if (relaunch)
            Host.Unload();
        else
            data = Path.Combine(Path.GetTempPath(), "stackjump-test-" + Guid.NewGuid());
        Host.Reset(data);
        const BindingFlags statics = BindingFlags.NonPublic | BindingFlags.Static;
        typeof(SingletonClass<GameEventManager>).GetField("instance", statics).SetValue(null, null);
        typeof(SaveManager).GetField("stopped", statics).SetValue(null, false);
        Host.Load(() => { Scene.Build(); before?.Invoke(); });
        Host.Frame();
    }

    public static T Get<T>() where T : Component => (T)Scene.Find(typeof(T).Name);

    /// <summary>Taps when the next platform is due, so the player is in the air as it arrives.</summary>
    public static void JumpOnTime()
    {
        while (!Player.Instance.canJump() || Time.time < ChunksManager.instance.nextArrivalTime - Player.Instance.jumpTime / 2)
            Host.Frame();
        Tap();
    }

    public static void Tap(float x = Scene.Width / 2, float y = Scene.Height / 2)
    {
        Host.Tap(x, y);
        Host.Frame();
    }
}
