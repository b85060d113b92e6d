/*
 * Holds one theme's number, display name and unlock flag; a theme starts locked unless the
 * constructor is given true.
 */
using System;

namespace Alrenix.StackJump.Themes
{
    [Serializable]
    public class Theme
    {
        public int number;
        public string name;
        public bool unlocked;

        public Theme(int number, string name, bool unlocked = false)
        {
            this.number = number;
            this.name = name;
            this.unlocked = unlocked;
        }
    }
}
