/*
 * Keeps five named integer stats and loads each from its "Stat"+name key at Awake. Run, jump and
 * perfect-jump events add their first argument to their totals, and "UpdateScore" keeps the
 * highest score as BestScore. Changes reach storage only when SaveAllStatsAsyncDelay is called.
 */
using System.Collections.Generic;
using Alrenix.Framework.Events;
using Alrenix.Framework.Saving;
using Alrenix.Framework.Utility;
using UnityEngine;

namespace Alrenix.Framework.Stats
{
	public class StatManager : Singleton<StatManager>
	{
		public List<Stat> stats = new List<Stat>
		{
			new Stat("TotalRuns"), new Stat("TotalJumps"), new Stat("TotalPerfectJumps"), new Stat("BestScore"), new Stat("DaysPlayedInARow")
		};

		void Awake()
		{
			foreach (Stat s in stats)
			{
				if (SaveManager.Exists("Stat" + s.name))
				{
					s.value = SaveManager.Load<int>("Stat" + s.name);
				}
			}
			GameEventManager events = SingletonClass<GameEventManager>.Instance;
			events.Subscribe("UpdateRuns", (sender, args) => Add("TotalRuns", args));
			events.Subscribe("UpdateJumps", (sender, args) => Add("TotalJumps", args));
			events.Subscribe("UpdatePerfectJumps", (sender, args) => Add("TotalPerfectJumps", args));
			events.Subscribe("UpdateScore", (sender, args) =>
			{
				Stat best = GetStatFromName("BestScore");
				// Keeps the maximum: best 12 and a new score of 9 leave 12.
				best.value = Mathf.Max(best.value, (int)args.GetArg(0));
			});
		}

		void Add(string name, GameEventArgs args)
		{
			GetStatFromName(name).value += (int)args.GetArg(0);
		}

		public Stat GetStatFromName(string name)
		{
			// Returns null for an unknown name, so Add or GetValue on that result throws.
			return stats.Find(s => s.name == name);
		}

		public Stat GetStatValue(string name)
		{
			return GetStatFromName(name);
		}

		public void SaveAllStatsAsyncDelay(float seconds)
		{
			// Invoke looks the method up by its name string, so renaming SaveAllStats breaks this
			// without a compile error; each call schedules a separate save.
			Invoke("SaveAllStats", seconds);
		}

		void SaveAllStats()
		{
			foreach (Stat s in stats)
			{
				SaveManager.Save(s.value, "Stat" + s.name);
			}
		}
	}
}
