/*
 * Keeps four themes, of which only Classic starts unlocked, and stores unlocks through SaveManager
 * under Theme plus the theme number, for example Theme2. Awake marks a theme unlocked when its key
 * exists; UnlockThemeFromCharacter unlocks and saves the theme matching a character's theme
 * number.
 */
using System.Collections.Generic;
using Alrenix.Framework.Saving;
using Alrenix.Framework.Utility;
using Alrenix.Module.Character;

namespace Alrenix.StackJump.Themes
{
    public class ThemeManager : Singleton<ThemeManager>
    {
        public List<Theme> themes = new List<Theme>
        {
            new Theme(1, "Classic", true), new Theme(2, "Dojo"), new Theme(3, "Factory"), new Theme(4, "Space")
        };

        void Awake()
        {
            foreach (Theme theme in themes)
            {
                if (SaveManager.Exists("Theme" + theme.number))
                {
                    theme.unlocked = true;
                }
            }
        }

        public bool UnlockThemeFromCharacter(CharacterItem character)
        {
            Theme theme = themes.Find(t => t.number == character.theme);
            // False means there was nothing to do, either no theme with that number or one already
            // unlocked, so true marks a new unlock.
            if (theme == null || theme.unlocked)
            {
                return false;
            }
            theme.unlocked = true;
            SaveManager.Save(true, "Theme" + theme.number);
            return true;
        }
    }
}
