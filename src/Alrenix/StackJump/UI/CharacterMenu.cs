/*
 * Character menu panel that makes itself the static instance in Awake; OpenMenu marks it open,
 * activates it and calls ClearNew on CharacterManager, and GetRandomCharacter picks evenly among
 * unlocked characters.
 */
using System.Collections.Generic;
using Alrenix.Framework.Utility;
using Alrenix.Module.Character;
using UnityEngine;

namespace Alrenix.StackJump.UI
{
    public class CharacterMenu : MonoBehaviour
    {
        public static CharacterMenu instance;
        public bool SelectRandomCharacter;
        public bool isOpen;

        void Awake()
        {
            instance = this;
        }

        public CharacterItem GetRandomCharacter()
        {
            List<CharacterItem> unlocked = Singleton<CharacterManager>.Instance.characters.FindAll(c => c.unlocked);
            // Integer Random.Range excludes its upper bound, so with three unlocked characters the
            // index is 0, 1 or 2.
            return unlocked[Random.Range(0, unlocked.Count)];
        }

        public bool IsOpen()
        {
            return isOpen;
        }

        public void OpenMenu()
        {
            isOpen = true;
            gameObject.SetActive(true);
            Singleton<CharacterManager>.Instance.ClearNew();
        }
    }
}
