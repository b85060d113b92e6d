/*
 * A named integer stat; GetValue converts it to T through Convert.ChangeType, such as to float.
 */
using System;

namespace Alrenix.Framework.Stats
{
	public class Stat
	{
		public string name;
		public int value;

		public Stat(string name)
		{
			this.name = name;
		}

		public T GetValue<T>()
		{
			return (T)Convert.ChangeType(value, typeof(T));
		}

		public void SetStatValue(int v)
		{
			value = v;
		}
	}
}
