/*
 * Resolves DevelopMaster entries from a master list in three ways: by a hex's develop_id, by
 * nature and unlock level, or by how much material is available. For levels beyond the list, a
 * master is copied from the highest one of that nature, with its requirement taken from
 * GameBalanceLogic.makeLevelData.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Lanlemex
{
	public class DevelopLogic : MonoBehaviour
	{
		/// <summary>
		/// A null develop_id selects the unlock_level 0 master of the hex's nature. Otherwise the
		/// id must match; a missing id is logged and null is returned.
		/// </summary>
		public static DevelopMaster getDevelopMasterFromHexData( HexAbstractData hexData , List<DevelopMaster> masterList )
		{
			DevelopMaster defaultMaster = masterList.FirstOrDefault( a => a.nature_type == hexData.natureType && a.unlock_level == 0 );
			if( hexData.develop_id == null )
			{
				return defaultMaster;
			}

			bool positive = false;
			
			DevelopMaster master = masterList.FirstOrDefault( a => a.develop_id == hexData.develop_id );
			if( master == null )
			{
				Debug.LogError( hexData.develop_id );
			}
			return master;
		}

		public static DevelopMaster getDevelopMasterFromLevel( NatureType natureType , int unlock_level , List<DevelopMaster> masterList )
		{
			var master = masterList.FirstOrDefault( a => a.nature_type == natureType && a.unlock_level == unlock_level );
			if( master != null )
			{
				return master;
			}
			// With no exact level, the highest-unlock master of this nature is copied; First
			// throws if the list holds none of that nature.
			var last = masterList.Where( a => a.nature_type == natureType ).OrderByDescending( a => a.unlock_level ).First();
			DevelopMaster newMaster = new DevelopMaster();
			newMaster.develop_id = last.develop_id;
			newMaster.develop_name = last.develop_name;
			newMaster.harvest = last.harvest;
			newMaster.nature_type = last.nature_type;
			newMaster.point = last.point;
			newMaster.requireMaterialList = new List<MaterialAmount>();
			foreach( MaterialAmount amount in last.requireMaterialList  )
			{
				MaterialAmount newAmount = new MaterialAmount();
				newAmount.material_master_id = amount.material_master_id;

				float powerN = 1.3f;
				// Example: last at level 3 with amount 100, requested level 5 → 100 × 1.3² = 169.
				float powerValue = Mathf.Pow( powerN , unlock_level - last.unlock_level );
				float temp = amount.amount * powerValue;
				newAmount.amount = Mathf.CeilToInt(temp);

				// The stored amount is replaced by makeLevelData(unlock_level).amount_i, for
				// instance 50 at level 2.
				GameBalanceLogic.LevelData levelData = GameBalanceLogic.makeLevelData(unlock_level);
				newAmount.amount = levelData.amount_i;


				newMaster.requireMaterialList.Add( newAmount );
			}
			newMaster.sprite_filename = last.sprite_filename;
			newMaster.unlock_level = unlock_level;
			return newMaster;
		}

		/// <summary>
		/// Adds the last step between prev01 and prev02, grown by 1.2 per level past lastLevel:
		/// level 5, lastLevel 3, 100 and 80 → 100 + 20 × 1.44 = 128.8, truncated to 128.
		/// </summary>
		public static int makeNeedExp(int level , int lastLevel , int prev01 , int prev02 )
		{
			var abs = Mathf.Abs(prev01 - prev02);
			int diffLevel = level - lastLevel;

			float pow = Mathf.Pow(1.2f , diffLevel );
			float extra = abs * pow;
			float n = prev01 + extra;
			return (int)n;
		}

		public static DevelopMaster getDevelopMasterFromNatureAmount( NatureType natureType , int amount , List<DevelopMaster> masterList )
		{
			DevelopMaster master = null;
			List<DevelopMaster> cands = masterList.Where( a =>a.nature_type == natureType && a.unlock_level > 0 ).ToList();
			// Keeps the last candidate in list order whose first required amount fits within
			// amount; if none fits, falls back to the level 1 master.
			foreach( DevelopMaster c in cands )
			{
				if( getRequireMaterialOne(c).amount <= amount )
				{
					master = c;
				}
			}
			if( master == null )
			{
				master = masterList.Where( a =>a.nature_type == natureType && a.unlock_level == 1 ).FirstOrDefault();
			}
			return master;
		}

		public static MaterialAmount getRequireMaterialOne( DevelopMaster developMaster )
		{
			return developMaster.requireMaterialList[0];
		}
	}
}
