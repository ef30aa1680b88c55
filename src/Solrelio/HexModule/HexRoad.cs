/*
 * Lets a meeple act on a road hex by offering a dialog to build a level-1 town. With
 * isRoadPlannable fixed to false, the town row is the only row, so dialog index 0 always means
 * "build town". Choosing it turns the hex into a town: the data is swapped, materials are spent,
 * this hex and its neighbours are redrawn, and the level-up effect plays. The meeple's action
 * finishes inside the effect callback, and the road component then removes itself. Any other
 * choice just runs the callback.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Solrelio.PlannerModule;
using Solrelio.GameModule;
using Solrelio.MapModule;
using Solrelio.MeepleModule;
using Solrelio.UIModule;

namespace Solrelio.HexModule
{
  public class HexRoad : MonoBehaviour, IHexActionable
  {
    /// <summary>
    /// Road hexes accept any meeple unconditionally.
    /// </summary>
    public bool canAction(GameObject meeple)
    {
      return true;
    }

    public void action(GameObject meeple, System.Action callback)
    {
      var hexData = this.GetComponent<Hex>().hexData;
      var detailData = ManagerBase<SolrelioDatabaseManager>.i.hexDetailDataList.Where(
        a => a.hex_detail_id == hexData.hex_detail_id).FirstOrDefault();

      var playerId = meeple.GetComponent<Meeple>().playerData.player_id;

      // Create Dialog
      var isRoadPlannable = false;
      // The road row is switched off by its flag, so only the town row is added below.
      var isTownPlannable = true;

      var dialogRowList = new List<DialogRowAbstact>();

      #region ROAD
      if (isRoadPlannable)
      {
        var dialogRow = new DialogDevelopRow();
        dialogRow.player_id = playerId;
        dialogRow.need_material_id_list = new List<string>();
        dialogRow.need_material_count_list = new List<int>();

        dialogRow.title = "道を作る。";
        dialogRow.point = 1;

        var requireMaterialList = MapPlanner.getRoadMaterialList();
        foreach (MaterialAmount amount in requireMaterialList)
        {
          // check in master
          var currentMaster = SolrelioMasterManager.materialMasterList.First(
            a => a.material_master_id == amount.material_master_id
            );
          var needMaster = SolrelioMasterManager.materialMasterList.First(
            a => a.material_master_id == amount.material_master_id
            );

          // Returns null when the player has no holding of the material or holds less than needed,
          // e.g. holding 2 of a required 3.
          var player = ManagerBase<SolrelioDatabaseManager>.i.materialPlayerDataList.Where(
            a => a.player_id == playerId &&
            a.material_master_id == amount.material_master_id &&
            a.amount >= amount.amount).FirstOrDefault();

          dialogRow.need_material_id_list.Add(currentMaster.material_master_id);
          dialogRow.need_material_count_list.Add(amount.amount);
          if (player == null)
          {
            dialogRow.canClick = false;

          }
          dialogRowList.Add(dialogRow);
        }
      }
      #endregion

      #region TOWN
      if (isTownPlannable)
      {
        // One shortage in any required material is enough to make the whole town row unclickable.
        var isOk = true;
        var town = SolrelioMasterManager.townMasterList.First(
          a => a.town_level == 1);
        var dialogRow = new DialogDevelopRow();
        dialogRow.player_id = playerId;
        dialogRow.need_material_id_list = new List<string>();
        dialogRow.need_material_count_list = new List<int>();

        var townTitle = HexLoggic.getTownName(town.town_level);
        dialogRow.title = townTitle + "を作る。";
        dialogRow.point = town.point;

        var requireMaterialList = town.requireMaterialList;
        foreach (MaterialAmount amount in requireMaterialList)
        {
          // check in master
          var currentMaster = SolrelioMasterManager.materialMasterList.First(
            a => a.material_master_id == amount.material_master_id
            );
          var needMaster = SolrelioMasterManager.materialMasterList.First(
            a => a.material_master_id == amount.material_master_id
            );

          var player = ManagerBase<SolrelioDatabaseManager>.i.materialPlayerDataList.Where(
            a => a.player_id == playerId &&
            a.material_master_id == amount.material_master_id &&
            a.amount >= amount.amount).FirstOrDefault();

          dialogRow.need_material_id_list.Add(currentMaster.material_master_id);
          dialogRow.need_material_count_list.Add(amount.amount);
          if (player == null)
          {
            isOk = false;
          }
        }

        if (!isOk)
        {
          dialogRow.canClick = false;
        }
        dialogRowList.Add(dialogRow);
      }
      #endregion

      DialogManager.nature(HexLoggic.getHexName(hexData, detailData), string.Empty, dialogRowList, (DialogCallback c) =>
      {
        // Index 0 is the town row, since no road row was added ahead of it.
        if (c.index == 0)
        {
          var town = SolrelioMasterManager.townMasterList.First(a => a.town_level == 1);
          hexData.hex_type = HexType.TOWN;
          var townData = new HexTownData
          {
            hex_detail_id = hexData.hex_detail_id,
            town_level = town.town_level,
            town_type = TownType.NONE,
            owner_player_id = playerId,
          };
          // The new town record reuses the same hex_detail_id, and the old record is removed, so
          // later lookups by that id find the town data.
          ManagerBase<SolrelioDatabaseManager>.i.hexDetailDataList.Add(townData);
          ManagerBase<SolrelioDatabaseManager>.i.hexDetailDataList.Remove(detailData);

          // Use Materials
          foreach (MaterialAmount amount in town.requireMaterialList)
          {
            // Re-finds each holding with the same "enough" filter and subtracts the requirement,
            // e.g. 5 held minus 3 required leaves 2.
            var player = ManagerBase<SolrelioDatabaseManager>.i.materialPlayerDataList.Where(
              a => a.player_id == playerId &&
              a.material_master_id == amount.material_master_id &&
              a.amount >= amount.amount).FirstOrDefault();
            player.amount -= amount.amount;
          }

          // hex_type is already TOWN here, so renderOpenedSprite draws the town. Neighbours are
          // redrawn so road covers that depend on surrounding hexes update.
          this.gameObject.AddComponent<HexTown>();
          this.GetComponent<HexRenderer>().renderOpenedSprite();

          var roundHexObjectList = HexLoggic.getHexObjectListFromDirections(
            this.gameObject, ManagerBase<MapManager>.i.hexObjectList, HexLoggic.getDirections());
          foreach (GameObject hexObject in roundHexObjectList)
          {
            hexObject.GetComponent<HexRenderer>().renderOpenedSprite();
          }

          // Finishing the meeple's action waits for levelup's 0.5 s delay. The balloon then shows
          // the remaining actions: action_count minus the game's action_index.
          this.GetComponent<HexRenderer>().levelup( () => {
              ManagerBase<GameManager>.i.finishAction(meeple);
              meeple.GetComponentInChildren<BalloonCanvas>().setCount(meeple.GetComponent<Meeple>().playerData.action_count - ManagerBase<SolrelioDatabaseManager>.i.gameData.action_index);
              callback();
            }
          );
          this.GetComponent<HexTown>().levelup();

          // Notify
          NotificationCenter.DefaultCenter.PostNotification(this, "onUseMaterials");

          // Removing HexRoad makes the hex stop acting as a road.
          Destroy(this.GetComponent<HexRoad>());
        }
        else { callback(); }
      });
    }
  }
}
