/*
 * Shows a count on a balloon; a negative count hides the first child frame, though the label text
 * is still set.
 */
namespace Solrelio.UIModule{
	using UnityEngine;
	using UnityEngine.UI;

	public class BalloonCanvas : MonoBehaviour
	{
		public Text countLabel;

		public void setCount(int count)
		{
			Transform frame = this.transform.GetChild(0);
			var go = frame.gameObject;
			if (count < 0)
			{
				go.SetActive(false);
			}
			else
			{
				go.SetActive(true);
			}

			countLabel.text = count.ToString();
		}
	}
}
