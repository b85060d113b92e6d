/*
 * Holds the character list and its unlock state. At Awake, any character with a saved
 * "Character"+name key counts as unlocked, and the saved bool becomes its isNew flag. Unlocking
 * compares each locked character's stat from StatManager with its threshold, then marks it
 * unlocked and new, queues it and saves true; ClearNew saves false. The key's presence thus
 * records the unlock, and its value the new flag.
 */
using System.Collections.Generic;
using Alrenix.Framework.Saving;
using Alrenix.Framework.Stats;
using Alrenix.Framework.Utility;

namespace Alrenix.Module.Character
{
    public class CharacterManager : Singleton<CharacterManager>
    {
        public List<CharacterItem> characters = new List<CharacterItem>
        {
            new CharacterItem("Jumper", 1),
            new CharacterItem("Runner", 1, "TotalRuns", 1),
            new CharacterItem("Ninja", 2, "TotalJumps", 50),
            new CharacterItem("Robot", 3, "BestScore", 20),
            new CharacterItem("Astronaut", 4, "DaysPlayedInARow", 3)
        };

        // New unlocks waiting for CharacterUnlockPopup.
        public Queue<CharacterItem> unlockQueue = new Queue<CharacterItem>();

        void Awake()
        {
            foreach (CharacterItem c in characters)
            {
                if (SaveManager.Exists("Character" + c.name))
                {
                    c.unlocked = true;
                    c.isNew = SaveManager.Load<bool>("Character" + c.name);
                }
            }
        }

        public void UnlockCharactersBasedOnUnlockRequirements()
        {
            foreach (CharacterItem c in characters)
            {
                // The unlocked test comes first, so characters unlocked from the start never look
                // up their null stat. Ninja unlocks once TotalJumps reaches 50, so 50 jumps is
                // enough.
                if (!c.unlocked && Singleton<StatManager>.Instance.GetStatValue(c.unlockStat).GetValue<int>() >= c.unlockValue)
                {
                    c.unlocked = c.isNew = true;
                    unlockQueue.Enqueue(c);
                    SaveManager.Save(true, "Character" + c.name);
                }
            }
        }

        public bool HasNewCharacters()
        {
            // True while any character's unlock is still unseen.
            return characters.Exists(c => c.isNew);
        }

        public void ClearNew()
        {
            foreach (CharacterItem c in characters.FindAll(c => c.isNew))
            {
                c.isNew = false;
                SaveManager.Save(false, "Character" + c.name);
            }
        }
    }
}
