/*
 * Shows a percentage as a filled bar and a floored text label. Awake registers for two
 * notifications and caches the child "Bar" image and "HarvestCountLabel" text. setProgress then
 * updates both, and show and hide toggle the whole object.
 */
using Tack;
using UnityEngine;
using UnityEngine.UI;

namespace Solrelio.UIModule{
	public class HarvestMeterUI : MonoBehaviour {

		RectTransform frame;
		Image bar;
		Text countLabel;

		Vector3 framePosition;

		static float MIN_AMOUNT = 0;
		static float MAX_AMOUNT = 1;

		float current_per;


		public HarvestMeterUI () {
		}

		void Awake () {
			NotificationCenter.DefaultCenter.AddObserver (this, "onHarvestAnimationEnd");

			NotificationCenter.DefaultCenter.AddObserver (this, "onUseMaterials");

			frame = transform.GetComponent<RectTransform> ();
			bar = transform.Find ("Bar").transform.GetComponent<Image> ();
			// The bar stays empty until setProgress is first called.
			bar.fillAmount = 0;

			countLabel = transform.Find ("HarvestCountLabel").transform.GetComponent<Text> ();

			framePosition = frame.localPosition;
		}

		void Start () {

		}

		void Update () {
		}

		void render () {
			current_per = 0.7f;

			GameUtil.Instance.wait (3f, () => {
				current_per = 0.1f;
			});
		}

		public void setProgress (float val) {
			// val is a percentage. For example, 150 becomes 1.5 and is clamped to 1, so the bar is
			// full, but the label still reads "150 %".
			current_per = val / 100;

			current_per = Mathf.Clamp (current_per, MIN_AMOUNT, MAX_AMOUNT);

			bar.fillAmount = current_per;
			countLabel.text = Mathf.Floor (val) + " %";

		}

		public void show () {
			gameObject.SetActive (true);
		}

		public void hide () {
			gameObject.SetActive (false);
		}
	}
}
