/*
 * Shows the policy agreement dialog. Awake finds the children by fixed paths, show re-renders
 * their localized texts and scales the container in, and hide scales it out before deactivating
 * the object. Accepting stores the agreement flag and loads the main scene, and the other buttons
 * open the privacy or terms URLs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using Lanlemex.UIModule;

namespace Lanlemex.UIModule
{
	public class UIPolicyDialog : MonoBehaviour
	{
			
		private Transform _container;
		private Transform _title;
		private Transform _message;
		private Transform _privacy;
		private Transform _tos;
		private Transform _accept;

		public UIPolicyDialog ()
		{
		}

		void Awake ()
		{
			// Find returns null for a path that does not exist, so the hierarchy must contain
			// these exact names.
			_container = transform.Find ("Container");
			_title = _container.Find ("TitleText");
			_message = _container.Find ("MessageText");
			_privacy = _container.Find ("PrivacyButton/Text");
			_tos = _container.Find ("ToSButton/Text");
			_accept = _container.Find ("AcceptButton/Text");
		}

		public void show ()
		{
			_container.gameObject.SetActive (true);
			render ();
			_show ();
		}

		public void hide ()
		{
			_hide ();
		}


		public void render ()
		{
			_title.GetComponent<TextStringReplacer>().render();
			_message.GetComponent<TextStringReplacer>().render();
			_privacy.GetComponent<TextStringReplacer>().render();
			_tos.GetComponent<TextStringReplacer>().render();
			_accept.GetComponent<TextStringReplacer>().render();
		}


		public void onButtonClick (GameObject buttonObj)
		{
			switch (buttonObj.name) {
			case "AcceptButton":
				// The flag is saved before the scene change, so the agreement outlasts the scene
				// load.
				SaveWrapper.setBool(KeyDefine.IS_AGREED_POLICY, true);
				SceneManager.LoadScene (Agreement.MAIN_SCENE_NAME);
				break;

			case "PrivacyButton":
				Application.OpenURL (Define.PRIVACY_URL);
				break;

			case "ToSButton":
				Application.OpenURL (Define.TOS_URL);
				break;
			}
		}

		
		private void _show ()
		{
			this.gameObject.SetActive (true);

			RectTransform rect = _container.GetComponent<RectTransform> ();

			// The container starts from zero scale each time, so the 0.2-second grow replays on
			// every show.
			rect.localScale = Vector3.zero;

			rect.DOScale (Vector3.one, 0.2f)
				.SetEase (Ease.Linear);
		}


		private void _hide ()
		{
			RectTransform rect = _container.GetComponent<RectTransform> ();

			rect.DOScale (Vector3.zero, 0.3f)
				.SetEase (Ease.InBack)
				.OnComplete (() => {
					// Deactivates the whole object, not just the container, once the 0.3-second
					// shrink ends.
					this.gameObject.SetActive (false);
				});
		}

	}
}
