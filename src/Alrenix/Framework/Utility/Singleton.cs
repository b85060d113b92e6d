/*
 * Gives each MonoBehaviour type one reachable instance: Instance returns the cached component,
 * else the first one in the scene, else a new GameObject with T added.
 */
using UnityEngine;

namespace Alrenix.Framework.Utility
{
	public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		static T instance;

		public static T Instance
		{
			get
			{
				if (!InstanceExists())
				{
					instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
				return instance;
			}
		}

		public static bool InstanceExists()
		{
			// Unity's null test, so a destroyed instance is looked up again.
			if (!instance)
			{
				instance = FindObjectOfType<T>();
			}
			return instance;
		}
	}
}
