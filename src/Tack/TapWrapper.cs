using UnityEngine;

/// <summary>The pointer (primary mouse button or the first finger) for the game's input code.</summary>
public static class TapWrapper
{
	public static bool getMouseButton()
	{
		return Input.GetMouseButton(0);
	}

	public static bool getMouseButtonDown()
	{
		return Input.GetMouseButtonDown(0);
	}

	public static bool getMouseButtonUp()
	{
		return Input.GetMouseButtonUp(0);
	}

	public static Vector3 getMousePosition()
	{
		return Input.mousePosition;
	}

	/// <summary>Fingers on the screen (0 with a mouse).</summary>
	public static int getFingerCount()
	{
		return Input.touchCount;
	}
}
