/*
 * Keeps the last awakened CharacterSelect in a static field and, when RefreshCharacter is called,
 * writes the name of ThemeBuilder's current character into its label.
 */
using Alrenix.StackJump.Themes;
using UnityEngine;
using UnityEngine.UI;

namespace Alrenix.Module.Character
{
    public class CharacterSelect : MonoBehaviour
    {
        public static CharacterSelect instance;
        public Text characterName;

        void Awake()
        {
            instance = this;
        }

        // Shows the character the theme builder holds.
        public void RefreshCharacter()
        {
            CharacterItem character = ThemeBuilder.instance.currentCharacter;
            // Does nothing when the label is unassigned or no character is set.
            if (characterName && character != null)
            {
                characterName.text = character.name;
            }
        }
    }
}
