/*
 * Looks up material master data and per-player material holdings kept in shared lists, creating a
 * holding the first time it is asked for. getMaterialAmountTeam sums holdings over every player of
 * a team. A holding created by getMaterialPlayerData counts towards its team from then on.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Solrelio
{
    public class MaterialLoggic : MonoBehaviour
    {

        /// <summary>
        /// 持っている素材データの作成
        /// chuui!!! 作成した時点でDataListに入れてる！！！
        /// </summary>
        /// <param name="player_id"></param>
        /// <param name="playerDataListAll"></param>
        /// <param name="materialMaster"></param>
        /// <returns></returns>
        public static MaterialPlayerData getMaterialPlayerData(int player_id, List<MaterialPlayerData> playerDataListAll, MaterialMaster materialMaster)
        {
            //取得するデータ
            MaterialPlayerData materialPlayerData = playerDataListAll.Where(a => a.player_id == player_id && a.material_master_id == materialMaster.material_master_id).FirstOrDefault();

            // When the player has no holding for this material, a new one with amount 0 is added
            // to playerDataListAll. The caller's list grows, and later lookups return this same
            // object. If several holdings match, the first one is returned.
            if (materialPlayerData == null)
            {
                //新規で作る
                materialPlayerData = new MaterialPlayerData();
                materialPlayerData.material_master_id = materialMaster.material_master_id;
                materialPlayerData.amount = 0;
                materialPlayerData.player_id = player_id;

                //入れておく
                playerDataListAll.Add(materialPlayerData);
            }

            return materialPlayerData;
        }

        /// <summary>
        /// マスターデータの取得
        /// </summary>
        /// <param name="masterList"></param>
        /// <param name="materialAmount"></param>
        /// <returns></returns>
        public static MaterialMaster getMaterialMaster(List<MaterialMaster> masterList, MaterialAmount materialAmount)
        {
            string master_id = materialAmount.material_master_id;

            // First throws InvalidOperationException when no master has the requested id.
            return masterList.Where(a => a.material_master_id == master_id).First();
        }

        /// <summary>
        /// チームにある素材の数
        /// </summary>
        /// <param name="team_id"></param>
        /// <param name="playerDataList"></param>
        /// <param name="materialDataListAll"></param>
        /// <param name="materialMaster"></param>
        /// <returns></returns>
        public static int getMaterialAmountTeam(int team_id, List<PlayerData> playerDataList, List<MaterialPlayerData> materialDataListAll, MaterialMaster materialMaster)
        {
            //余っている素材数
            int over_amount = 0;

            //余っているをプラスするのはチームまでだから、チームを参照
            List<PlayerData> teamPlayerDataList =
                playerDataList.Where(a => a.team_id == team_id).ToList();

            //チーム同士でできるものを確認
            foreach (PlayerData playerData in teamPlayerDataList)
            {
                // Players without a holding for the material add nothing. Two teammates holding 3
                // and 4 give 7.
                int player_id = playerData.player_id;

                //そのプレイヤーが持っている素材の中を確認
                MaterialPlayerData hasMaterialData = materialDataListAll.Where(a => a.player_id == player_id && a.material_master_id == materialMaster.material_master_id).FirstOrDefault();

                //持っていないはある得る
                if (hasMaterialData != null)
                {
                    over_amount = over_amount + hasMaterialData.amount;

                }

            }

            return over_amount;
        }

    }

}
