/*
 * Harvest timing helpers that give the days since the last harvest, the harvest master that is due
 * and progress toward it as a percent, reading SolrelioMasterManager.hexHarvestMasterList.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Solrelio
{
	public class HarvestLoggic : MonoBehaviour
	{
		public static int getDays(GameData gameData, HexNatureData natureData)
		{
			int days = gameData.day - natureData.last_harvested_day;
			return days;
		}

		public static HexHarvestMaster getCanHarvestMaster(List<HexHarvestMaster> harvestMasterList, HexNatureData natureData, int days)
		{
			// Returns the first entry for the develop_id whose require_day is at most days, or
			// null when none is due.
			HexHarvestMaster master = SolrelioMasterManager.hexHarvestMasterList.Where(a => a.develop_id == natureData.develop_id && a.require_day <= days).FirstOrDefault();
			return master;
		}
		public static float getPercentHarvest(List<HexHarvestMaster> harvestMasterList, HexNatureData natureData, int days, int day_action_max, int day_action_index)
		{
			float percent = 0;
            HexHarvestMaster master = SolrelioMasterManager.hexHarvestMasterList.Where(a => a.develop_id == natureData.develop_id).FirstOrDefault();
            if (master != null) {
                if (master.require_day == 1) {
                    return percent;
                }
                // Progress counts actions: e.g. require_day 3, day_action_max 4, days 1 and index
                // 2 give 6 / 12 * 100 = 50; the result is not capped at 100, and require_day 1
                // always gives 0.
                int harvestCount = master.require_day * day_action_max ;
                int currentCount = days * day_action_max + day_action_index;
                percent = (float)currentCount / (float)harvestCount * 100;
            }
            return percent;
		}
	}
}
