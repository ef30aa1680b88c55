using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Solrelio
{
	public class UILoggic : MonoBehaviour
	{
		/// <summary>
		/// One "name need/have" entry per required material, e.g. "石材 3/1 水 2/0".
		/// </summary>
		public static string toRequestMaterialStr(List<MaterialMaster> materialMasterList, List<MaterialAmount> requireMaterialList, List<MaterialPlayerData> materialPlayerDataList)
		{
			List<string> result = new List<string>();
			foreach (MaterialAmount materialAmount in requireMaterialList)
			{
				MaterialMaster materialMaster = materialMasterList.First(a => a.material_master_id == materialAmount.material_master_id);
				int has = materialPlayerDataList.Where(a => a.material_master_id == materialAmount.material_master_id).Sum(a => a.amount);
				result.Add(materialMaster.material_name + " " + materialAmount.amount.ToString() + "/" + has.ToString());
			}
			return string.Join(" ", result);
		}

		/// <summary>
		/// The icon of the material in the header bar, named by its material_master_id.
		/// </summary>
		public static GameObject getMaterialHeaderIconObject(MaterialMaster materialMaster)
		{
			return GameObject.Find("Canvases/HeaderCanvas/" + materialMaster.material_master_id);
		}
	}
}
