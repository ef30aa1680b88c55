using System;
using System.Collections;
using UnityEngine;

/// <summary>The scene's helper for delayed calls: wait(seconds, callback) calls back once, seconds later.</summary>
public class UtilManager : ManagerBase<UtilManager>
{
	public void wait(float seconds, Action callback)
	{
		StartCoroutine(waitRoutine(seconds, callback));
	}

	IEnumerator waitRoutine(float seconds, Action callback)
	{
		yield return new WaitForSeconds(seconds);
		callback();
	}
}
