/*
 * Shows a single long card over a panel. render instantiates the CardLong prefab, fills it, stores
 * the callback and slides the card up into place. hide destroys every card under the panel and
 * deactivates it.
 */
namespace Solrelio.UIModule
{
	using DG.Tweening;
	using UnityEngine;

	public class CardLongView : MonoBehaviour
	{
		void Awake()
		{
			this.hide();
		}

		/// <summary>
		/// Cards already under the panel stay; only hide or delete removes them.
		/// </summary>
		public void render(DialogRowAbstact row, System.Action<DialogRowAbstact> callback)
		{
			this._getPanel().SetActive(true);

			var prefab = PrefabFinder.getPrefab("Prefab/UI/CardLong");
			Debug.Log(prefab);
			var newCard = GameObject.Instantiate(prefab);
			newCard.GetComponent<CardLongRenderer>().render(row);
			newCard.GetComponent<CardLongRenderer>().setCallback(row, callback);

			newCard.transform.SetParent(this._getPanel().transform, false);

			// Animation
			var go = newCard.GetComponent<RectTransform>();
			var defaultY = go.transform.localPosition;
			// Starts the card 1000 units below and tweens it back to its prefab y over half a
			// second.
			go.transform.localPosition = new Vector3(0, -1000, 0);
			go.transform.DOLocalMoveY(defaultY.y, 0.5f).SetEase(Ease.OutCirc);

		}

		public void hide()
		{
			delete();
			_getPanel().SetActive(false);
		}

		public void delete()
		{
			var panel = this._getPanel();
			foreach (Transform child in panel.transform)
			{
				Destroy(child.gameObject);
			}

		}

		private GameObject _getPanel()
		{
			return this.transform.GetChild(0).gameObject;
		}
	}
}
