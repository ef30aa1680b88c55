// Settings of the host: the game, the script, the save folder and the device (network, platform, language, screen).
using System;
using UnityEngine;

public class HostOptions
{
	public string game = "lanlemex";
	public string script;
	public string saves;
	public bool online = true;
	public RuntimePlatform platform = RuntimePlatform.IPhonePlayer;
	public SystemLanguage language = SystemLanguage.English;
	public int width = 750, height = 1334;
	public bool verbose;

	/// <summary>
	/// Arguments are read in order: a game name sets the game, a flag with a value takes the next
	/// argument, and any other word becomes the script, a later one replacing an earlier.
	/// </summary>
	public static HostOptions Parse(string[] args)
	{
		var o = new HostOptions();
		for (int i = 0; i < args.Length; i++)
		{
			switch (args[i])
			{
				case "lanlemex": case "solrelio": case "panel": o.game = args[i]; break;
				case "--saves": o.saves = args[++i]; break;
				case "--offline": o.online = false; break;
				case "--verbose": o.verbose = true; break;
				case "--platform": o.platform = Enum.Parse<RuntimePlatform>(args[++i]); break;
				case "--lang": o.language = Enum.Parse<SystemLanguage>(args[++i]); break;
				case "--screen":
					// '--screen 1080x1920' gives width 1080 and height 1920.
					var wh = args[++i].Split('x');
					o.width = int.Parse(wh[0]); o.height = int.Parse(wh[1]);
					break;
				default: o.script = args[i]; break;
			}
		}
		// Without --saves the folder is per game, as saves/solrelio.
		if (o.saves == null) o.saves = System.IO.Path.Combine("saves", o.game);
		return o;
	}
}
