/*
 * Holds the slow and fast time scales and a fixed list of six levels that alternate slow-motion
 * and high-speed modes while the platform count climbs from 5 to 15.
 */
using System;
using System.Collections.Generic;

namespace Alrenix.StackJump.Level
{
    [Serializable]
    public class LevelSettings
    {
        // Standard is the endless mode, so levels use the other two.
        public enum GameMode { Standard, SlowMotion, HighSpeed }
        public enum LevelCategory { Normal }

        public float slowTimeScale = 0.5f;
        public float fastTimeScale = 1.5f;
        /// <summary>
        /// LevelManager indexes this list by level number modulo its count, so levels repeat after
        /// the sixth: level number 6 plays the first entry again.
        /// </summary>
        public List<LevelData> levels = new List<LevelData>
        {
            new LevelData(GameMode.SlowMotion, 5),
            new LevelData(GameMode.HighSpeed, 6),
            new LevelData(GameMode.SlowMotion, 8),
            new LevelData(GameMode.HighSpeed, 10),
            new LevelData(GameMode.SlowMotion, 12),
            new LevelData(GameMode.HighSpeed, 15)
        };
    }
}
