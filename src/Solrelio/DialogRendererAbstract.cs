using UnityEngine;

namespace Solrelio
{
	/// <summary>
	/// A dialog under Canvases/DialogCanvas; DialogManager shows each queued param on the renderer
	/// whose layer matches, once that renderer is not active.
	/// </summary>
	public abstract class DialogRendererAbstract : MonoBehaviour
	{
		public string layer;
		public bool isActive;

		public abstract void show(DialogParamAbstact p);

		public virtual void hide()
		{
			isActive = false;
			gameObject.SetActive(false);
		}
	}
}
