/*
 * Lists rows as short cards in a scroll area under the first child panel, and opens the long card
 * view for clickable rows with the caller's callback.
 */
namespace Solrelio.UIModule
{
	using System.Collections.Generic;
	using UnityEngine;

	public class CardListView : MonoBehaviour
	{
		void Awake()
		{
			this.hide();
		}

		public void renderList(List<DialogRowAbstact> rowlist, System.Action<DialogRowAbstact> callback)
		{
			// Destroy is deferred to the end of the frame, so old cards can still be children
			// while the new ones are added.
			this._deleteList();
			this._getPanel().SetActive(true);

			var content = this._getScrollContent();
			foreach (var row in rowlist)
			{
				var card = createCard(row);
				var eventRow = row;
				if (row.canClick)
				{
					// The listener looks up CardLongView at click time and passes it this card's
					// row and the shared callback.
					card.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
					{
						GameObject.FindObjectOfType<CardLongView>().render(row, callback);
					});
				}
				card.transform.SetParent(content.transform, false);
			}
		}

		public void hide()
		{
			_deleteList();
			_getPanel().SetActive(false);
		}

		private void _deleteList()
		{
			var content = this._getScrollContent();
			foreach (Transform child in content.transform)
			{
				Destroy(child.gameObject);
			}
		}

		private GameObject createCard(DialogRowAbstact row)
		{
			var prefab = PrefabFinder.getPrefab("Prefab/UI/CardShort");
			var newCard = GameObject.Instantiate(prefab);
			newCard.GetComponent<CardShortRenderer>().render(row);
			return newCard;
		}

		private GameObject _getPanel()
		{
			return this.transform.GetChild(0).gameObject;
		}

		private GameObject _getScrollContent()
		{
			// Expects the panel's first child's first child to be the scroll content.
			return this._getPanel().transform.GetChild(0).GetChild(0).gameObject;
		}

	}
}
