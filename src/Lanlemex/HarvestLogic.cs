/*
 * Finds the harvest master whose develop_id matches the given develop master, logging the id and
 * returning null when none matches. getMulti maps combo 2 to 2, combo 3 to 4 and any other combo
 * to 1.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Lanlemex
{
	public class HarvestLogic : MonoBehaviour
	{
		public static HexHarvestMaster getHarvestMasterFromDevelop( DevelopMaster developMaster, List<HexHarvestMaster> harvestMasterList )
		{
			if(developMaster == null)
			{
				Debug.LogError( "DEVELOP MASTER NOT FOUND");
			}
			HexHarvestMaster harvestMaster = harvestMasterList.FirstOrDefault( a => a.develop_id == developMaster.develop_id );
			if( harvestMaster == null )
			{
				Debug.LogError(developMaster.develop_id);
			}
			return harvestMaster;
		}

		public static int getMulti( int combo )
		{
			int m = 1;
			if(combo == 2)
			{
				m = 2;
			}
			if(combo == 3)
			{
				m = 4;
			}
			return m;
		}
	}
}
