/*
 * Keeps a current theme and character and, in handleTheme, can replace the theme with the one
 * matching the character's theme number and write its number to GameManager.theme, which
 * ThemeString substitutes into text. Each step is skipped while its input is null.
 */
using Alrenix.Framework.Utility;
using Alrenix.Module.Character;
using Alrenix.StackJump.Gameplay;
using UnityEngine;

namespace Alrenix.StackJump.Themes
{
    public class ThemeBuilder : MonoBehaviour
    {
        public static ThemeBuilder instance;
        public Theme currentTheme;
        public CharacterItem currentCharacter;

        void Awake()
        {
            instance = this;
        }

        public void setTheme(Theme theme)
        {
            currentTheme = theme;
        }

        public void setCharacter(CharacterItem character)
        {
            currentCharacter = character;
        }

        // apply: make the theme the game's one; fromCharacter: take the current character's theme.
        public void handleTheme(bool apply, bool fromCharacter)
        {
            if (fromCharacter && currentCharacter != null)
            {
                // When no theme in ThemeManager has the character's number, Find gives null and
                // the current theme stays.
                currentTheme = Singleton<ThemeManager>.Instance.themes.Find(t => t.number == currentCharacter.theme) ?? currentTheme;
            }
            if (apply && currentTheme != null)
            {
                GameManager.instance.theme = currentTheme.number;
            }
        }

        public static string ThemeString(string s)
        {
            // With theme 3, "bg{X}" becomes "bg3"; each {X} in the string is replaced.
            return s.Replace("{X}", GameManager.instance.theme.ToString());
        }
    }
}
