/*
 * Runs the main menu: it opens at startup and again each time a run ends, and it plays its tweens
 * backwards before deactivating itself on close. On open it refreshes the scores, theme and
 * character display, unlocks characters and shows an unlock prompt. It also asks for confirmation
 * before quitting on the Android back button and persists the challenges-expanded flag. Open and
 * Close share `isOpen`, the canvas group's raycast blocking and a delayed `DoClose` call, which
 * Open cancels so that a reopen during the closing animation wins.
 */
using Alrenix.Framework.Events;
using Alrenix.Framework.Platform;
using Alrenix.Framework.Saving;
using Alrenix.Framework.Utility;
using Alrenix.StackJump.Gameplay;
using Alrenix.StackJump.Themes;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Alrenix.StackJump.UI
{
    public class MainMenu : MonoBehaviour
    {
        public static MainMenu instance;
        public GameObject[] enableOnClose;
        public GameObject[] disableFirstTime;
        public Text HighScore;
        public Text LastScore;
        public Toggle audioToggle;
        private bool hasStarted;
        public bool isOpen;
        private bool firstOpen = true;
        private bool challengeExpanded;
        public DG.Tweening.DOTweenAnimation moveButtonAnimation;
        public DG.Tweening.DOTweenAnimation[] openMainMenuAnimations;
        private static string MainMenu_ChallengesExpanded = "MainMenu_ChallengesExpanded";
        public Button openLargeChallengesButton, openSmallChallengesButton;
        public CanvasGroup canvasGroup;

        string stringYes;
        private bool openMainMenu;

        // Use this for initialization
        void Awake()
        {
            // Static access point; if more than one menu wakes, the last one to run Awake is kept.
            instance = this;

            // register an event for the android back button
            GameEventManager.Instance.Subscribe(BackButton.OnBackButton, OnAndroidBackButton);

            // the menu comes back when a run ends
            GameEventManager.Instance.Subscribe("OnGameEnd", OnGameEnd);
        }

        void OnGameEnd (object sender, GameEventArgs args)
        {
            Open();
        }

        //Get Back Button info from BackButton.cs (OnBackButton)
        void OnAndroidBackButton (object sender, GameEventArgs args)
        {
            // While the menu is open it claims the back press at MainMenu priority, and the quit
            // dialog is only reached through the confirmed callback.
            if (isOpen)
            {
                // use the abstraction class to decide what to do based on what we know about the game state
                BackButton.SetPriority(BackButton.Priority.MainMenu, OnAndroidBackButtonConfirmed);
            }
        }

        void OnAndroidBackButtonConfirmed (object sender, GameEventArgs args)
        {
            // Checked again because the menu may have closed between the press and the
            // confirmation.
            if (isOpen)
            {
                // we want to ask the user if they really wanted to quit, they might have pushed by accident
                string alertTitle = LocalizationManager.GetTermTranslation("Quit Stack Jump");
                string alertMessage = LocalizationManager.GetTermTranslation("Are you sure you want to stop playing Stack Jump");

                // Stored in a field so OnQuitRequest can compare the reply against the same
                // translated text.
                stringYes = LocalizationManager.GetTermTranslation("Yes");
                string stringNo = LocalizationManager.GetTermTranslation("No");

                string[] multipleButtonTitles = new string[] {
                    stringYes,
                    stringNo
                };

                // ask the user if they really want to quit
                NPBinding.UI.ShowAlertDialogWithMultipleButtons(alertTitle, alertMessage, multipleButtonTitles, OnQuitRequest);
            }
        }

        //Task when you select Yes or No on the quit confirmation (Exit the Application or stay)

        void OnQuitRequest (string answer)
        {
            // Any reply other than the translated "Yes" title, including "No", leaves the game
            // running.
            if (answer == stringYes)
            {
                // exit the game
                Application.Quit();
            }
        }

        public void SetChallengeExpanded (bool expanded)
        {
            challengeExpanded = expanded;
        }

        void Start ()
        {
            // Load runs before the first Open so the saved challenge state is in place when the
            // menu first shows.
            Load();
            Open();

            hasStarted = true;
        }

        //Save Challenge expanded on destroy (Challenge Large or small on reopen of the Main Menu)
        void OnDestroy ()
        {
            GameEventManager.Instance.Unsubscribe(BackButton.OnBackButton, OnAndroidBackButton);
            GameEventManager.Instance.Unsubscribe("OnGameEnd", OnGameEnd);
            // Saved after unsubscribing, so the flag is written each time the menu is destroyed.
            Save();
        }

        private void Load ()
        {
            // If nothing was saved yet, the flag keeps its default of false.
            if (SaveManager.Exists(MainMenu_ChallengesExpanded))
            {
                challengeExpanded = SaveManager.Load<bool>(MainMenu_ChallengesExpanded);
            }
        }

        private void Save ()
        {
            SaveManager.Save(challengeExpanded, MainMenu_ChallengesExpanded);
        }

        /// <summary>
        /// Sets the same flag as SetChallengeExpanded, and Save persists it.
        /// </summary>
        public void SetChallengesExpanded (bool expanded)
        {
            challengeExpanded = expanded;
        }

        public void Open ()
        {
            // Stops a pending DoClose from a Close still animating; otherwise it would deactivate
            // the menu that was just reopened.
            CancelClose();

            if (CurrencyPanel.instance != null)
            {
                CurrencyPanel.instance.Show();
            }

            // notify that the menu has opened
            GameEventManager.Instance.Notify("OnMenuOpened", new GameEventArgs(0));

            isOpen = true;
            // Activated before the tween lookup below, because GetComponentsInChildren without
            // arguments skips inactive objects.
            gameObject.SetActive(true);

            Camera.main.GetComponent<CameraFollow>().StartAnimationFromCurrentPosition("toMainMenu");

            AudioController.Instance.PlaySound("menuSwoosh");

            // Only tweens marked autoPlay restart. The others stay where they are until something
            // else plays them.
            foreach(DG.Tweening.DOTweenAnimation anim in GetComponentsInChildren<DG.Tweening.DOTweenAnimation>())
            {
                if (anim.autoPlay)
                {
                    anim.DORestart();
                }
            }
                
            // These objects stay hidden while the menu is up; DoClose shows them again only once a
            // game has started.
            foreach (GameObject g in enableOnClose)
            {
                g.SetActive(false);
            }
            
            // Both scores come from PlayerPrefs and show 0 when the key is missing.
            HighScore.text = PlayerPrefs.GetInt("PPHighScore", 0).ToString();

            if (LastScore)
            {
                LastScore.text = PlayerPrefs.GetInt("PPScore", 0).ToString();
            }

            // The theme and character refresh is skipped while the character menu is open.
            if (!CharacterMenu.instance.IsOpen())
            {
                // The selected theme is applied only when theme selection is enabled and a theme
                // is actually selected; otherwise handleTheme runs with different arguments.
                if (GameManager.instance.enableThemeSelection && CharacterThemeMenu.instance.SelectedTheme != null)
                {
                    ThemeBuilder.instance.setTheme(CharacterThemeMenu.instance.SelectedTheme);
                    ThemeBuilder.instance.handleTheme(true, false);
                }
                else
                {
                    ThemeBuilder.instance.handleTheme(true, true);
                }

                if (Alrenix.Module.Character.CharacterSelect.instance)
                {
                    Alrenix.Module.Character.CharacterSelect.instance.RefreshCharacter();
                }
            }

            Singleton<Alrenix.Module.Character.CharacterManager>.Instance.UnlockCharactersBasedOnUnlockRequirements();

            if (CharacterUnlockPopup.instance)
            {
                // The first Open, from Start, clears the prompt queue instead of prompting. Each
                // later Open shows at most one unlock prompt.
                if (!firstOpen)
                {
                    Alrenix.Module.Character.CharacterItem characterUnlocked = CharacterUnlockPopup.instance.GetNextUnlockedPrompt();
                    if (characterUnlocked != null)
                    {
                        // If the character also unlocks a theme, the theme popup instance shows
                        // the prompt instead of the character popup.
                        bool themeUnlocked = Singleton<ThemeManager>.Instance.UnlockThemeFromCharacter(characterUnlocked);

                        if (!themeUnlocked)
                        {
                            CharacterUnlockPopup.instance.OpenPrompt(characterUnlocked);
                        }
                        else
                        {
                            CharacterUnlockPopup.themeInstance.OpenPrompt(characterUnlocked);
                        }
                    }
                }
                else
                {
                    CharacterUnlockPopup.instance.ClearPromptQueue();
                }
            }
            firstOpen = false;
        }

        public void Close ()
        {
            // notify that the menu has closed
            GameEventManager.Instance.Notify("OnMenuClosed", new GameEventArgs(0));

            // Input to the menu is blocked during the closing animation; DoClose and CancelClose
            // turn it back on.
            canvasGroup.blocksRaycasts = false;

            // Resets the toggle state so the next OpenCloseMainMenu call plays its animations
            // forward.
            openMainMenu = false;
            
            // The delay matches the longest tween, e.g. durations of 0.3 and 0.5 give a DoClose
            // after 0.5 s; with no tweens it stays 0.
            float longestDuration = 0;
            foreach (DG.Tweening.DOTweenAnimation tran in GetComponentsInChildren<DG.Tweening.DOTweenAnimation>())
            {
                longestDuration = Mathf.Max(longestDuration, tran.duration);
                tran.DOPlayBackwards();
            }

            // Invoked by name, and CancelClose cancels it by that same string, so both must change
            // together.
            Invoke("DoClose", longestDuration);
        }

        private void DoClose ()
        {
            isOpen = false;
            gameObject.SetActive(false);
            canvasGroup.blocksRaycasts = true;

            // Objects in enableOnClose come back only when a game is in progress.
            if (GameManager.instance.gameStarted)
            {
                foreach (GameObject g in enableOnClose)
                {
                    g.SetActive(true);
                }
            }
        }

        void CancelClose ()
        {
            CancelInvoke("DoClose");
            canvasGroup.blocksRaycasts = true;
        }

        public void DeleteSaves ()
        {
            // This wipes every PlayerPrefs key, including the scores Open displays.
            PlayerPrefs.DeleteAll();
            Alrenix.Framework.Saving.SaveManager.DeleteAndStopSaving();
        }

        public void OpenCloseMainMenu ()
        {
            // When the menu is closed the animations restart forward. When it is open they jump to
            // their end, then play backwards from there.
            if (!openMainMenu)
            {
                foreach (DG.Tweening.DOTweenAnimation tran in openMainMenuAnimations)
                {
                    tran.DORestart();
                }
            }
            else
            {
                foreach (DG.Tweening.DOTweenAnimation tran in openMainMenuAnimations)
                {
                    tran.DOComplete();
                    tran.DOPlayBackwards();
                }
            }
            openMainMenu = !openMainMenu;
        }

        public void OnTitlePress ()
        {
            // The debug tap goes through only when an Ad singleton instance already exists.
            if (Singleton<Alrenix.StackJump.Ads.Ad>.InstanceExists())
            {
                Singleton<Alrenix.StackJump.Ads.Ad>.Instance.DebugTap();
            }
        }

        public void OpenCharacterMenu ()
        {
            // With theme selection enabled, the character button opens the combined theme menu
            // instead of the plain character menu.
            if (GameManager.instance.enableThemeSelection)
            {
                CharacterThemeMenu.instance.OpenMenu();
            }
            else
            {
                CharacterMenu.instance.OpenMenu();
            }
        }
    }
}
