using System;
using UnityEngine;

/// <summary>The scene's helper for delayed calls: the same wait as GameUtil's.</summary>
public class UtilManager : ManagerBase<UtilManager>
{
	public void wait(float seconds, Action callback)
	{
		GameUtil.Instance.wait(seconds, callback);
	}
}
