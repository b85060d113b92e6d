/*
 * Wraps ES2 storage, with a switch that turns off all further saves after wiping the default save
 * file.
 */
namespace Alrenix.Framework.Saving
{
	public static class SaveManager
	{
		static bool stopped;

		public static bool Exists(string key)
		{
			return ES2.Exists(key);
		}

		public static T Load<T>(string key)
		{
			return ES2.Load<T>(key);
		}

		public static void Save<T>(T value, string key)
		{
			// After DeleteAndStopSaving, saves are dropped without error, while Exists and Load
			// still work.
			if (!stopped)
			{
				ES2.Save(value, key);
			}
		}

		public static void DeleteAndStopSaving()
		{
			ES2.DeleteDefaultFile();
			stopped = true;
		}
	}
}
