namespace Solrelio.UIModule
{
	using System.Linq;
	using DG.Tweening;
	using UnityEngine;
	using UnityEngine.UI;

	/// <summary>
	/// A material icon of the header bar; the object is named by the material_master_id and its
	/// child CountLabel shows the stock of that material.
	/// </summary>
	public class HarvestCountUI : MonoBehaviour
	{
		Text countLabel;

		void Awake()
		{
			countLabel = transform.Find("CountLabel").GetComponent<Text>();
			NotificationCenter.DefaultCenter.AddObserver(this, "onUseMaterials");
		}

		void Start()
		{
			render();
		}

		/// <summary>
		/// Called when a hex gave this material: the count is updated and the icon pops.
		/// </summary>
		public void animationFromHex(GameObject hexObject, int amount)
		{
			render();
			transform.localScale = Vector3.one;
			transform.DOScale(1.3f, 0.15f).SetLoops(2, LoopType.Yoyo);
		}

		void onUseMaterials()
		{
			render();
		}

		void render()
		{
			int amount = SolrelioDatabaseManager.i.materialPlayerDataList.Where(a => a.material_master_id == gameObject.name).Sum(a => a.amount);
			countLabel.text = amount.ToString();
		}
	}
}
