/*
 * Named publish-subscribe hub: handlers are kept per event name in subscription order, and
 * notifying calls each one with the manager as sender and the same args object.
 */
using System;
using System.Collections.Generic;
using Alrenix.Framework.Utility;

namespace Alrenix.Framework.Events
{
	public delegate void GameEventHandler(object sender, GameEventArgs args);

	public class GameEventManager : SingletonClass<GameEventManager>
	{
		readonly Dictionary<string, List<GameEventHandler>> handlers = new Dictionary<string, List<GameEventHandler>>();

		public void Subscribe(string name, GameEventHandler handler)
		{
			if (!handlers.TryGetValue(name, out List<GameEventHandler> list))
			{
				// The list is created on the first subscription to a name.
				handlers[name] = list = new List<GameEventHandler>();
			}
			// No duplicate check: a handler subscribed twice runs twice.
			list.Add(handler);
		}

		public void Unsubscribe(string name, GameEventHandler handler)
		{
			if (handlers.TryGetValue(name, out List<GameEventHandler> list))
			{
				// List.Remove drops only the first matching entry; unknown names or handlers are
				// ignored.
				list.Remove(handler);
			}
		}

		public void Notify(string name, GameEventArgs args)
		{
			NotifyWithPriority(name, args, false);
		}

		// With priority the latest subscribers are told first.
		public void NotifyWithPriority(string name, GameEventArgs args, bool priority)
		{
			if (!handlers.TryGetValue(name, out List<GameEventHandler> list))
			{
				// Notifying a name nobody subscribed to does nothing.
				return;
			}
			// The loop runs over a copy, so handlers may subscribe or unsubscribe during a notify;
			// the change applies from the next notify.
			GameEventHandler[] copy = list.ToArray();
			if (priority)
			{
				Array.Reverse(copy);
			}
			foreach (GameEventHandler handler in copy)
			{
				handler(this, args);
			}
		}
	}
}
