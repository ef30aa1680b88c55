using UnityEngine;

namespace Tack
{
	/// <summary>
	/// A MonoBehaviour with one instance per scene: Instance finds it on first use, or makes it on a new
	/// GameObject named after T when the scene has none.
	/// </summary>
	public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
	{
		static T instance;

		public static T Instance
		{
			get
			{
				// A destroyed instance compares equal to null, so the next scene's one is found again.
				if (instance == null)
				{
					instance = FindObjectOfType<T>();
					if (instance == null)
					{
						instance = new GameObject(typeof(T).Name).AddComponent<T>();
					}
				}
				return instance;
			}
		}
	}
}
