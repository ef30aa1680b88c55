using UnityEngine;
using UnityEngine.UI;

namespace Lanlemex.UIModule
{
	/// <summary>
	/// Counts the number shown on this object's Text up or down to a target over a short time,
	/// with suffix written after it.
	/// </summary>
	public class ShowCountCycle : MonoBehaviour
	{
		const float DURATION = 0.5f;

		public string suffix = string.Empty;

		private Text label;
		private int shown;
		private int from;
		private int target;
		private float time;
		private bool counting;

		public void GetNext(int target)
		{
			this.from = this.shown;
			this.target = target;
			this.time = 0;
			this.counting = true;
		}

		void Update()
		{
			if (!this.counting)
			{
				return;
			}
			this.time += Time.deltaTime;
			float t = Mathf.Clamp01(this.time / DURATION);
			this.shown = Mathf.RoundToInt(Mathf.Lerp(this.from, this.target, t));
			if (t >= 1f)
			{
				this.shown = this.target;
				this.counting = false;
			}
			if (this.label == null)
			{
				this.label = GetComponent<Text>();
			}
			this.label.text = this.shown.ToString() + this.suffix;
		}
	}
}
