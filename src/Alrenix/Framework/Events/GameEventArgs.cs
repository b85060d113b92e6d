/*
 * Carries an event's positional arguments; GetArg returns one as given, and an index out of range
 * throws.
 */
using System;

namespace Alrenix.Framework.Events
{
	public class GameEventArgs : EventArgs
	{
		readonly object[] args;

		public GameEventArgs(params object[] args)
		{
			this.args = args;
		}

		public object GetArg(int i)
		{
			return args[i];
		}
	}
}
