/*
 * Helpers for player materials: they scale icons by amount, find or create per-player material
 * records, look up masters and convert among NatureType, material master ids and lowercase colour
 * names. The colour-to-id mapping is repeated in three switches and the colour names in two more,
 * so a new colour must be added to each to stay consistent. Team totals sum the per-player records
 * that match one master id.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Lanlemex
{   
    public class MaterialLogic : MonoBehaviour
    {

        public static float getMaterialIconScale(int amount)
        {
            // Each key is a threshold, and the result is the value of the last key enumerated that
            // amount reaches, so amounts below 1 give 0. With the keys visited in ascending order,
            // 60 gives 4.0 through the 50 entry and 250 gives 8.0.
            Dictionary<int, float> valueTable = new Dictionary<int, float>();
            //拡大率
            float baseScale = 0.8f;

            //1，2，20，50，100,200だな
            valueTable.Add(1, baseScale);
            valueTable.Add(2, baseScale * 2);
            valueTable.Add(20, baseScale * 3);
            valueTable.Add(50, baseScale * 5);
            valueTable.Add(100, baseScale * 7);
            valueTable.Add(200, baseScale * 10);

            float result = 0;
            foreach(var pair in valueTable)
            {
                if(amount >= pair.Key)
                {
                    result = pair.Value;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the matching record, or creates one with amount 0 and appends it to the caller's
        /// list, so later calls return that same object and changes to its amount stay in the list.
        /// </summary>
        public static MaterialPlayerData getMaterialPlayerData(int player_id, List<MaterialPlayerData> playerDataListAll, MaterialMaster materialMaster)
        {
            var result = playerDataListAll.Where(a => a.player_id == player_id && a.material_master_id == materialMaster.material_master_id).FirstOrDefault();
            if (result == null)
            {
                result = new MaterialPlayerData();
                result.material_master_id = materialMaster.material_master_id;
                result.amount = 0;
                result.player_id = player_id;
                playerDataListAll.Add(result);
            }
            return result;
        }

        public static MaterialMaster getMaterialMasterFromMaterialAmount(List<MaterialMaster> masterList, MaterialAmount materialAmount)
        {
            string master_id = materialAmount.material_master_id;

            // First throws InvalidOperationException when no master has this id.
            var result = masterList.First(a => a.material_master_id == master_id);
               

            return result;
        }

        public static string getMateriaMasterIdFromNatureType(NatureType natureType)
        {
            // Types with no case, such as NONE, leave 0 and return "0".
            int master_id = 0;
            switch (natureType)
            {
                case NatureType.BLUE:
                    master_id = 10;
                    break;
                case NatureType.GREEN:
                    master_id = 30;
                    break;
                case NatureType.RED:
                    master_id = 40;
                    break;
                case NatureType.YELLOW:
                    master_id = 1;
                    break;
            }
            return master_id.ToString();
        }

        public static NatureType getNatureTypeFromMaterialMasterId(string master_id)
        {
            // Matching is by exact string, so "01" gives NONE here, while
            // convertMaterialIdToMaterialName parses it as 1 and returns "yellow".
            if (master_id == "1")
            {
                return NatureType.YELLOW;
            }
            else if (master_id == "40")
            {
                return NatureType.RED;
            }
            else if (master_id == "30")
            {
                return NatureType.GREEN;
            }
            else if (master_id == "10")
            {
                return NatureType.BLUE;
            }
            else
            {
                return NatureType.NONE;
            }
        }

        /// <summary>
        /// IDを文字列に変更
        /// </summary>
        public static string convertMaterialIdToMaterialName(string material_master_id)
        {
            // int.Parse throws FormatException on a non-numeric id; numbers with no case fall
            // through to an empty string.
            switch (int.Parse(material_master_id))
            {

                case 1:
                    return "yellow";
                case 10:
                    return "blue";
                case 30:
                    return "green";
                case 40:
                    return "red";
                default:
                    break;
            }
            
            return string.Empty;
        }

        public static string convertNatureTypeToString(NatureType natureType)
        {
            // Types with no case, such as NONE, return an empty string.
            string result = string.Empty;
            switch (natureType)
            {
                case NatureType.BLUE:
                    result = "blue";
                    break;

                case NatureType.RED:
                    result = "red";
                    break;

                case NatureType.YELLOW:
                    result = "yellow";
                    break;

                case NatureType.GREEN:
                    result = "green";
                    break;
            }
            return result;
        }

        public static NatureType convertStringToNatureType(string nature_type)
        {
            // Matching is case-sensitive, so "Red" or an empty string returns NONE.
            switch (nature_type)
            {
                case "green":
                    return NatureType.GREEN;

                case "blue":
                    return NatureType.BLUE;

                case "red":
                    return NatureType.RED;

                case "yellow":
                    return NatureType.YELLOW;

                default:
                    return NatureType.NONE;
            }
        }

        public static int getMaterialAmountTeam(int team_id, List<PlayerData> playerDataList, List<MaterialPlayerData> materialDataListAll, MaterialMaster materialMaster)
        {
            int amount = 0;

            
            var playerDataListTeam = playerDataList.Where(a => a.team_id == team_id).ToList();

            foreach (PlayerData playerData in playerDataListTeam)
            {
                int player_id = playerData.player_id;
                // Players with no record for this master add nothing; a player with several
                // records counts only the first.
                MaterialPlayerData materialPlayerData = materialDataListAll.Where(a => a.player_id == player_id && a.material_master_id == materialMaster.material_master_id).FirstOrDefault();
                if (materialPlayerData != null)
                {
                    amount += materialPlayerData.amount;
                }
            }
            
            return amount;
        }
    }
}
