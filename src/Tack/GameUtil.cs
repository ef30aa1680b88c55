using System;
using System.Collections;
using UnityEngine;

/// <summary>Device facts (platform, network, screen, language) and a delayed call on the frame clock.</summary>
public class GameUtil : Tack.SingletonMonoBehaviour<GameUtil>
{
	public static bool isAndroid()
	{
		return Application.platform == RuntimePlatform.Android;
	}

	public static bool isIOS()
	{
		return Application.platform == RuntimePlatform.IPhonePlayer;
	}

	public static bool isEditor()
	{
		return Application.platform == RuntimePlatform.OSXEditor
			|| Application.platform == RuntimePlatform.WindowsEditor
			|| Application.platform == RuntimePlatform.LinuxEditor;
	}

	public static bool isNetworkOnline()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	/// <summary>A screen at least twice as tall as wide (for example 1125 x 2436).</summary>
	public static bool isVerticalLongDevice()
	{
		return (float)Screen.height / Screen.width >= 2.0f;
	}

	/// <summary>The language id the player chose (KeyDefine.SELECTED_LANG), else "ja" on a Japanese system, else "en".</summary>
	public static string getLang()
	{
		string lang = SaveWrapper.getString(KeyDefine.SELECTED_LANG);
		if (!string.IsNullOrEmpty(lang))
		{
			return lang;
		}
		if (Application.systemLanguage == SystemLanguage.Japanese)
		{
			return "ja";
		}
		return "en";
	}

	/// <summary>Calls callback once, seconds later.</summary>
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
