using System.Linq;
using UnityEngine;
using Lanlemex.UIModule;

namespace Lanlemex
{
	public class UILogic
	{
		/// <summary>
		/// The harvest gauge of the material's colour in the header; harvested icons fly to it.
		/// </summary>
		public static GameObject getMaterialHeaderIconObject(MaterialMaster materialMaster)
		{
			NatureType natureType = MaterialLogic.getNatureTypeFromMaterialMasterId(materialMaster.material_master_id);
			return GameObject.FindObjectOfType<UIHarvestGaugeManager>().gaugeList.First(a => a.GetComponent<UIHarvestGauge>().targetNatureType == natureType);
		}

		public static Color getNatureColor(MaterialMaster materialMaster)
		{
			switch (MaterialLogic.getNatureTypeFromMaterialMasterId(materialMaster.material_master_id))
			{
				case NatureType.RED:
					return Pallete.FIRE_RED;
				case NatureType.GREEN:
					return Pallete.LEAF_GREEN;
				case NatureType.BLUE:
					return Pallete.WATER_BLUE;
				case NatureType.YELLOW:
					return Pallete.HONEY_ORANGE;
			}
			return Pallete.GRAY;
		}

		/// <summary>
		/// The material's colour at 70% brightness.
		/// </summary>
		public static Color getNatureDarkColor(MaterialMaster materialMaster)
		{
			Color color = getNatureColor(materialMaster);
			return new Color(color.r * 0.7f, color.g * 0.7f, color.b * 0.7f, color.a);
		}

		/// <summary>
		/// A world point as a position on a screen-space overlay canvas (screen pixels).
		/// </summary>
		public static Vector3 worldToRectPosition(Vector3 worldPosition)
		{
			Vector3 screenPosition = Camera.main.WorldToScreenPoint(worldPosition);
			return new Vector3(screenPosition.x, screenPosition.y, 0);
		}
	}
}
