/*
 * One character entry: a null unlockStat means it is unlocked from the start; otherwise it unlocks
 * once that stat reaches unlockValue.
 */
using System;

namespace Alrenix.Module.Character
{
    [Serializable]
    public class CharacterItem
    {
        public string name;
        public int theme;
        public string unlockStat;
        public int unlockValue;
        public bool unlocked;
        /// <summary>
        /// Marks an unlock not yet seen; CharacterManager saves it.
        /// </summary>
        public bool isNew;

        public CharacterItem(string name, int theme, string unlockStat = null, int unlockValue = 0)
        {
            this.name = name;
            this.theme = theme;
            this.unlockStat = unlockStat;
            this.unlockValue = unlockValue;
            unlocked = unlockStat == null;
        }
    }
}
