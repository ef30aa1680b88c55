using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// The game's texts by key in the current language, read from the strings file Resources/Strings/strings
/// (key → language id → text). A language without an entry for a key gets the English text.
/// </summary>
public class StringManager
{
	const string FILE = "Strings/strings";
	const string FALLBACK_LANG = "en";

	static StringManager instance;

	public static StringManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new StringManager();
			}
			return instance;
		}
	}

	Dictionary<string, Dictionary<string, string>> table;
	string lang;

	StringManager()
	{
		var asset = Resources.Load<TextAsset>(FILE);
		table = JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(asset.text);
		lang = GameUtil.getLang();
	}

	/// <summary>Takes the language again (the saved choice, else the system's), after the player changed it.</summary>
	public static void refreshLang()
	{
		Instance.lang = GameUtil.getLang();
	}

	/// <summary>The text of the key with {0}, {1}, … replaced by the arguments; the key itself when the file lacks it.</summary>
	public string get(string key, params string[] args)
	{
		string text = key;
		Dictionary<string, string> entry;
		if (table.TryGetValue(key, out entry))
		{
			if (!entry.TryGetValue(lang, out text))
			{
				entry.TryGetValue(FALLBACK_LANG, out text);
			}
		}
		for (int n = 0; n < args.Length; n++)
		{
			text = text.Replace("{" + n + "}", args[n]);
		}
		return text;
	}
}
