/*
 * Fills a short card that sums up a develop row: title, description, points, icon, and up to four
 * material slots showing the amount needed against the amount the player's team holds. Each slot
 * turns green with a check icon when the team has enough. The title is blue only when every shown
 * need is met, red otherwise. Player lookup goes through the database manager; material sprites
 * come from the master list.
 */
namespace Solrelio.UIModule
{
	using DG.Tweening;
	using System.Linq;
	using UnityEngine;
	using UnityEngine.UI;
	using Solrelio;

	public class CardShortRenderer : MonoBehaviour, ICardRendable
	{
		public Text titleLabel;
		public Text messageLabel;
		public Text pointLabel;
		public GameObject materialArea;
		public Image mainIcon;

		public void render(DialogRowAbstact row)
		{
			// Only develop rows are drawn; other row types leave the card unchanged.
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

			// A missing filename falls back to the question icon; a filename starting with "Image"
			// is taken as a full path, and any other gets the building cover folder prefixed.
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

			// First throws if no player matches the row's player_id; the team id found here is
			// what the material totals are looked up by.
			var player_data = ManagerBase<SolrelioDatabaseManager>.i.playerDataList.Where(a => a.player_id == devRow.player_id).First();
			var playerTeamId = player_data.team_id;
			var team_id = player_data.team_id;
			bool actionable = true;
			// materialArea must have at least four children; slot i is shown when the row has an
			// i-th material and hidden otherwise. With two materials, slots 0 and 1 are filled and
			// 2 and 3 are hidden; materials past the fourth are never shown.
			for (int i = 0; i < 4; i++)
			{
				var materialRow = materialArea.transform.GetChild(i).gameObject;
				// Reactivating first lets a slot hidden by an earlier render show again.
				materialRow.SetActive(true);
				if (devRow.need_material_id_list.Count - 1 < i)
				{
					materialRow.SetActive(false); //Hide
				}
				else
				{
					bool isEnough = false;
					var materialMaster = SolrelioMasterManager.materialMasterList.Where(a => a.material_master_id == devRow.need_material_id_list[i]).First();
					var materialAmount = MaterialLoggic.getMaterialAmountTeam(team_id, ManagerBase<SolrelioDatabaseManager>.i.playerDataList, ManagerBase<SolrelioDatabaseManager>.i.materialPlayerDataList, materialMaster);
					// Example: need 3 while the team holds 5 gives "3 / 5" in green with the check
					// icon; need 3 while it holds 2 gives "3 / 2" in gray and clears actionable.
					if (materialAmount >= devRow.need_material_count_list[i])
					{
						isEnough = true;
					}
					else
					{
						actionable = false;
					}

					// Material number
					materialRow.transform.Find("CountLabel").GetComponent<Text>().text = devRow.need_material_count_list[i].ToString() + " / " + materialAmount.ToString();
					materialRow.transform.Find("CountLabel").GetComponent<Text>().color = isEnough ? Pallete.GREEN : Pallete.GRAY;
					materialRow.transform.Find("Background").GetComponent<Image>().color = isEnough ? Pallete.BG_ENOUGH : Pallete.BG_NOT_ENOUGH;

					// Material icon
					string materialIcon = "Image/UI/" + materialMaster.sprite_filename;
					materialRow.transform.Find("MaterialIcon").GetComponent<Image>().sprite = SpriteFinder.getSprite(materialIcon);

					materialRow.transform.Find("CheckIcon").gameObject.SetActive(true);
					if (!isEnough) materialRow.transform.Find("CheckIcon").gameObject.SetActive(false);
				}
			}
			// Blue when no shown material is short, red when any is.
			titleLabel.color = actionable ? Pallete.BLUE : Pallete.RED;

			this.GetComponent<Button>().onClick.AddListener(() =>
			{
			});

		}


		// **************************************************
		// ** Assist methods
		// **************************************************
		private GameObject _createDevelopRow(DialogDevelopRow developRow)
		{
			// Builds a standalone develop row from the DevelopRow prefab, with one cloned
			// NeedMaterialRow per needed material, and returns it unparented.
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
			// Bounded by the count list; the id list must have an entry at the same index, or
			// indexing throws.
			for (int i = 0; developRow.need_material_count_list.Count > i; i++)
			{
				// Clones start at this renderer's position and are reparented below with their
				// world position kept, since SetParent defaults to that.
				var row = GameObject.Instantiate(needMaterialRow, this.transform.position, Quaternion.identity);

				string label = "×" + developRow.need_material_count_list[i].ToString();
				row.transform.Find("Count").GetComponent<Text>().text = label;

				bool isEnough = false;
				var materialMaster = SolrelioMasterManager.materialMasterList.Where(a => a.material_master_id == developRow.need_material_id_list[i]).First();
				var materialAmount = MaterialLoggic.getMaterialAmountTeam(team_id, ManagerBase<SolrelioDatabaseManager>.i.playerDataList, ManagerBase<SolrelioDatabaseManager>.i.materialPlayerDataList, materialMaster);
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
			// The template is removed once all clones exist, leaving only the filled rows.
			Destroy(needMaterialRow); ;

			// Non-clickable rows keep their Button but with interaction switched off.
			if (!developRow.canClick)
			{
				newRow.GetComponent<Button>().interactable = false;
			}
			return newRow;

		}
	}
}
