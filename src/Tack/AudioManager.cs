using UnityEngine;

/// <summary>Plays sound effects by name.</summary>
public class AudioManager
{
	static AudioManager instance;

	public static AudioManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new AudioManager();
			}
			return instance;
		}
	}

	public void PlaySe(string name)
	{
		// No sound device here; the sound is printed.
		System.Console.Out.WriteLine("[sound] " + name);
	}
}
