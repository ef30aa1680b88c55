/*
 * Lets a meeple use a nature tile: collect harvests materials into the player's stock, and info
 * and action show the tile's possible developments as cards in the CardListView. Each method finds
 * the tile's HexNatureData by matching the Hex component's hex_detail_id in the database manager's
 * hexDetailDataList and casting the match. canAction gates forceAction, which then hands off to
 * action. action builds the same rows as info, but a card click pays the material cost, records
 * the development on the tile, adds its points to the score and plays the level-up animation
 * before calling back.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace Solrelio.HexModule {
	public class HexNature : MonoBehaviour, IHexCollectable, IHexActionable, IHexForceActionable, IHexInfo {
        
		/// <summary>
		/// Builds the same development cards as action, but the click handler is empty, so choosing
		/// a card changes no data.
		/// </summary>
		public void info(GameObject meeple) {
            var data = this.GetComponent<Hex>().hexData;
            // First throws if no detail entry matches, and the cast throws if the entry is not
            // HexNatureData, so this only works on tiles whose detail is nature data.
            HexDetailData detail_data = ManagerBase<SolrelioDatabaseManager>.i.hexDetailDataList.First(a => a.hex_detail_id == data.hex_detail_id);
            HexNatureData nature_data = (HexNatureData)detail_data;
            PlayerData pd = meeple.GetComponent<MeepleModule.Meeple>().playerData;
            int player_id = pd.player_id;
            int team_id = pd.team_id;
            List<DialogRowAbstact> dialog_rows = new List<DialogRowAbstact>();

            // Only players listed among the tile's owners get a card list; for anyone else the
            // method returns before anything is rendered.
            if(!nature_data.owner_player_ids.Exists(a => a == player_id)) {
                return;
            }
            
            // Every candidate from DevelopLoggic becomes a row, including unaffordable ones, which
            // are only marked as not clickable.
            List<DevelopMaster> developMasterList = DevelopLoggic.getCanDevlopMasterList(nature_data, SolrelioMasterManager.developMasterList);
            
            
            foreach (DevelopMaster develop_master in developMasterList) {
                bool canClick = true;
                DialogDevelopRow row = new DialogDevelopRow();
                row.player_id = player_id;
                row.need_material_id_list = new List<string>();
                row.need_material_count_list = new List<int>();
                

                string name = develop_master.develop_name;
                row.point = develop_master.point;
                row.description = develop_master.description;
                row.title = name + "を建設";

                // A row is affordable only if the player's own stock covers every required material.
                // One short material disables the whole row.
                foreach (MaterialAmount material_amount in develop_master.requireMaterialList) {
                    MaterialMaster material_master = SolrelioMasterManager.materialMasterList.First(a => a.material_master_id == material_amount.material_master_id);
                    MaterialMaster amount_material_master = SolrelioMasterManager.materialMasterList.First(a => a.material_master_id == material_amount.material_master_id);
                    row.need_material_id_list.Add(material_master.material_master_id);
                    row.need_material_count_list.Add(material_amount.amount);
                    // All of this player's stock entries for the material are summed. For example,
                    // entries of 2 and 3 against a need of 4 give 5, so this material does not
                    // block the row.
                    int hasAmount = ManagerBase<SolrelioDatabaseManager>.i.materialPlayerDataList.Where(a => a.player_id == player_id && a.material_master_id == amount_material_master.material_master_id).Sum(a => a.amount);

                    if(hasAmount < material_amount.amount) {
                        canClick = false;
                    }

                    // Apart from materials, a development that names a parent is clickable only
                    // when the tile's current develop_id equals that parent. Because this check
                    // sits inside the material loop, it is reached only for developments that
                    // require at least one material.
                    if (!string.IsNullOrEmpty(develop_master.parent_develop_id) && develop_master.parent_develop_id != nature_data.develop_id) {
                        canClick = false;
                    }
                }

                // canClick is only ever set to false here, so an affordable row keeps whatever
                // default DialogDevelopRow gives it.
                if (!canClick) {
                    row.canClick = false;
                }

                // Developments shown here never need any turns; need_turn is always 0.
                row.need_turn = 0;
                row.icon_filename = develop_master.sprite_filename;
                dialog_rows.Add(row);
            }

            GameObject.FindObjectOfType<UIModule.CardListView>().renderList(dialog_rows, (_row) => {
            });
        }
        
		/// <summary>
		/// When no action is possible the card list is hidden and nothing else is done; collect
		/// reports the arrival.
		/// </summary>
		public void forceAction(GameObject meeple,  Action callback) {
            if (!this.canAction(meeple)) {
                GameObject.FindObjectOfType<UIModule.CardListView>().hide();
                return;
            }

            // action checks ownership again and rebuilds the candidate list itself, so the
            // callback is reached only through a card click.
            this.action(meeple, callback);
        }

        /// <summary>
        /// HarvestLoggic turns gameData and the tile into a day count and picks the harvest master
        /// that is due for it. A null master means nothing can be harvested.
        /// </summary>
        public void collect(GameObject meeple, Action callback) {
            var data = this.gameObject.GetComponent<Hex>().hexData;
            var databaseManager = ManagerBase<SolrelioDatabaseManager>.i;
            HexDetailData detail_data = databaseManager.hexDetailDataList.Where(a => a.hex_detail_id == data.hex_detail_id).FirstOrDefault();
            HexNatureData nature_data = (HexNatureData)detail_data;
            int player_id = meeple.GetComponent<MeepleModule.Meeple>().playerData.player_id;
            int days = HarvestLoggic.getDays(databaseManager.gameData, nature_data);
            HexHarvestMaster harvest_master = HarvestLoggic.getCanHarvestMaster(SolrelioMasterManager.hexHarvestMasterList, nature_data, days);
            
            if (harvest_master == null) {
                // With nothing to harvest, the player's last-gained material list is set to empty,
                // and the callback runs at once with no sound or animation.
                var lm = databaseManager.playerLastGetMaterialList.First(a => a.player_id == player_id);
                lm.materialList = new List<MaterialAmount>();
                callback();
                return;
            }
            ManagerBase<SoundManager>.i.play("get1");
            string info = string.Empty;
            MaterialMaster materialIcon = null;
            int total_material_amount = 0;
            foreach(MaterialAmount material_amount in harvest_master.getMaterialList) {
                MaterialMaster materialMaster = SolrelioMasterManager.materialMasterList.Where(a => a.material_master_id == material_amount.material_master_id).FirstOrDefault();
                // The first material in the harvest list supplies the icon used for the header
                // count animation.
                if (materialIcon == null) {
                    materialIcon = materialMaster;
                }
                
                // The stock entry returned for this player and material is increased in place by
                // the harvested amount.
                MaterialPlayerData materialPlayerData = MaterialLoggic.getMaterialPlayerData(player_id, databaseManager.materialPlayerDataList, materialMaster);
                materialPlayerData.amount += material_amount.amount;
                info += materialMaster.material_name + "を" + material_amount.amount.ToString() + "個、";
                // The total adds all amounts whatever the material. For example, 2 of one and 3 of
                // another give 5, and this total drives both the count animation and the pickup
                // sound.
                total_material_amount += material_amount.amount;
            }
            
            var lastGetMaterialList = databaseManager.playerLastGetMaterialList.First(a => a.player_id == player_id);
            lastGetMaterialList.materialList = harvest_master.getMaterialList;
            // The current game day is stored on the tile's data as the day it was last harvested.
            nature_data.last_harvested_day = databaseManager.gameData.day;

            GameObject icon = UILoggic.getMaterialHeaderIconObject(materialIcon);
            icon.GetComponent<UIModule.HarvestCountUI>().animationFromHex(this.gameObject, total_material_amount);
            this.GetComponent<HexRenderer>().renderOpenedSprite();

            // The material sound, the onHarvestAnimationEnd notification and the callback are all
            // delayed 0.7 seconds after the animation starts, so the caller continues only after
            // that wait.
            float wait = 0.7f;
            ManagerBase<UtilManager>.i.wait(wait, () => {
                ManagerBase<SoundManager>.i.getMaterial(total_material_amount);
                NotificationCenter.DefaultCenter.PostNotification(this, "onHarvestAnimationEnd");
                callback();
            });
        }



		/// <summary>
		/// Returns true only when the meeple's player owns the tile and DevelopLoggic returns at
		/// least one candidate. Cost is not checked, so a true result can still open a list of
		/// cards that can't be clicked.
		/// </summary>
		public bool canAction(GameObject meeple) {
            var data = this.GetComponent<Hex>().hexData;
            HexDetailData detail_data = ManagerBase<SolrelioDatabaseManager>.i.hexDetailDataList.First(a => a.hex_detail_id == data.hex_detail_id);
            HexNatureData nature_data = (HexNatureData)detail_data;
            PlayerData pd = meeple.GetComponent<MeepleModule.Meeple>().playerData;
            int player_id = pd.player_id;
            int team_id = pd.team_id;

            if(!nature_data.owner_player_ids.Exists(a => a == player_id)) {
                return false;
            }
            
            List<DevelopMaster> developMasterList = DevelopLoggic.getCanDevlopMasterList(nature_data, SolrelioMasterManager.developMasterList);
            
            if (developMasterList.Count == 0) {
                return false;
            }

            return true;
        }

		/// <summary>
		/// Builds the rows exactly as info does; the difference is the click handler, which applies
		/// the chosen development.
		/// </summary>
		public void action(GameObject meeple, Action callback) {
            var data = this.GetComponent<Hex>().hexData;
            HexDetailData detail_data = ManagerBase<SolrelioDatabaseManager>.i.hexDetailDataList.First(a => a.hex_detail_id == data.hex_detail_id);
            HexNatureData nature_data = (HexNatureData)detail_data;
            PlayerData pd = meeple.GetComponent<MeepleModule.Meeple>().playerData;
            int player_id = pd.player_id;
            int team_id = pd.team_id;
            List<DialogRowAbstact> dialog_rows = new List<DialogRowAbstact>();

            if(!nature_data.owner_player_ids.Exists(a => a == player_id)) {
                return;
            }

            List<DevelopMaster> developMasterList = DevelopLoggic.getCanDevlopMasterList(nature_data, SolrelioMasterManager.developMasterList);
            
            
            foreach (DevelopMaster develop_master in developMasterList) {
                bool canClick = true;
                DialogDevelopRow row = new DialogDevelopRow();
                row.player_id = player_id;
                row.need_material_id_list = new List<string>();
                row.need_material_count_list = new List<int>();
                

                string name = develop_master.develop_name;
                row.point = develop_master.point;
                row.description = develop_master.description;
                row.title = name + "を建設";

                foreach (MaterialAmount material_amount in develop_master.requireMaterialList) {
                    MaterialMaster material_master = SolrelioMasterManager.materialMasterList.First(a => a.material_master_id == material_amount.material_master_id);
                    MaterialMaster amount_material_master = SolrelioMasterManager.materialMasterList.First(a => a.material_master_id == material_amount.material_master_id);
                    row.need_material_id_list.Add(material_master.material_master_id);
                    row.need_material_count_list.Add(material_amount.amount);
                    int hasAmount = ManagerBase<SolrelioDatabaseManager>.i.materialPlayerDataList.Where(a => a.player_id == player_id && a.material_master_id == amount_material_master.material_master_id).Sum(a => a.amount);

                    if(hasAmount < material_amount.amount) {
                        canClick = false;
                    }

                    if (!string.IsNullOrEmpty(develop_master.parent_develop_id) && develop_master.parent_develop_id != nature_data.develop_id) {
                        canClick = false;
                    }
                }

                if (!canClick) {
                    row.canClick = false;
                }

                row.need_turn = 0;
                row.icon_filename = develop_master.sprite_filename;
                dialog_rows.Add(row);
            }

            GameObject.FindObjectOfType<UIModule.CardListView>().renderList(dialog_rows, (_row) => {
                // The clicked row's index maps straight into developMasterList because exactly one
                // row was added per master, in the same order.
                int index = dialog_rows.IndexOf(_row);
                DevelopMaster develop_master = developMasterList[index];
                // The tile's develop_id becomes the chosen development, and the parent_develop_id
                // check compares against it the next time rows are built.
                nature_data.develop_id = develop_master.develop_id;

                // The cost is taken from the acting player's own stock, which the rows were checked
                // against.
                foreach (MaterialAmount material_amount in develop_master.requireMaterialList) {
                    MaterialMaster material_master = SolrelioMasterManager.materialMasterList.First(a => a.material_master_id == material_amount.material_master_id);
                    MaterialPlayerData materialPlayerData = MaterialLoggic.getMaterialPlayerData(player_id, ManagerBase<SolrelioDatabaseManager>.i.materialPlayerDataList, material_master);
                    materialPlayerData.amount -= material_amount.amount;
                }

                // The player's score rises by the same point value that the card showed.
                pd.score += develop_master.point;
                this.GetComponent<HexRenderer>().renderOpenedSprite();



                // The callback waits for the level-up animation. The balloon then shows
                // action_count minus the game's action_index; for example, 5 and 2 show 3.
                this.GetComponent<HexRenderer>().levelup(() => {
                    meeple.GetComponentInChildren<UIModule.BalloonCanvas>().setCount(meeple.GetComponent<MeepleModule.Meeple>().playerData.action_count - ManagerBase<SolrelioDatabaseManager>.i.gameData.action_index);
                    callback();
                });

                List<Vector2> directions = HexLoggic.getDirections();

                List<GameObject> openList = HexLoggic.getHexObjectListFromDirections(this.gameObject, ManagerBase<MapModule.MapManager>.i.hexObjectList, directions);
                // These notifications and hiding the card list run right after the animation
                // starts, before the callback.
                NotificationCenter.DefaultCenter.PostNotification(this, "onUseMaterials");
                NotificationCenter.DefaultCenter.PostNotification(this, "onChangePlayerData");
                GameObject.FindObjectOfType<UIModule.CardListView>().hide();
            });
        }
    }
}
