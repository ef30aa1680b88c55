/*
 * Fills a long card for a develop row and relays its button presses. CardLongView calls render and
 * then setCallback. onClickButton closes the view and, for the OK button, hands the stored row to
 * the stored callback. Team material totals come through the database manager to judge whether
 * each need is met.
 */
namespace Solrelio.UIModule
{
	using DG.Tweening;
	using System.Linq;
	using UnityEngine;
	using UnityEngine.UI;
	using Solrelio;

	public class CardLongRenderer : MonoBehaviour, ICardRendable
	{
		public Text titleLabel;
		public Text messageLabel;
		public Text pointLabel;
		public GameObject materialArea;
		public Image mainIcon;

		private System.Action<DialogRowAbstact> callback;
		private DialogRowAbstact row;


		/// <summary>
		/// Must be called before onClickButton, which invokes the stored callback.
		/// </summary>
		public void setCallback(DialogRowAbstact row, System.Action<DialogRowAbstact> callback)
		{
			this.row = row;
			this.callback = callback;
		}

		public void render(DialogRowAbstact row)
		{
			// Rows of any other type leave the card's fields as the prefab set them.
			if (row is DialogDevelopRow)
			{
				var developRow = (DialogDevelopRow)row;
				this._renderDevelopRow(developRow);
			}
		}

		private void _renderDevelopRow(DialogDevelopRow devRow)
		{
			titleLabel.text = devRow.title;
			messageLabel.text = devRow.description;
			pointLabel.text = devRow.point.ToString();

			// No filename gives the question icon; "house" would become
			// "Image/Cover/Building/house"; a name already starting with "Image" is used
			// unchanged.
			string iconPath = "Image/Ground/question";
			if (!string.IsNullOrEmpty(devRow.icon_filename))
			{
				iconPath = "Image/Cover/Building/" + devRow.icon_filename;
				if (devRow.icon_filename.IndexOf("Image") == 0)
				{
					iconPath = devRow.icon_filename;
				}
			}
			mainIcon.sprite = SpriteFinder.getSprite(iconPath);

			// First throws if no player has the row's player_id.
			var player_data = ManagerBase<SolrelioDatabaseManager>.i.playerDataList.Where(a => a.player_id == devRow.player_id).First();
			var playerTeamId = player_data.team_id;
			var team_id = player_data.team_id;
			bool actionable = true;
		}

		public void onClickButton(GameObject button)
		{
			// hide destroys this card too, but Destroy is deferred, so the callback below still
			// runs.
			GameObject.FindObjectOfType<CardLongView>().hide();
			switch (button.name)
			{
				// Only the OK button triggers the callback; any other button just closes the card.
				case "OKButton":
					callback(row);
					break;

			}
		}

		// **************************************************
		// ** Assist methods
		// **************************************************
		private GameObject _createDevelopRow(DialogDevelopRow developRow)
		{
			// Builds a standalone develop row from the DevelopRow prefab, cloning its hidden
			// NeedMaterialRow template once per needed material.
			var prefab = PrefabFinder.getPrefab("Prefab/UI/DevelopRow");
			var newRow = GameObject.Instantiate(prefab);

			newRow.transform.Find("TitleLabel").GetComponent<Text>().text = developRow.title;
			newRow.transform.Find("Point/PointLabel").GetComponent<Text>().text = developRow.star_count.ToString();

			string iconPath = "Image/Ground/question";
			if (!string.IsNullOrEmpty(developRow.icon_filename))
			{
				iconPath = "Image/Cover/Building/" + developRow.icon_filename;
				if (developRow.icon_filename.IndexOf("Image") == 0)
				{
					iconPath = developRow.icon_filename;
				}
			}
			newRow.transform.Find("Icon").GetComponent<Image>().sprite = SpriteFinder.getSprite(iconPath);
			newRow.transform.Find("DescriptionLabel").GetComponent<Text>().text = developRow.description;

			var needMaterialList = newRow.transform.Find("NeedMaterialList");
			var needMaterialRow = needMaterialList.Find("NeedMaterialRow").gameObject; /* NOTE: activeがFalse状態でInstantiateされているから, Destroyすること*/
			newRow.transform.Find("Point").GetComponentInChildren<Text>().text = developRow.point.ToString();

			var player_data = ManagerBase<SolrelioDatabaseManager>.i.playerDataList.Where(a => a.player_id == developRow.player_id).First();
			var playerTeamId = player_data.team_id;
			var team_id = player_data.team_id;
			bool actionable = true;
			// The loop is bounded by need_material_count_list; need_material_id_list is read at
			// the same index and must be at least as long.
			for (int i = 0; developRow.need_material_count_list.Count > i; i++)
			{
				var row = GameObject.Instantiate(needMaterialRow, this.transform.position, Quaternion.identity);

				string label = "×" + developRow.need_material_count_list[i].ToString();
				row.transform.Find("Count").GetComponent<Text>().text = label;

				bool isEnough = false;
				var materialMaster = SolrelioMasterManager.materialMasterList.Where(a => a.material_master_id == developRow.need_material_id_list[i]).First();
				var materialAmount = MaterialLoggic.getMaterialAmountTeam(team_id, ManagerBase<SolrelioDatabaseManager>.i.playerDataList, ManagerBase<SolrelioDatabaseManager>.i.materialPlayerDataList, materialMaster);
				// A material counts as enough when the team holds at least the needed amount; one
				// shortage turns the title red.
				if (materialAmount >= developRow.need_material_count_list[i])
				{
					isEnough = true;
				}
				else
				{
					actionable = false;
				}
				row.transform.Find("Count").GetComponent<Text>().color = isEnough ? Pallete.BLUE : Pallete.RED;

				string materialIcon = "Image/UI/" + materialMaster.sprite_filename;
				row.transform.Find("Icon").GetComponent<Image>().sprite = SpriteFinder.getSprite(materialIcon);

				row.transform.SetParent(needMaterialList);
			}
			newRow.transform.Find("TitleLabel").GetComponent<Text>().color = actionable ? Pallete.BLUE : Pallete.RED;
			Destroy(needMaterialRow); ;

			// Rows that cannot be clicked keep their button but make it non-interactable.
			if (!developRow.canClick)
			{
				newRow.GetComponent<Button>().interactable = false;
			}
			return newRow;

		}
	}
}
