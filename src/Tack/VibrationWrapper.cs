using UnityEngine;

/// <summary>A short vibration of the given strength, only while the player has vibration on.</summary>
public static class VibrationWrapper
{
	public static void impact(int strength)
	{
		if (!SaveWrapper.getBool(KeyDefine.VIBRATION_ON))
		{
			return;
		}
		// The device has no vibrator here; the vibration is printed.
		System.Console.Out.WriteLine("[vibration] " + strength);
	}
}
