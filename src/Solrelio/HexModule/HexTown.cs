/*
 * Runs the town tile's development flow: a meeple on the tile is offered one card for each town
 * master at the next level, with its material cost shown against the player's stock and the card
 * made unclickable when stock is short. info only displays these cards. action lets the player
 * choose a card, then spends the materials, claims the town, raises its level and the player's
 * score, animates the change and calls levelup to update and open the surrounding tiles. canAction
 * gates action and forceAction: a town that nobody owns, or that the meeple's player owns, can be
 * developed. Town, nature and material records are read from the shared database lists and changed
 * in place.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Solrelio.GameModule;
using Solrelio.MapModule;
using Solrelio.MeepleModule;
using Solrelio.UIModule;

namespace Solrelio.HexModule {
    public class HexTown : MonoBehaviour, IHexActionable, IHexForceActionable, IHexInfo {

        /// <summary>
        /// Builds the same cards as _action, but its click handler only closes the list, so nothing
        /// is spent or changed. For example, a level 1 town lists every level 2 town master.
        /// </summary>
        public void info(GameObject meeple){
            HexAbstractData hexData = GetComponent<Hex>().hexData;
            HexDetailData hexDetailData = SolrelioDatabaseManager.i.hexDetailDataList.
                        Where(a => a.hex_detail_id == hexData.hex_detail_id).FirstOrDefault<HexDetailData>();
            // The cast assumes the detail record for a town hex is a HexTownData;
            // any other type throws here.
            HexTownData townData = (HexTownData)hexDetailData;
            
            PlayerData playerData = meeple.GetComponent<Meeple>().playerData;
            int player_id = playerData.player_id;
            int team_id = playerData.team_id;

            List<DialogRowAbstact> dialog_rows = new List<DialogRowAbstact>();

            // Only masters exactly one level above the current town are offered. If no master has
            // that level, no rows are built and the list is empty.
            var townMasterList = SolrelioMasterManager.townMasterList.Where(a => a.town_level == townData.town_level +1).ToList();
            foreach(var townMaster in townMasterList){
                var canDo = true;
                
                DialogDevelopRow row = new DialogDevelopRow();
                row.player_id = player_id;
                row.need_material_id_list = new List<string>();
                row.need_material_count_list = new List<int>();
                string nextTownName = HexLoggic.getTownName(townMaster.town_level);
                row.title = $"{nextTownName}に発展";
                row.description = townMaster.description;
                row.point = townMaster.point;

                string need_material_str = "必要素材:";
                foreach(MaterialAmount materialAmount in townMaster.requireMaterialList){
                    // First throws if a required material id has no master record.
                    MaterialMaster aMaterialMaster = SolrelioMasterManager.materialMasterList
                                  .Where(a=> a.material_master_id == materialAmount.material_master_id).First<MaterialMaster>();
                    row.need_material_id_list.Add(aMaterialMaster.material_master_id);
                    row.need_material_count_list.Add(materialAmount.amount);
                    // Availability is counted on this player's own stock, as the purchase check in
                    // action does.
                    int n = SolrelioDatabaseManager.i.materialPlayerDataList.Where(a => a.player_id == player_id && a.material_master_id == aMaterialMaster.material_master_id).Sum(a => a.amount);
                    // The stock is summed over all of this player's records for the material. For
                    // example, needing 3 with records of 2 and 2 gives n = 4, so the row stays
                    // clickable.
                    if(n < materialAmount.amount){
                        canDo = false;
                    }
                }
                if(!canDo){
                    row.canClick = false;
                }

                // Replaces the placeholder prefix set above with a string built from the master
                // list, the requirement and only this player's stock records.
                need_material_str = UILoggic.toRequestMaterialStr(SolrelioMasterManager.materialMasterList, townMaster.requireMaterialList,
                                SolrelioDatabaseManager.i.materialPlayerDataList.Where(a => a.player_id == player_id).ToList<MaterialPlayerData>());


                row.need_turn = 0;
                row.need_material = need_material_str;
                row.icon_filename = townMaster.sprite_filename;

                dialog_rows.Add(row);
            }

            // Choosing a row here just hides the list. No development happens from info.
            FindObjectOfType<Solrelio.UIModule.CardListView>().renderList(dialog_rows, _row => {
                FindObjectOfType<Solrelio.UIModule.CardListView>().hide();
            });
        }

        /// <summary>
        /// Runs when a meeple lands on the town. If the player may not act here, the card list is
        /// hidden. action is called either way, and _action's own canAction check then reports
        /// false, after which the wrapper still finishes the meeple's action.
        /// </summary>
        public void forceAction(GameObject meeple, System.Action callback){
            if(!canAction(meeple)){
                FindObjectOfType<Solrelio.UIModule.CardListView>().hide();
            }
            action(meeple, callback);
        }

        /// <summary>
        /// Spreads this town's current level and owner to its ring of neighbours. It reads
        /// townData, so in _action it runs after the new owner and level have been stored.
        /// </summary>
        public void levelup(){
            HexAbstractData hexData = GetComponent<Hex>().hexData;
            HexDetailData hexDetailData = SolrelioDatabaseManager.i.hexDetailDataList.
                        Where(a => a.hex_detail_id == hexData.hex_detail_id).FirstOrDefault<HexDetailData>();
            HexTownData townData = (HexTownData)hexDetailData;
            int owner_player_id = townData.owner_player_id;

            var directions = HexLoggic.getDirections();
            // Neighbours are looked up in the full hex list, not only open hexes, so the opening
            // step below can reach tiles that are still closed.
            var hexList = HexLoggic.getHexObjectListFromDirections(gameObject, MapManager.i.hexObjectList, directions);
            
            // 街周辺ヘクスの近隣の街レベルを更新する
            foreach(GameObject o in hexList){
                HexAbstractData hd = o.GetComponent<Hex>().hexData;
                if(hd.hex_type == HexType.NATURE){
                    HexDetailData natureDetailData = SolrelioDatabaseManager.i.hexDetailDataList.FirstOrDefault<HexDetailData>(a=> a.hex_detail_id == hd.hex_detail_id);
                    HexNatureData hexNatureData = (HexNatureData)natureDetailData;
                    // Keeps the highest level seen. A nature hex at near level 1 beside a town now
                    // at level 2 becomes 2, but one already at 3 stays 3.
                    if(townData.town_level > hexNatureData.near_town_level){
                        hexNatureData.near_town_level = townData.town_level;
                    }
                }
            }

            // 街周辺ヘクスのプレイヤー恩恵を更新する
            foreach(GameObject o in hexList){
                HexAbstractData hd = o.GetComponent<Hex>().hexData;
                if(hd.hex_type == HexType.NATURE){
                    HexDetailData natureDetailData = SolrelioDatabaseManager.i.hexDetailDataList.FirstOrDefault<HexDetailData>(a=> a.hex_detail_id == hd.hex_detail_id);
                    HexNatureData hexNatureData = (HexNatureData)natureDetailData;
                    // The owner is added only if absent, so repeated level-ups leave a single
                    // entry per player.
                    bool result = hexNatureData.owner_player_ids.Exists( a => a == owner_player_id);
                    if(!result){
                        hexNatureData.owner_player_ids.Add(owner_player_id);
                    }
                }
            }

            var openDirections = HexLoggic.getDirections();
            var openList = HexLoggic.getHexObjectListFromDirections(gameObject, MapManager.i.hexObjectList, openDirections);
            // Opening every neighbour reveals the ring around the developed town.
            openList.ForEach(a => {
                a.GetComponent<Hex>().open();
            });
        }

        /// <summary>
        /// Returns true when owner_player_id is 0 (no owner) or equals the meeple's player; for
        /// example, owner 3 with player 5 gives false. First throws if the hex has no detail
        /// record, unlike the FirstOrDefault lookups elsewhere.
        /// </summary>
        public bool canAction(GameObject meeple){
            HexAbstractData hexData = GetComponent<Hex>().hexData;
            HexDetailData hexDetailData = SolrelioDatabaseManager.i.hexDetailDataList.
                        Where(a => a.hex_detail_id == hexData.hex_detail_id).First<HexDetailData>();
            HexTownData townData = (HexTownData)hexDetailData;
            
            PlayerData playerData = meeple.GetComponent<Meeple>().playerData;
            int player_id = playerData.player_id;
            int team_id = playerData.team_id;
            if(townData.owner_player_id != 0){
                if(townData.owner_player_id != player_id){
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Runs _action and, whatever result it reports, ends the meeple's action and refreshes its
        /// balloon with action_count minus action_index; for example, 3 and 1 show 2.
        /// </summary>
        public void action(GameObject meeple, System.Action callback){
            _action(meeple, (bool res)=>{
                GameManager.i.finishAction(meeple);
                // 残りアクション数の可視化を更新
                meeple.GetComponentInChildren<BalloonCanvas>().setCount(meeple.GetComponent<Meeple>().playerData.action_count - SolrelioDatabaseManager.i.gameData.action_index);
            });
        }

        /// <summary>
        /// Builds the development cards and installs the click handler that performs the upgrade. A
        /// player who fails canAction gets callback(false) and no list.
        /// </summary>
        private void _action(GameObject meeple, System.Action<bool> callback){
            if(!canAction(meeple)){
                callback(false);
                return;
            }

            HexAbstractData hexData = GetComponent<Hex>().hexData;
            HexDetailData hexDetailData = SolrelioDatabaseManager.i.hexDetailDataList.
                        Where(a => a.hex_detail_id == hexData.hex_detail_id).FirstOrDefault<HexDetailData>();
            HexTownData townData = (HexTownData)hexDetailData;
            
            PlayerData playerData = meeple.GetComponent<Meeple>().playerData;
            int player_id = playerData.player_id, team_id = playerData.team_id;

            List<RecipeOrderData> recipeOrderDataList = SolrelioDatabaseManager.i.recipeOrderDataList.Where(
                            a => a.hex_detail_id == townData.hex_detail_id).ToList<RecipeOrderData>();
            
            List<DialogRowAbstact> dialog_rows = new List<DialogRowAbstact>();

            // townMasterList and dialog_rows are filled in the same order, one row per master. The
            // click handler relies on this to map a row back to its master.
            var townMasterList = SolrelioMasterManager.townMasterList.Where(a => a.town_level == townData.town_level +1).ToList();
            foreach(var townMaster in townMasterList){
                var canDo = true;
                
                DialogDevelopRow row = new DialogDevelopRow();
                row.player_id = player_id;
                row.need_material_id_list = new List<string>();
                row.need_material_count_list = new List<int>();
                string nextTownName = HexLoggic.getTownName(townMaster.town_level);
                row.title = $"{nextTownName}に発展";
                row.description = townMaster.description;
                row.point = townMaster.point;

                string need_material_str = "必要素材:";
                foreach(MaterialAmount materialAmount in townMaster.requireMaterialList){
                    MaterialMaster aMaterialMaster = SolrelioMasterManager.materialMasterList
                                  .Where(a=> a.material_master_id == materialAmount.material_master_id).First<MaterialMaster>();
                    row.need_material_id_list.Add(aMaterialMaster.material_master_id);
                    row.need_material_count_list.Add(materialAmount.amount);
                    int n = SolrelioDatabaseManager.i.materialPlayerDataList.Where(a => a.player_id == player_id && a.material_master_id == aMaterialMaster.material_master_id).Sum(a => a.amount);
                    if(n < materialAmount.amount){
                        canDo = false;
                    }
                }
                if(!canDo){
                    row.canClick = false;
                }

                need_material_str = UILoggic.toRequestMaterialStr(SolrelioMasterManager.materialMasterList, townMaster.requireMaterialList,
                                SolrelioDatabaseManager.i.materialPlayerDataList.Where(a => a.player_id == player_id).ToList<MaterialPlayerData>());


                row.need_turn = 0;
                row.need_material = need_material_str;
                row.icon_filename = townMaster.sprite_filename;

                dialog_rows.Add(row);
            }

            FindObjectOfType<Solrelio.UIModule.CardListView>().renderList(dialog_rows, _row => {
                // IndexOf finds the clicked row by reference, and its position picks the master;
                // for example, the second row maps to townMasterList[1].
                int _index = dialog_rows.IndexOf(_row);
                TownMaster townMaster = townMasterList[_index];

                var canDo = true;
                // Stock is checked again when the card is clicked. Each material needs a single
                // record of this player holding at least the required amount; for example, needing
                // 3 with one record of 4 passes.
                foreach(MaterialAmount materialAmount in townMaster.requireMaterialList){
                    MaterialPlayerData materialPlayerData = SolrelioDatabaseManager.i.materialPlayerDataList.Where(a=> {
                        return a.player_id == player_id && a.material_master_id == materialAmount.material_master_id
                        && !(a.amount < materialAmount.amount);
                    }).FirstOrDefault<MaterialPlayerData>();
                    if(materialPlayerData == null){
                        canDo = false;
                    }
                }
                
                // If any material falls short, the click does nothing and the list stays open.
                if(canDo){
                    // Owner and level are written before levelup() runs below, because levelup
                    // reads them.
                    townData.owner_player_id = player_id;
                    townData.town_level = townMaster.town_level;
                    foreach(MaterialAmount materialAmount in townMaster.requireMaterialList){
                        MaterialPlayerData materialPlayerData = SolrelioDatabaseManager.i.materialPlayerDataList.Where(a=> {
                            return a.player_id == player_id && a.material_master_id == materialAmount.material_master_id
                            && !(a.amount < materialAmount.amount);
                        }).FirstOrDefault<MaterialPlayerData>();
                        MaterialMaster materialMaster = MaterialLoggic.getMaterialMaster(SolrelioMasterManager.materialMasterList, materialAmount);
                        MaterialPlayerData materialPlayerDataPlayer = MaterialLoggic.getMaterialPlayerData(player_id, SolrelioDatabaseManager.i.materialPlayerDataList, materialMaster);

                        // Only the record found above is reduced; for example, 5 held minus 3
                        // required leaves 2.
                        materialPlayerData.amount -= materialAmount.amount;
                    }
                    playerData.score += townMaster.point;

                    // When the animation completes, the sprite is redrawn, a message names the
                    // previous and new town levels, and callback(true) runs. levelup, the
                    // notifications and hiding the list run at once, without waiting for the
                    // animation.
                    GetComponent<HexRenderer>().levelup(()=>{
                        GetComponent<HexRenderer>().renderOpenedSprite();
                        string prevTownName = HexLoggic.getTownName(townMaster.town_level-1);
                        string nextTownName = HexLoggic.getTownName(townMaster.town_level);
                        DialogManager.message("街の発展",$"{prevTownName}は{nextTownName}に発展した！");
                        callback(true);
                    });
                    levelup();

                    NotificationCenter.DefaultCenter.PostNotification(this, "onUseMaterials");
                    NotificationCenter.DefaultCenter.PostNotification(this, "onChangePlayerData");
                    FindObjectOfType<Solrelio.UIModule.CardListView>().hide();
                }
            });
            // Reached as soon as the list is shown, before any card is picked. A successful
            // development invokes the callback again from the animation's completion.
            callback(true);
        }
    }
}
