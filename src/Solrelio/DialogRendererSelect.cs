/*
 * Base renderer for dialogs that list selectable rows: subclasses implement show, call createRow
 * for each row and track the results in createdObjects, and hide destroys them. createRow picks a
 * builder by the row's runtime type; each builder instantiates a prefab, fills its labels and
 * icon, and disables the button when canClick is false. Develop rows also check every needed
 * material against the stock of the owning player's team and colour the counts and the title blue
 * or red.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using System.Linq;

namespace Solrelio
{
    public class DialogRendererSelect : DialogRendererAbstract
    {
        public Text titleLabel;
        public Text messageLabel;
        public Button button;

        public GameObject rowPrefab;
        public GameObject selectContainer;
        public List<GameObject> createdObjects = new List<GameObject>();

        /// <summary>
        /// Empty here; DialogRendererTown fills the labels, builds the rows and sets isActive.
        /// </summary>
        public override void show(DialogParamAbstact p)
        {
        }

        public override void hide()
        {
            base.hide();
            createdObjects.ForEach(a =>
            {
                Destroy(a);
            });
            // The list is replaced so the next show starts with no tracked rows.
            createdObjects = new List<GameObject>();
        }

        /// <summary>
        /// Type checks run develop, road, cultivate in that order; any other row type, including
        /// DialogOfferRow and the base DialogRowAbstact, gets null.
        /// </summary>
        protected GameObject createRow(DialogRowAbstact rowData)
        {

            if (rowData is DialogDevelopRow) {
                DialogDevelopRow row = (DialogDevelopRow)rowData;
                return _createDevelopRow(row);
            }
            if (rowData is DialogRoadRow)
            {
                DialogRoadRow row = (DialogRoadRow)rowData;
                return _createRoadRow(row);
            }
            if (rowData is DialogCultivateRow) {
                DialogCultivateRow row = (DialogCultivateRow)rowData;
                return _createCultivateRow(row);
            }
            return null;
        }

        /// <summary>
        /// Cultivate rows reuse the RoadRow prefab with the question icon and put the row's message
        /// where the material cost normally goes; the star and turn labels are blanked.
        /// </summary>
        GameObject _createCultivateRow(DialogCultivateRow cultivateRow)
        {
            GameObject roadRowPrefab = PrefabFinder.getPrefab("Prefab/UI/RoadRow");
            GameObject roadRow = Instantiate(roadRowPrefab);
            roadRow.transform.Find("TitleLabel").GetComponent<Text>().text = cultivateRow.title;
            roadRow.transform.Find("StarLabel").GetComponent<Text>().text = string.Empty;
            string text = "Image/Ground/question";
            roadRow.transform.Find("Icon").GetComponent<Image>().sprite = SpriteFinder.getSprite(text);
            roadRow.transform.Find("NeedMaterialLabel").GetComponent<Text>().text = cultivateRow.message;
            roadRow.transform.Find("NeedTurnLabel").GetComponent<Text>().text = string.Empty;
            if (!cultivateRow.canClick)
            {
                roadRow.GetComponent<Button>().interactable = false;
            }
            return roadRow;
        }

        /// <summary>
        /// Uses the same RoadRow layout with the blank03 icon and need_material as its text.
        /// </summary>
        GameObject _createRoadRow(DialogRoadRow roadRow)
        {
            GameObject roadRowPrefab = PrefabFinder.getPrefab("Prefab/UI/RoadRow");
            GameObject roadRowObj = Instantiate(roadRowPrefab);
            roadRowObj.transform.Find("TitleLabel").GetComponent<Text>().text = roadRow.title;
            roadRowObj.transform.Find("StarLabel").GetComponent<Text>().text = string.Empty;
            string text = "Image/Ground/blank03";
            roadRowObj.transform.Find("Icon").GetComponent<Image>().sprite = SpriteFinder.getSprite(text);
            roadRowObj.transform.Find("NeedMaterialLabel").GetComponent<Text>().text = roadRow.need_material;
            roadRowObj.transform.Find("NeedTurnLabel").GetComponent<Text>().text = string.Empty;
            if (!roadRow.canClick)
            {
                roadRowObj.GetComponent<Button>().interactable = false;
            }
            return roadRowObj;
        }

        GameObject _createDevelopRow(DialogDevelopRow developRow)
        {
            GameObject prefab = PrefabFinder.getPrefab("Prefab/UI/DevelopRow");
            GameObject row = Instantiate(prefab);
            row.transform.Find("TitleLabel").GetComponent<Text>().text = developRow.title;
            row.transform.Find("Point/PointLabel").GetComponent<Text>().text = developRow.star_count.ToString();
            // Icon path: an empty filename keeps the question sprite, a filename starting with
            // "Image" is used as a full path, and anything else is prefixed, e.g. "mill" becomes
            // "Image/Cover/Building/mill".
            string spriteFilename = "Image/Ground/question";
            if (!string.IsNullOrEmpty(developRow.icon_filename)) 
            {
                spriteFilename = "Image/Cover/Building/" + developRow.icon_filename;

                if (developRow.icon_filename.IndexOf("Image") == 0) {
                    spriteFilename = developRow.icon_filename;
                }

            }
            row.transform.Find("Icon").GetComponent<Image>().sprite = SpriteFinder.getSprite(spriteFilename);
            row.transform.Find("DescriptionLabel").GetComponent<Text>().text = developRow.description;
            // NeedMaterialRow is a template inside the prefab: it is cloned once per material and
            // then destroyed, so only the clones remain under NeedMaterialList.
            var NeedMaterialUI = row.transform.Find("NeedMaterialList");
            var NeedMaterialPrefab = NeedMaterialUI.Find("NeedMaterialRow").gameObject;
            // Writes point into the first Text found on Point or its children, after PointLabel
            // was given star_count.
            row.transform.Find("Point").GetComponentInChildren<Text>().text = developRow.point.ToString();

            // First throws if no PlayerData has the row's player_id; stock is counted for that
            // player's whole team.
            PlayerData playerData = SolrelioDatabaseManager.i.playerDataList.First(a => a.player_id == developRow.player_id);
            int playerTeamId = playerData.team_id;
            int teamId = playerData.team_id;
            bool flagEnoughMaterial = true;
            // 必要資材を表示	
            for (int i = 0; developRow.need_material_count_list.Count > i; ++i)
            {
                GameObject obj = Instantiate(NeedMaterialPrefab, this.transform.position, Quaternion.identity);
                string count = "×" + developRow.need_material_count_list[i].ToString();
                obj.transform.Find("Count").GetComponent<Text>().text = count;
                var able = false;

                // Each material id must exist in materialMasterList or First throws; ids are
                // indexed by the positions of the count list.
                var materialMaster = SolrelioMasterManager.materialMasterList.First(a => a.material_master_id == developRow.need_material_id_list[i]);
                int amount = MaterialLoggic.getMaterialAmountTeam(teamId, SolrelioDatabaseManager.i.playerDataList, SolrelioDatabaseManager.i.materialPlayerDataList, materialMaster);
                // Example: the team holds 4 of a material that needs 5, so that count shows red
                // and the title turns red as well.
                if (amount >= developRow.need_material_count_list[i])
                {
                    able = true;
                }
                else
                {
                    flagEnoughMaterial = false;
                }
                // 色を変えておく	
                obj.transform.Find("Count").GetComponent<Text>().color = (able) ? Pallete.BLUE : Pallete.RED;
                string resourcePath = "Image/UI/" + materialMaster.sprite_filename;
                obj.transform.Find("Icon").GetComponent<Image>().sprite= SpriteFinder.getSprite(resourcePath);
                obj.transform.SetParent(NeedMaterialUI);
            }

            // The title stays blue when every material is covered, which includes a row that needs
            // no materials.
            row.transform.Find("TitleLabel").GetComponent<Text>().color = (flagEnoughMaterial) ? Pallete.BLUE : Pallete.RED;
            // Destroy comes after the loop because every clone is made from this template.
            Destroy(NeedMaterialPrefab);

            if (!developRow.canClick)
            {
                row.GetComponent<Button>().interactable = false;
            }

            return row;
        }

        private static Action<GameObject> buttonPropertyChanger;
    }
}
