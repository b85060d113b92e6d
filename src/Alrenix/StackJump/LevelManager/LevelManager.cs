/*
 * Turns the current level number into the active level, sets the game mode from it and reports
 * completion or failure to GameAnalytics. Start copies a saved CurrentLevel into
 * GameManager.instance.levelNumber, and the parameterless StartGameWithLevelSettings reads that
 * number, so it sees the saved value only once Start has run. The number captured when a level
 * starts is the one used in the completed and failed events and in the record appended to the
 * saved Levels list.
 */
using System.Collections.Generic;
using Alrenix.StackJump.Gameplay;
using Alrenix.StackJump.Level;
using UnityEngine;

namespace Alrenix.StackJump.LevelManager
{
    public class LevelManager : MonoBehaviour
    {
        public static LevelManager instance;
        public LevelSettings levelSettings = new LevelSettings();
        public LevelData activeLevel;
        public LevelSettings.LevelCategory activeCategory;
        public int activeNumber;

        void Awake()
        {
            instance = this;
        }

        void Start()
        {
            if (ES2.Exists("CurrentLevel"))
            {
                GameManager.instance.levelNumber = ES2.Load<int>("CurrentLevel");
            }
        }

        public void StartGameWithLevelSettings()
        {
            List<LevelData> levels = levelSettings.levels;
            // With six levels, level number 7 gives index 7 % 6 = 1, the high-speed level with 6
            // platforms.
            StartGameWithLevelSettings(LevelSettings.LevelCategory.Normal, levels[GameManager.instance.levelNumber % levels.Count]);
        }

        public void StartGameWithLevelSettings(LevelSettings.LevelCategory category, LevelData data)
        {
            activeCategory = category;
            activeLevel = data;
            activeNumber = GameManager.instance.levelNumber;
            GameManager.instance.gameMode = data.mode;
        }

        public void ActiveLevelCompleted()
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("LevelCompleted:" + activeNumber);
            List<Level.Level> saved = ES2.Exists("Levels") ? ES2.LoadList<Level.Level>("Levels") : new List<Level.Level>();
            // A new record is appended on each completion, so replaying a level adds another entry
            // with the same number.
            saved.Add(new Level.Level { number = activeNumber, category = activeCategory, completed = true });
            ES2.Save(saved, "Levels");
        }

        public void SendLevelFailedAnalytics()
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("LevelFailed:" + activeNumber);
        }
    }
}
