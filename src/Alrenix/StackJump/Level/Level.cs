namespace Alrenix.StackJump.Level
{
    // A saved level record (ES2 list "Levels").
    public class Level
    {
        public int number;
        public LevelSettings.LevelCategory category;
        public bool completed;
    }
}
