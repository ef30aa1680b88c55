using UnityEngine;
using UnityEngine.SceneManagement;

namespace Lanlemex.UIModule
{
	/// <summary>
	/// The first scene: once the privacy policy is agreed it goes on to the main scene, else it shows the dialog.
	/// </summary>
	public class Agreement : MonoBehaviour
	{
		public const string MAIN_SCENE_NAME = "Main";

		public UIPolicyDialog dialog;

		void Start ()
		{
			if (SaveWrapper.getBool(KeyDefine.IS_AGREED_POLICY)) {
				SceneManager.LoadScene (MAIN_SCENE_NAME);
				return;
			}
			dialog.show ();
		}
	}
}
