/*
 * Lets a meeple build a road on a plain tile that borders a town or road tile. action offers one
 * road card priced by MapPlanner.getRoadMaterialList. Clicking it pays from the player's stock,
 * adds a HexRoadData owned by that player, switches the tile to ROAD, adds a HexRoad component,
 * opens and redraws the neighbouring tiles and removes this HexPlain component. _action does the
 * same conversion without the card or the cost. canAction, and so forceAction, depends only on the
 * neighbour check.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Solrelio.PlannerModule;
using Solrelio.GameModule;
using Solrelio.MapModule;
using Solrelio.MeepleModule;
using Solrelio.UIModule;

namespace Solrelio.HexModule {
	public class HexPlain : MonoBehaviour, IHexActionable, IHexForceActionable {
        /// <summary>
        /// When no neighbour is a town or road, the card list is hidden and the method returns
        /// without calling back; otherwise it defers to action.
        /// </summary>
        public void forceAction(GameObject meeple,  Action callback) {
            if (!this.canAction(meeple)) {
                GameObject.FindObjectOfType<CardListView>().hide();
                return;
            }

            this.action(meeple, callback);
        }

        /// <summary>
        /// Turns the tile into a road without a dialog and without taking materials. The callback
        /// is called after the level-up animation.
        /// </summary>
        public void _action(GameObject meeple, Action callback) {
            Hex hex = this.GetComponent<Hex>();
            var data = hex.hexData;
            HexDetailData detail_data = ManagerBase<SolrelioDatabaseManager>.i.hexDetailDataList.FirstOrDefault(a => a.hex_detail_id == data.hex_detail_id);
            int player_id = meeple.GetComponent<Meeple>().playerData.player_id;
            data.hex_type = HexType.ROAD;
            HexRoadData roadData = new HexRoadData();
            roadData.hex_detail_id = data.hex_detail_id;
            // The new road entry reuses this tile's hex_detail_id and records the acting player as
            // its owner.
            roadData.owner_player_id = player_id;
            this.GetComponent<HexRenderer>().renderOpenedSprite();
            ManagerBase<SolrelioDatabaseManager>.i.hexDetailDataList.Add(roadData);
            data.hex_type = HexType.ROAD;
            this.gameObject.AddComponent<HexRoad>();

            List<Vector2> directions = HexLoggic.getDirections();
            
            // Neighbours are collected now but opened only when the level-up animation ends.
            // GameManager.finishAction then ends the meeple's action before the balloon count is
            // updated and the callback runs.
            List<GameObject> openList = HexLoggic.getHexObjectListFromDirections(this.gameObject, FindObjectOfType<MapManager>().hexObjectList, directions);
            
            this.GetComponent<HexRenderer>().levelup(() => {
                foreach (GameObject obj in openList) {
                    obj.GetComponent<Hex>().open();
                }

                ManagerBase<GameManager>.i.finishAction(meeple);
                meeple.GetComponentInChildren<BalloonCanvas>().setCount(meeple.GetComponent<Meeple>().playerData.action_count - ManagerBase<SolrelioDatabaseManager>.i.gameData.action_index);
                callback();
            });

            // Unity's Destroy removes the component at the end of the frame, so this runs before
            // the animation finishes, and the pending callback does not depend on this component's
            // state.
            GameObject.Destroy(this.GetComponent<HexPlain>());
        }

        /// <summary>
        /// Returns true as soon as any neighbour in HexLoggic's directions is a TOWN or ROAD tile.
        /// A tile with no such neighbour, or no neighbours at all, gives false.
        /// </summary>
        private bool canCreateRoad() {
            var data = this.GetComponent<Hex>().hexData;
            List<GameObject> hexObjectList = HexLoggic.getHexObjectListFromDirections(this.gameObject, ManagerBase<MapModule.MapManager>.i.hexObjectList, HexLoggic.getDirections());

            foreach (GameObject g_obj in hexObjectList) {
                HexAbstractData g_data = g_obj.GetComponent<Hex>().hexData;

                if (g_data.hex_type == HexType.TOWN) {
                    return true;
                } else if (g_data.hex_type == HexType.ROAD) {
                    return true;
                }
            }

            return false;
        }

		public bool canAction(GameObject meeple) {
            return this.canCreateRoad();
        }

		public void action(GameObject meeple, Action callback) {
            Hex hex = this.GetComponent<Hex>();
            var data = hex.hexData;
            HexDetailData detail_data = ManagerBase<SolrelioDatabaseManager>.i.hexDetailDataList.FirstOrDefault(a => a.hex_detail_id == data.hex_detail_id);
            PlayerData pd = meeple.GetComponent<MeepleModule.Meeple>().playerData;
            int player_id = pd.player_id;
            int team_id = pd.team_id;
            bool isTown = false;
            bool isCreatableRoad = this.canCreateRoad();
            List<DialogRowAbstact> rowList = new List<DialogRowAbstact>();

            // The road card is offered only when a neighbour is a town or road. Otherwise rowList
            // stays empty and an empty list is rendered.
            if (isCreatableRoad) {
                DialogDevelopRow roadRow = new DialogDevelopRow();
                roadRow.player_id = player_id;
                roadRow.need_material_id_list = new List<string>();
                roadRow.need_material_count_list = new List<int>();
                roadRow.title = "道を作る。";
                // The road card shows a fixed point value of 1.
                roadRow.point = 1;
                roadRow.icon_filename = "Image/Cover/Other/road_icon";

                List<MaterialAmount> materialAmountList = MapPlanner.getRoadMaterialList();

                foreach (MaterialAmount material_amount in materialAmountList) {
                    MaterialMaster material_master = SolrelioMasterManager.materialMasterList.First(a => a.material_master_id == material_amount.material_master_id);
                    MaterialMaster amount_material_master = SolrelioMasterManager.materialMasterList.First(a => a.material_master_id == material_amount.material_master_id);
                    // The road row is disabled when the player's own stock of any road material, from
                    // which it is paid, is below its amount.
                    MaterialPlayerData has_material = ManagerBase<SolrelioDatabaseManager>.i.materialPlayerDataList.Where(a => a.player_id == player_id && a.material_master_id == material_amount.material_master_id && a.amount >= material_amount.amount).FirstOrDefault();

                    // As with development rows, all of this player's entries for the material are
                    // summed. For example, a need of 2 against a single entry of 1 marks the row
                    // as not clickable.
                    int hasAmount = ManagerBase<SolrelioDatabaseManager>.i.materialPlayerDataList.Where(a => a.player_id == player_id && a.material_master_id == amount_material_master.material_master_id).Sum(a => a.amount);
                    roadRow.need_material_id_list.Add(material_master.material_master_id);
                    roadRow.need_material_count_list.Add(material_amount.amount);

                    if (hasAmount < material_amount.amount) {
                        roadRow.canClick = false;
                    }
                }

                rowList.Add(roadRow);
            }

            if (isTown) {
                bool canClick = true;
                TownMaster townMaster = SolrelioMasterManager.townMasterList.First(a => a.town_level == 1);
                DialogDevelopRow townRow = new DialogDevelopRow();
                townRow.player_id = player_id;
                townRow.need_material_id_list = new List<string>();
                townRow.need_material_count_list = new List<int>();

                string townName = HexLoggic.getTownName(townMaster.town_level);
                townRow.title = townName + "を作る。";
                townRow.point = townMaster.point;
                townRow.icon_filename = townMaster.sprite_filename;

                foreach (MaterialAmount material_amount in townMaster.requireMaterialList) {
                    MaterialMaster material_master = SolrelioMasterManager.materialMasterList.First(a => a.material_master_id == material_amount.material_master_id);
                    MaterialMaster amount_material_master = SolrelioMasterManager.materialMasterList.First(a => a.material_master_id == material_amount.material_master_id);
                    int hasAmount = MaterialLoggic.getMaterialAmountTeam(team_id, ManagerBase<SolrelioDatabaseManager>.i.playerDataList, ManagerBase<SolrelioDatabaseManager>.i.materialPlayerDataList, amount_material_master);
                    townRow.need_material_id_list.Add(material_master.material_master_id);
                    townRow.need_material_count_list.Add(material_amount.amount);

                    if (hasAmount < material_amount.amount) {
                        canClick = false;
                    }
                }

                if (!canClick) {
                    townRow.canClick = false;
                }

                rowList.Add(townRow);
            }

            // Only a click on index 0 is acted on; that index holds the road card whenever it was
            // added.
            GameObject.FindObjectOfType<CardListView>().renderList(rowList, (_row) => {
                int index = rowList.IndexOf(_row);
                if (index == 0) {
                    data.hex_type = HexType.ROAD;
                    HexRoadData roadData = new HexRoadData();
                    roadData.hex_detail_id = data.hex_detail_id;
                    roadData.owner_player_id = player_id;

                    this.GetComponent<HexRenderer>().renderOpenedSprite();
                    List<MaterialAmount> materialAmountList = MapPlanner.getRoadMaterialList();

                    foreach (MaterialAmount material_amount in materialAmountList) {
                        MaterialMaster material_master = MaterialLoggic.getMaterialMaster(SolrelioMasterManager.materialMasterList, material_amount);
                        MaterialPlayerData materialPlayerData = MaterialLoggic.getMaterialPlayerData(player_id, ManagerBase<SolrelioDatabaseManager>.i.materialPlayerDataList, material_master);
                        // As with developments, the road cost is taken from the acting player's
                        // own stock, which the row's check covers.
                        materialPlayerData.amount -= material_amount.amount;
                    }

                    // The road data is registered, the type switched and HexRoad added only after
                    // payment, so the tile is already a road when its neighbours are opened and
                    // redrawn.
                    ManagerBase<SolrelioDatabaseManager>.i.hexDetailDataList.Add(roadData);
                    data.hex_type = HexType.ROAD;
                    this.gameObject.AddComponent<HexRoad>();

                    List<Vector2> directions = HexLoggic.getDirections();

                    List<GameObject> openList = HexLoggic.getHexObjectListFromDirections(this.gameObject, ManagerBase<MapModule.MapManager>.i.hexObjectList, directions);
                    // Each neighbour in HexLoggic's directions is opened here and then redrawn
                    // below. Both lists come from the same call with the same directions.
                    openList.ForEach(a => a.GetComponent<Hex>().open());

                    List<GameObject> roadList = HexLoggic.getHexObjectListFromDirections(this.gameObject, ManagerBase<MapModule.MapManager>.i.hexObjectList, HexLoggic.getDirections());

                    foreach (GameObject obj in roadList) {
                        obj.GetComponent<HexRenderer>().renderOpenedSprite();
                    }

                    NotificationCenter.DefaultCenter.PostNotification(this, "onUseMaterials");
                    GameObject.FindObjectOfType<CardListView>().hide();
                    // Here the callback runs right after this component is queued for removal. It
                    // runs without the level-up animation or the GameManager.finishAction call
                    // that _action uses.
                    GameObject.Destroy(this.GetComponent<HexPlain>());
                    callback();
                }
            });
            
        }
    }
}
