/*
 * Theme menu panel that makes itself the static instance in Awake; OpenMenu sets isOpen, activates
 * the panel's GameObject and calls ClearNew on the CharacterManager singleton.
 */
using Alrenix.Framework.Utility;
using Alrenix.Module.Character;
using UnityEngine;

namespace Alrenix.StackJump.Themes
{
    public class CharacterThemeMenu : MonoBehaviour
    {
        public static CharacterThemeMenu instance;
        public Theme SelectedTheme;
        public bool isOpen;

        void Awake()
        {
            instance = this;
        }

        public void OpenMenu()
        {
            isOpen = true;
            gameObject.SetActive(true);
            Singleton<CharacterManager>.Instance.ClearNew();
        }
    }
}
