using System;
using Alrenix.Framework.Events;
using Alrenix.Framework.Stats;
using Alrenix.Framework.Utility;
using UnityEngine;
using UnityEngine.EventSystems;
using Alrenix.StackJump.UI;
using Alrenix.Module.Character;
using Alrenix.StackJump.Ads;
using System.Collections.Generic;
using Alrenix.StackJump.LevelManager;
using Alrenix.StackJump.Level;
using Alrenix.StackJump.Analytics;
using Alrenix.StackJump.Themes;

namespace Alrenix.StackJump.Gameplay
{
	/// <summary>
	/// This class sort of runs the level, controlling states of key elements.
	/// </summary>
	public class GameManager : MonoBehaviour
	{
		// This button is assigned in the inspector, and is treated as a Start button
		public UnityEngine.UI.Button startButton;

		// This refers to the player object, assigned through the inspector
		public GameObject playerGO;

		// Standard animation curve for falling platforms over time
		public AnimationCurve stackFallAnimation;

		public int theme = 1;

		public static GameManager instance;

		public float PerfectJumpPrecision = 0.025f;

		public bool platformsShouldFall;

		public bool stopOnCollision;

		public int endlessLevelNumber;

		[HideInInspector]
		public int levelNumber = 100;

		private bool firstRun = true;
		public bool firstOpen = true;
		private float gameStartedTime;
		[HideInInspector]
		public bool gameStarted;
		public float resetTime = 2f;
		public float reviveResetTime = 3f;
		public int currencyRangeMin = 5;
		public int currencyRangeMax = 8;
		[HideInInspector]
		public int currentPlatformsCount;
		public float currencyVerticalOffset = 2.5f;
		public int StartCurrency = 75;
		public float levelCompleteTime = 5f;
		public int levelCompleteReward = 20;
		private List<Level.Level> levels = new List<Level.Level>();
		public float interstitialMinTime = 30f;
		public int minRunsForInterstitial = 5;
		Rigidbody rb;
		List<PlatformValues> pValues;
		ChunksManager chunksManager;
		Vector3 cameraStartingPosition, playerStartingPosition;
		Quaternion playerStartingRotation, cameraStartingRotation;
		bool endlessMode;
		public GameObject currencyObject;

		public LevelSettings.GameMode gameMode;

		public GameObject fireworks;
		public bool clearedGame;
		private bool forceQuit;

		public bool enableScoreZones { get; set; }
		public bool enableFeverMode { get; set; }
		public float lastInterstitialTime;

		public bool enableSafeArea;

		[HideInInspector]
		public bool enableThemeSelection;

		void Awake()
		{
			Application.targetFrameRate = 60;

			instance = this;

			chunksManager = GetComponent<ChunksManager>();
		}

		void Start()
		{
#if UNITY_EDITOR
#else
			Debug.unityLogger.logEnabled = false;
#endif

			// Check to see if this is the first time the game is opened
			if (PlayerPrefs.GetInt("PPFirstTime", 1) == 1)
			{
				// Give the starting currency
				SingletonClass<GameEventManager>.Instance.Notify("UpdateCurrency", new GameEventArgs(StartCurrency, 492876847));

				PlayerPrefs.SetInt("PPFirstTime", 0);
				PlayerPrefs.Save();
				firstOpen = true;
			}

			else
			{
				firstOpen = false;
			}

            // Reference to the split test manager
            if (Singleton<SplitTestManager>.Instance.GetPlayerTestGroup("ThemeSelection").Equals("ThemeSelectionEnabled"))
            {
                enableThemeSelection = true;
            }

			CheckDates();

			if (endlessLevelNumber > 0)
			{
				levelNumber = endlessLevelNumber;
				endlessMode = true;
			}

			if (ES2.Exists("Levels"))
			{
				levels = ES2.LoadList<Level.Level>("Levels");
			}

			Physics.gravity = new Vector3(0, -35, 0);

			Debug.Log("Game manager initiated!");

			rb = playerGO.GetComponent<Rigidbody>();

            // These are the camera starting position, camera starting rotation, player starting position, player starting rotation
			cameraStartingPosition = Camera.main.transform.position;
			cameraStartingRotation = Camera.main.transform.rotation;
			playerStartingPosition = playerGO.transform.position;
			playerStartingRotation = playerGO.transform.rotation;

			Singleton<StatManager>.Instance.SaveAllStatsAsyncDelay(0f);

			Singleton<CharacterManager>.Instance.UnlockCharactersBasedOnUnlockRequirements();
		}

		void Update()
		{
			if (!gameStarted)
			{
				return;
			}

			HandleTouch();
		}

		void GameStartInit()
		{
			clearedGame = false;

			// Standard mode is the endless mode, isEndless checks to see if gameMode is Standard
			if (isEndless())
			{
				SingletonClass<GameEventManager>.Instance.Notify("OnGameStart", new GameEventArgs());
			}

            // Resetting for a new game, launching from the starting position
			ChunksManager.instance.Score = 0;
			currentPlatformsCount = 0;
			Player.Instance.transform.position = playerStartingPosition;
			Player.Instance.transform.rotation = playerStartingRotation;

			rb = Player.Instance.GetComponent<Rigidbody>();
			gameStartedTime = Time.fixedTime;
			chunksManager.InitValues(gameStartedTime);
			chunksManager.StartGame();
			rb.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;
			gameStarted = true;

			Player.Instance.StartGame();

			Singleton<SplitTestManager>.Instance.OnGameStarted();

			firstRun = false;
		}

		public void GameStart()
		{
			gameMode = LevelSettings.GameMode.Standard;

			GameStartInit();

			Camera.main.GetComponent<CameraFollow>().StartAnimationFromCurrentPosition("toGameplay");
			AudioController.ResetPitch("Perfect");
			UpdateTimeScale();
		}

		public void GameStartLevel()
		{
			LevelManager.LevelManager.instance.StartGameWithLevelSettings();

			GameStartInit();

			UpdateTimeScale();
		}

		public void GameStartLevel(LevelSettings.LevelCategory category, LevelData data)
		{
			LevelManager.LevelManager.instance.StartGameWithLevelSettings(category, data);

			GameStartInit();

			UpdateTimeScale();
		}

		public void UpdateTimeScale(bool menu = false)
		{
			float timescale = 1;

			if (instance.gameMode == LevelSettings.GameMode.SlowMotion)
				timescale = LevelManager.LevelManager.instance.levelSettings.slowTimeScale;
			else if (instance.gameMode == LevelSettings.GameMode.HighSpeed)
				timescale = LevelManager.LevelManager.instance.levelSettings.fastTimeScale;
			
			if (timescale < 1)
				Time.fixedDeltaTime = timescale / 60;
			else
				Time.fixedDeltaTime = 1f / 60f;

			if (menu)
				timescale = 1;

			Time.timeScale = timescale;
		}
        public float GetTimeScaleMode()
        {
            if (instance.gameMode == LevelSettings.GameMode.SlowMotion)
            {
                return LevelManager.LevelManager.instance.levelSettings.slowTimeScale;
            }
            if (instance.gameMode == LevelSettings.GameMode.HighSpeed)
            {
                return LevelManager.LevelManager.instance.levelSettings.fastTimeScale;
            }
            else
            {
                return 1f;
            }
        }
        public float GetTimeMod()
        {
            return 1f / Time.timeScale;
        }

		void HandleTouch()
		{
			if (Input.GetMouseButtonDown(0) && !IsPointerOverUIObject())
			{
                Debug.LogFormat("Can Jump {0}", Player.Instance.canJump());

				if (Player.Instance.canJump())
				{
					Player.Instance.Jump();
				}
				else
				{
					Player.Instance.runTimer();
				}
			}
		}

		//Used to ensure any touches on UI objects are registered and halted before passing to World
		bool IsPointerOverUIObject()
		{
			PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);

			eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

			List<RaycastResult> results = new List<RaycastResult>();

			EventSystem.current.RaycastAll(eventDataCurrentPosition, results);

			return results.Count > 0;
		}

		public void unhideButton()
		{
			Invoke("doReset", resetTime);
		}

		void doReset()
		{
			if (!clearedGame && !isEndless() && !forceQuit)
			{
				chunksManager.DoReset();

				Invoke("restartLevel", 0.01f);
			}
			else if (interstitialCheck())
			{
				Invoke("delayedReset", 1.0f);
				Invoke("doInterstitialCheck", 0.5f);
			}
			else
			{
				delayedReset();
			}
		}

		void delayedReset()
		{
			clearedGame = false;
			forceQuit = false;

			chunksManager.DoReset();

			CameraFollow.instance.resetDistance();

			SingletonClass<GameEventManager>.Instance.NotifyWithPriority("OnGameEnd", new GameEventArgs(1), true);

			if (Singleton<ScoreIndicatorManager>.InstanceExists())
			{
				Singleton<ScoreIndicatorManager>.Instance.OnEnd();
			}
		}

		bool interstitialCheck()
		{
			int intRunStat = Singleton<StatManager>.Instance.GetStatValue("TotalRuns").GetValue<int>();
			float timeNow = Time.time;
			return intRunStat >= minRunsForInterstitial && timeNow - lastInterstitialTime >= interstitialMinTime && Singleton<Ad>.Instance.AdStatus.InterstitialLoaded && Singleton<Ad>.Instance.AdsEnabled;
		}

		void doInterstitialCheck()
		{
			float timeNow = Time.time;
			if (timeNow - lastInterstitialTime >= interstitialMinTime && Singleton<Ad>.Instance.AdStatus.InterstitialLoaded && Singleton<Ad>.Instance.AdsEnabled)
			{
				lastInterstitialTime = Time.time;
				Singleton<Ad>.Instance.PlayInterstitialAd();

				if (Singleton<Ad>.Instance.AdsEnabled)
				{
					Singleton<LoadingIndicatorController>.Instance.ShowIndicator();

					MoPubManager.onInterstitialShownEvent += InterstitialFinished;
					MoPubManager.onInterstitialExpiredEvent += InterstitialFinished;
					MoPubManager.onInterstitialFailedEvent += InterstitialFinished;
					MoPubManager.onInterstitialFailedEvent += InterstitialFinished;
					MoPubManager.onInterstitialDismissedEvent += InterstitialFinished;
				}
			}
		}

		void InterstitialFinished(string interstitial)
		{
			MoPubManager.onInterstitialShownEvent -= InterstitialFinished;
			MoPubManager.onInterstitialFailedEvent -= InterstitialFinished;
			MoPubManager.onInterstitialDismissedEvent -= InterstitialFinished;
			MoPubManager.onInterstitialExpiredEvent -= InterstitialFinished;
			MoPubManager.onInterstitialFailedEvent -= InterstitialFinished;
			Singleton<LoadingIndicatorController>.Instance.HideIndicator();
		}

		void restartLevel()
		{
			if (CharacterMenu.instance.SelectRandomCharacter)
			{
				ThemeBuilder.instance.setCharacter(CharacterMenu.instance.GetRandomCharacter());
			}

			CameraFollow.instance.resetDistance();
			GameStartLevel();
		}

		public void SetFrozen (bool frozen)
        {
            chunksManager.SetFrozen(frozen);
        }

		public void GameOver(bool instant = false)
		{
			Player.Instance.DisablePlayer();

			gameStarted = false;

			chunksManager.GameOver();

			Singleton<SplitTestManager>.Instance.OnGameFinished(clearedGame, ChunksManager.instance.Score);

			if (isEndless())
			{
				if (instant)
				{
					instance.unhideButton();
				}
				else
				{
					Camera.main.GetComponent<CameraFollow>().moveOut(chunksManager.calculateContainerBoundsEndless(), 0f);
				}
			}
			else if (!clearedGame)
			{
				Bounds bounds = Player.Instance.GetComponentInChildren<SkinnedMeshRenderer>().bounds;

				// Expand the bounds so the camera moves out around the player
				bounds.Expand(2 * 4);

				Camera.main.GetComponent<CameraFollow>().moveOut(bounds, 0f);

				LevelManager.LevelManager.instance.SendLevelFailedAnalytics();
			}
			else
			{
				AudioController.Play(ThemeBuilder.ThemeString("theme{X}Cheer"));
			}

			// If Endless mode
			if (isEndless())
			{
                // Current score is the global score stored on ChunksManager
				int currentScore = ChunksManager.instance.Score;

                // High score of 0 is set if there is no current high score stored
				int highScore = PlayerPrefs.GetInt("PPHighScore", 0);
				if (currentScore > highScore)
				{
					highScore = currentScore;
				}
                
				int avgCount = PlayerPrefs.GetInt("PPAverageCount", 0);

                // The average score float defaults to zero if the game has not been played before
				float avgScore = PlayerPrefs.GetFloat("PPAverageScore", 0);

                // Fetch the stored time for today's score, defaulting to now
				string todayTimeString = PlayerPrefs.GetString("PPTodayTime", DateTime.Now.ToBinary().ToString());

				int todayScore = PlayerPrefs.GetInt("PPTodayScore", 0);

				DateTime todayTime = DateTime.FromBinary(Int64.Parse(todayTimeString));

				// A new day, or a better score today
				if ((todayTime.DayOfYear != DateTime.Now.DayOfYear || todayTime.Year != DateTime.Now.Year) || currentScore > todayScore)
				{
					PlayerPrefs.SetString("PPTodayTime", DateTime.Now.ToBinary().ToString());

					PlayerPrefs.SetInt("PPTodayScore", currentScore);

					ChunksManager.instance.todayScore = currentScore;
				}
				
				ChunksManager.instance.previousScore = currentScore;

				ChunksManager.instance.highScore = highScore;

                // Running average of all scores
				ChunksManager.instance.averageScore = (avgScore * avgCount + currentScore) / (avgCount + 1);
                
				PlayerPrefs.SetInt("PPScore", currentScore);
				PlayerPrefs.SetInt("PPHighScore", highScore);
				PlayerPrefs.SetInt("PPAverageCount", avgCount + 1);
				PlayerPrefs.SetFloat("PPAverageScore", ChunksManager.instance.averageScore);

                // Score analytics event, rounded to the nearest five
				GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Score:" + Mathf.RoundToInt(currentScore / 5f) * 5,currentScore);
                
				SingletonClass<GameEventManager>.Instance.Notify("UpdateJumps", new GameEventArgs(Player.Instance.jumpCount));

				SingletonClass<GameEventManager>.Instance.Notify("UpdatePerfectJumps", new GameEventArgs(Player.Instance.perfectJumpCount));

				SingletonClass<GameEventManager>.Instance.Notify("UpdateScore", new GameEventArgs(currentScore));

                SingletonClass<GameEventManager>.Instance.Notify("UpdateCurrency", new GameEventArgs(Player.Instance.currencyCount));

				SingletonClass<GameEventManager>.Instance.Notify("UpdateRuns", new GameEventArgs(1));

				SingletonClass<GameEventManager>.Instance.Notify("OnDeath", new GameEventArgs());

				int intRunStat = Singleton<StatManager>.Instance.GetStatValue("TotalRuns").GetValue<int>();
				Singleton<TenjinController>.Instance.RunCompleted(intRunStat);
                
				OnAddTotalRunCounter(intRunStat);

				Singleton<StatManager>.Instance.SaveAllStatsAsyncDelay(0.5f);

				Singleton<CharacterManager>.Instance.UnlockCharactersBasedOnUnlockRequirements();
			}

			UpdateTimeScale();

			PerfectJumpCounterUI.instance.Hide();           
		}

		void OnAddTotalRunCounter(int runStat)
		{
			switch (runStat)
			{
				case 1:
					GameAnalyticsSDK.GameAnalytics.NewDesignEvent("RunsPlayed:1");
					break;
				case 2:
					GameAnalyticsSDK.GameAnalytics.NewDesignEvent("RunsPlayed:2");
					break;
				case 5:
					GameAnalyticsSDK.GameAnalytics.NewDesignEvent("RunsPlayed:5");
					break;
				case 10:
					GameAnalyticsSDK.GameAnalytics.NewDesignEvent("RunsPlayed:10");
					break;
				case 25:
					GameAnalyticsSDK.GameAnalytics.NewDesignEvent("RunsPlayed:25");
					break;
				case 50:
					GameAnalyticsSDK.GameAnalytics.NewDesignEvent("RunsPlayed:50");
					break;
				case 100:
					GameAnalyticsSDK.GameAnalytics.NewDesignEvent("RunsPlayed:100");
					break;
				case 1000:
					GameAnalyticsSDK.GameAnalytics.NewDesignEvent("RunsPlayed:1000");
					break;
			}
		}

		public void runCompleted()
		{
			clearedGame = true;
			levelNumber++;
			ES2.Save(levelNumber, "CurrentLevel");

			Camera.main.GetComponent<CameraFollow>().moveOut(Player.Instance.GetComponentInChildren<SkinnedMeshRenderer>().bounds, levelCompleteTime);
			Player.Instance.RunFinished();
			GameOver();

			if (fireworks != null)
			{
				GameObject fworks = Instantiate(fireworks, Camera.main.transform);
				fworks.transform.localPosition = fireworks.transform.position;
			}

			AudioController.Play("ScoreIndicatorHighscore");

			if (CurrencyPanel.instance)
			{
				CurrencyPanel.instance.Show();
			}

			LevelManager.LevelManager.instance.ActiveLevelCompleted();

			Singleton<StatManager>.Instance.SaveAllStatsAsyncDelay(0.5f);
			Singleton<CharacterManager>.Instance.UnlockCharactersBasedOnUnlockRequirements();
		}

		public void exitRun()
		{
			CameraFollow.instance.StopAllCoroutines();
			CameraFollow.instance.movingOut = false;
			forceQuit = true;
			Player.Instance.DisablePlayer();
			gameStarted = false;
			Time.timeScale = 1.0f;

			chunksManager.GameOver();

			doReset();
		}

		public bool isGameStarted()
		{
			return gameStarted;
		}

		public bool isEndless()
		{
			return gameMode == LevelSettings.GameMode.Standard;
		}

		public void CheckDates()
		{
			int today = GetCurrentDay();

			// Day we last played
			int lastPlayed = PlayerPrefs.GetInt("DayPlayLast", 0);
			// Days played in a row
			int playCount = PlayerPrefs.GetInt("DayPlayCount", 1);

			// We played a number of days before yesterday?
			if (lastPlayed < (today - 1))
				playCount = 1;
			// We played yesterday!
			else if (lastPlayed == (today - 1))
				playCount++;

			// Something screwy
			if (lastPlayed > today)
				lastPlayed = today;

			if (Singleton<StatManager>.InstanceExists())
			{
				// We need to do this to prevent having to wait a frame for them to get set elsewhere.
				Singleton<StatManager>.Instance.GetStatFromName("DaysPlayedInARow").SetStatValue(playCount);
			}
			else
			{
				Debug.LogWarning("No stat manager found - stats may not be saved or processed!");
			}

			if (lastPlayed != today)
			{
				PlayerPrefs.SetInt("DayPlayLast", today);
				PlayerPrefs.SetInt("DayPlayCount", playCount);
			}
		}

		public int GetCurrentDay()
		{
			return (DateTime.Now - DateTime.MinValue).Days;
		}
	}
}
