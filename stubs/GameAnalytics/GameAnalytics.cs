// Stand-in for the GameAnalytics SDK: keeps and prints the design events it is sent.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        public static List<(string name, float? value)> designEvents = new();

        static GameAnalytics()
        {
            Host.Resetting += () => designEvents.Clear();
        }

        public static void NewDesignEvent(string name, float? value = null)
        {
            designEvents.Add((name, value));
            Console.WriteLine("GameAnalytics: " + name + " " + value);
        }
    }
}
