/*
 * Runs the stack on a timeline rather than physics. Update queues platforms with arrival times,
 * and when one arrives it ends the run if the player is on the ground; otherwise it lands the
 * player one platform higher, counts the score, perfect jumps and currency, and completes the
 * level once enough platforms have arrived outside endless mode. InitValues then StartGame
 * prepares a run, and SetFrozen shifts every pending time by the length of a pause.
 */
using System.Collections.Generic;
using Alrenix.Framework.Events;
using Alrenix.Framework.Utility;
using UnityEngine;

namespace Alrenix.StackJump.Gameplay
{
	// Platforms spawn every spawnInterval and reach the player travelTime later (no physics).
	public class ChunksManager : MonoBehaviour
	{
		public static ChunksManager instance;
		public int Score, todayScore, previousScore, highScore;
		public float averageScore;
		public float spawnInterval = 1.5f;
		public float travelTime = 1.5f;
		public float platformHeight = 1f;
		public float platformSize = 3f;
		public List<PlatformValues> platforms = new List<PlatformValues>();
		bool running, frozen;
		float nextSpawnTime, frozenAt;
		int spawned, nextCurrency;
		Vector3 basePosition;

		public float nextArrivalTime
		{
			// With no platform queued, the next arrival is the next spawn plus its travel time.
			get { return platforms.Count > 0 ? platforms[0].arrivalTime : nextSpawnTime + travelTime; }
		}

		public float timeToNextArrival
		{
			get { return nextArrivalTime - Time.time; }
		}

		void Awake()
		{
			instance = this;
		}

		public void InitValues(float startedTime)
		{
			platforms.Clear();
			frozen = false;
			spawned = 0;
			// The first currency platform is one gap in, counted from the first spawn.
			nextCurrency = NextCurrencyGap();
		}

		public void StartGame()
		{
			basePosition = Player.Instance.transform.position;
			nextSpawnTime = Time.time;
			running = true;
		}

		int NextCurrencyGap()
		{
			// Random.Range on ints excludes its maximum, so the +1 makes it inclusive: min 3 and
			// max 5 give 3, 4 or 5.
			return Random.Range(GameManager.instance.currencyRangeMin, GameManager.instance.currencyRangeMax + 1);
		}

		void Update()
		{
			if (!running || frozen)
			{
				return;
			}

			// A loop, not a single test, so a long frame spawns every missed platform; times build
			// on nextSpawnTime, not the current time, so the spacing does not drift.
			while (Time.time >= nextSpawnTime)
			{
				// With a gap of 4, the fourth platform carries currency and the next one is one
				// more gap later.
				bool currency = ++spawned == nextCurrency;
				if (currency)
				{
					nextCurrency += NextCurrencyGap();
				}
				platforms.Add(new PlatformValues { arrivalTime = nextSpawnTime + travelTime, hasCurrency = currency });
				nextSpawnTime += spawnInterval;
			}

			// running is checked again on each pass, so arrivals stop once it is cleared, as this
			// class's GameOver does.
			while (running && platforms.Count > 0 && Time.time >= platforms[0].arrivalTime)
			{
				PlatformValues platform = platforms[0];
				platforms.RemoveAt(0);
				Arrive(platform);
			}
		}

		void Arrive(PlatformValues platform)
		{
			Player player = Player.Instance;
			GameManager gm = GameManager.instance;

			// Being on the ground when a platform arrives means the player did not jump over it,
			// which ends the run.
			if (player.grounded)
			{
				gm.GameOver();
				return;
			}

			// Ideal: the jump peaks as the platform arrives.
			bool perfect = Mathf.Abs(player.jumpStartTime - (platform.arrivalTime - player.jumpTime / 2f)) <= gm.PerfectJumpPrecision;
			// Landing resets the jump, so the player counts as grounded again at once.
			player.Land(platformHeight);
			Score++;
			gm.currentPlatformsCount++;

			// The ideal start is half a jump before arrival: arrival at 10 with jumpTime 0.6 gives
			// 9.7, so a jump at 9.75 is perfect when the precision is at least 0.05.
			if (perfect)
			{
				player.perfectJumpCount++;
				AudioController.Play("Perfect");
			}

			if (platform.hasCurrency)
			{
				player.currencyCount++;
				SingletonClass<GameEventManager>.Instance.Notify("OnCurrencyPickup", new GameEventArgs(1));
			}

			if (!gm.isEndless() && gm.currentPlatformsCount >= LevelManager.LevelManager.instance.activeLevel.platformCount)
			{
				gm.runCompleted();
			}
		}

		public void SetFrozen(bool freeze)
		{
			if (freeze == frozen)
			{
				return;
			}

			frozen = freeze;
			if (freeze)
			{
				frozenAt = Time.time;
				return;
			}

			// Frozen at 20 and unfrozen at 23 adds 3 seconds to the next spawn, the jump start and
			// every queued arrival, so a jump in mid-air resumes where it stopped.
			float pause = Time.time - frozenAt;
			nextSpawnTime += pause;
			Player.Instance.jumpStartTime += pause;
			foreach (PlatformValues platform in platforms)
			{
				platform.arrivalTime += pause;
			}
		}

		public void GameOver()
		{
			running = false;
		}

		public void DoReset()
		{
			running = false;
			platforms.Clear();
		}

		public Bounds calculateContainerBoundsEndless()
		{
			// At least one platform high, so the box is never flat: a score of 5 with height 1
			// gives a 5-tall box centred 2.5 above the start position.
			float height = Mathf.Max(Score, 1) * platformHeight;
			return new Bounds(basePosition + Vector3.up * (height / 2f), new Vector3(platformSize, height, platformSize));
		}
	}
}
