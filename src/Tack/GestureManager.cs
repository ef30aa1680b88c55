using System.Collections;
using UnityEngine;

/// <summary>
/// Turns the pointer into gestures and posts "onGesture" with data "type" (TYPE) and "gameObject" (the object whose
/// 2D collider is under the pointer where the press began, or null). A press held for HOLD_TIME or moved more than
/// HOLD_DISTANCE pixels posts HOLD at once, while still pressed; a press released before that posts TAP.
/// </summary>
public class GestureManager : MonoBehaviour
{
	public enum TYPE
	{
		TAP,
		HOLD,
	}

	const float HOLD_TIME = 0.2f;
	const float HOLD_DISTANCE = 10f;

	bool pressing;
	bool holding;
	float pressTime;
	Vector3 pressPosition;
	GameObject pressObject;

	void Update()
	{
		if (TapWrapper.getMouseButtonDown())
		{
			pressing = true;
			holding = false;
			pressTime = 0f;
			pressPosition = TapWrapper.getMousePosition();
			pressObject = objectAt(pressPosition);
			return;
		}

		if (!pressing)
		{
			return;
		}

		if (TapWrapper.getMouseButton())
		{
			pressTime += Time.deltaTime;
			bool moved = (TapWrapper.getMousePosition() - pressPosition).magnitude > HOLD_DISTANCE;
			if (!holding && (pressTime >= HOLD_TIME || moved))
			{
				holding = true;
				post(TYPE.HOLD);
			}
			return;
		}

		pressing = false;
		if (!holding)
		{
			post(TYPE.TAP);
		}
	}

	GameObject objectAt(Vector3 screenPosition)
	{
		Vector2 worldPosition = Camera.main.ScreenToWorldPoint(screenPosition);
		Collider2D hit = Physics2D.OverlapPoint(worldPosition);
		if (hit == null)
		{
			return null;
		}
		return hit.gameObject;
	}

	void post(TYPE type)
	{
		var data = new Hashtable();
		data["type"] = type;
		data["gameObject"] = pressObject;
		NotificationCenter.DefaultCenter.PostNotification(this, "onGesture", data);
	}
}
