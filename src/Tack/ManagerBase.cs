using UnityEngine;

/// <summary>
/// Base of the scene managers: ManagerBase&lt;T&gt;.i is the manager of type T in the scene, found on first use
/// (or made on a new GameObject named after T when the scene has none), so it can be used before T's own Awake ran.
/// </summary>
public class ManagerBase<T> : MonoBehaviour where T : MonoBehaviour
{
	static T instance;

	public static T i
	{
		get
		{
			// A destroyed manager compares equal to null, so the next scene's manager is found again.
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
