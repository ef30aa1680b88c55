/*
 * Static helpers that return fixed setup data: a map plan of size 5 with hex and nature type
 * weights, and the material cost of a road.
 */
namespace Solrelio.PlannerModule
{
	using System.Collections.Generic;
	using UnityEngine;

	public class MapPlanner : MonoBehaviour
	{


		public static MapPlan makeMapPlan(int player_count)
		{
			MapPlan plan = new MapPlan
			{
				size = 5,
				player_count = player_count,
			};
			// The hex weights sum to 17 and the nature weights to 5; Dictionary.Add throws if a
			// key is repeated.
			var hexTypeWeights = new Dictionary<HexType, int>();
			hexTypeWeights.Add(HexType.TOWN, 1);
			hexTypeWeights.Add(HexType.NATURE, 10);
			hexTypeWeights.Add(HexType.PLAIN, 5);
			hexTypeWeights.Add(HexType.MONUMENT, 1);

			var natureTypeWeights = new Dictionary<NatureType, int>();
			natureTypeWeights.Add(NatureType.FACTORY, 2);
			natureTypeWeights.Add(NatureType.WATER, 2);
			natureTypeWeights.Add(NatureType.FARM, 1);


			plan.hexTypeWeights = hexTypeWeights;
			plan.natureTypeWeights = natureTypeWeights;

			return plan;
		}
		
		public static List<MaterialAmount> getRoadMaterialList()
		{
			// A new list is built on each call, so a caller can change it without affecting later
			// calls.
			var list = new List<MaterialAmount>(){
				new MaterialAmount{
					material_master_id = "10",
					amount = 1
				}
			};
			return list;
		}
	}

	public class MapPlan
	{
		public int size;
		public int player_count;
		public Dictionary<HexType, int> hexTypeWeights;
		public Dictionary<NatureType, int> natureTypeWeights;
	}
}
