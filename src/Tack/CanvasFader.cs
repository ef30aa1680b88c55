using UnityEngine;

namespace Tack.Scripting
{
	/// <summary>
	/// Fades a UI object with everything under it (its CanvasGroup) in from transparent or out to transparent over a
	/// duration on the frame clock. A faded-out object no longer takes clicks; a fading-in one takes them again.
	/// </summary>
	public class CanvasFader : MonoBehaviour
	{
		CanvasGroup group;
		float from;
		float to;
		float duration;
		float time;
		bool running;

		public static void Begin(GameObject target, bool isFadeOut, float duration)
		{
			CanvasFader fader = target.GetComponent<CanvasFader>();
			if (fader == null)
			{
				fader = target.AddComponent<CanvasFader>();
			}
			fader.begin(isFadeOut, duration);
		}

		void begin(bool isFadeOut, float duration)
		{
			group = GetComponent<CanvasGroup>();
			if (group == null)
			{
				group = gameObject.AddComponent<CanvasGroup>();
			}
			from = isFadeOut ? 1f : 0f;
			to = isFadeOut ? 0f : 1f;
			this.duration = duration;
			time = 0f;
			group.interactable = !isFadeOut;
			group.blocksRaycasts = !isFadeOut;
			running = duration > 0f;
			group.alpha = running ? from : to;
		}

		void Update()
		{
			if (!running)
			{
				return;
			}
			time += Time.deltaTime;
			if (time >= duration)
			{
				group.alpha = to;
				running = false;
				return;
			}
			group.alpha = Mathf.Lerp(from, to, time / duration);
		}
	}
}
