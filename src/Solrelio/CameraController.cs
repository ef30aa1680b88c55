/*
 * Moves the camera toward a target each frame and lets the user pan it with the mouse. An
 * "onGesture" notification starts a drag: the current target is saved and cleared so following
 * stops. The camera then moves with the mouse until the button is released, when the saved target
 * is restored. The "Vertical" axis changes the orthographic size every frame in either mode.
 */
using UnityEngine;

namespace Solrelio {
	public class CameraController : MonoBehaviour {

		public GameObject target;
		private GameObject _prevTarget;
		private float speed = 1;

		Vector2 mouseInitPosition;

		public enum Faze{
			NONE,
			DRAG,
			NO
		}

		public Faze faze;

		void Awake () {
			NotificationCenter.DefaultCenter.AddObserver (this, "onGesture");
		}

		// Use this for initialization
		void Start () {
			if (target != null) {
				var newPos = target.transform.position;
				// Only x and y come from the target; z is always fixed at -10.
				newPos.z = -10;
				transform.position = newPos;
			}
		}
	
		// Update is called once per frame
		void Update () {
			drag ();
			if (target != null) {
				var newPos = target.transform.position;
				newPos.z = -10;
				// Lerp covers a fraction of the remaining gap each frame: with speed 1 and
				// deltaTime 0.016, that is 1.6%.
				transform.position = Vector3.Lerp (transform.position, newPos, speed * Time.deltaTime);
			}
		}

		void drag () {
			switch (faze) {
			case Faze.NONE:
				
				break;

			case Faze.DRAG:
				// Releasing the button ends the drag and restores the target saved in onGesture.
				if (Input.GetMouseButton (0) == false) {
					faze = Faze.NONE;
					target = _prevTarget;
					return;
				}

				Vector2 mousePosMain = (Vector2)Camera.main.ScreenToWorldPoint (Input.mousePosition);
				// The offset from the press point is subtracted, so the camera moves opposite to
				// the pointer.
				Vector2 mouseVec = mousePosMain - mouseInitPosition;

				Vector3 targetPosition = transform.position;

				targetPosition.x -= mouseVec.x;
				targetPosition.y -= mouseVec.y;
				transform.position = targetPosition;

				break;
			}

			float v = getVertical ();
			if (v > 0 && GetComponent<Camera> ().orthographicSize > 0.5F) {
				// Each frame the axis is held changes the size by 0.5; positive input zooms in, down
				// to a size of 0.5.
				GetComponent<Camera> ().orthographicSize -= 0.5F;
			}

			if (v < 0) {
				GetComponent<Camera> ().orthographicSize += 0.5F;
			}
		}

		void onGesture (NotificationCenter.Notification n) {
			// During a drag, further gestures are ignored so that _prevTarget is not overwritten
			// with the null target.
			if (faze != Faze.NONE) {
				return;
			}

			mouseInitPosition = (Vector2)Camera.main.ScreenToWorldPoint (Input.mousePosition);

			_prevTarget = target;

			target = null;

			faze = Faze.DRAG;
		}

		float getVertical () {
			return Input.GetAxisRaw ("Vertical");
		}
	}
}
