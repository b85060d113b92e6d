/*
 * Describes one level as a game mode and a platform count; LevelSettings builds its level list
 * from these records.
 */
using System;

namespace Alrenix.StackJump.Level
{
    [Serializable]
    public class LevelData
    {
        public LevelSettings.GameMode mode;
        public int platformCount;

        public LevelData(LevelSettings.GameMode mode, int platformCount)
        {
            this.mode = mode;
            this.platformCount = platformCount;
        }
    }
}
