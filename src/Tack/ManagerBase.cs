using UnityEngine;

/// <summary>
/// Base of the scene managers: ManagerBase&lt;T&gt;.i is the manager of type T in the scene, found on first use
/// (or made on a new GameObject named after T when the scene has none), so it can be used before T's own Awake ran.
/// </summary>
public class ManagerBase<T> : Tack.SingletonMonoBehaviour<T> where T : MonoBehaviour
{
	public static T i
	{
		get
		{
			return Instance;
		}
	}
}
