/*
 * Lets several listeners compete for the Escape key. On each key-down, every OnBackButton
 * subscriber is notified and may claim the press through SetPriority, and only the handler that
 * won is then called.
 */
using Alrenix.Framework.Events;
using Alrenix.Framework.Utility;
using UnityEngine;

namespace Alrenix.Framework.Platform
{
	public class BackButton : MonoBehaviour
	{
		public const string OnBackButton = "OnBackButton";

		public enum Priority
		{
			None,
			MainMenu,
			Popup
		}

		static Priority claimed;
		static GameEventHandler claimedHandler;

		// Called by OnBackButton handlers: the highest priority claimed during the notify wins.
		public static void SetPriority(Priority priority, GameEventHandler handler)
		{
			// The first claim always wins, and later ones need a strictly higher priority; a tie
			// keeps the earlier claim.
			if (claimedHandler == null || priority > claimed)
			{
				claimed = priority;
				claimedHandler = handler;
			}
		}

		void Update()
		{
			if (!Input.GetKeyDown(KeyCode.Escape))
			{
				return;
			}
			// Cleared before notifying, so a claim made outside a notify does not carry into this
			// press.
			claimedHandler = null;
			GameEventArgs args = new GameEventArgs();
			SingletonClass<GameEventManager>.Instance.Notify(OnBackButton, args);
			// Read and cleared before the call, so nothing carries over to the next press.
			GameEventHandler handler = claimedHandler;
			claimedHandler = null;
			if (handler != null)
			{
				handler(this, args);
			}
		}
	}
}
