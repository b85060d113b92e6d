/*
 * Popup that shows a character taken from CharacterManager's unlock queue; a copy with
 * isThemePopup set registers as themeInstance and any other as instance, so two popups can exist
 * at once. Callers take characters one at a time with GetNextUnlockedPrompt and pass each to
 * OpenPrompt, which records it and activates the popup.
 */
using System.Collections.Generic;
using Alrenix.Framework.Utility;
using Alrenix.Module.Character;
using UnityEngine;

namespace Alrenix.StackJump.UI
{
    public class CharacterUnlockPopup : MonoBehaviour
    {
        public static CharacterUnlockPopup instance;
        public static CharacterUnlockPopup themeInstance;
        public bool isThemePopup;
        public CharacterItem shownCharacter;

        void Awake()
        {
            if (isThemePopup)
            {
                themeInstance = this;
            }
            else
            {
                instance = this;
            }
        }

        public CharacterItem GetNextUnlockedPrompt()
        {
            Queue<CharacterItem> queue = Singleton<CharacterManager>.Instance.unlockQueue;
            // Dequeue removes the character, so each is handed out once; an empty queue gives
            // null.
            return queue.Count > 0 ? queue.Dequeue() : null;
        }

        public void OpenPrompt(CharacterItem character)
        {
            shownCharacter = character;
            gameObject.SetActive(true);
        }

        public void ClearPromptQueue()
        {
            Singleton<CharacterManager>.Instance.unlockQueue.Clear();
        }
    }
}
