using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using UnityEngine;

namespace Solrelio
{
	/// <summary>
	/// The master tables, read from the JSON files under Resources/SolrelioMaster.
	/// </summary>
	public static class SolrelioMasterManager
	{
		public static List<MaterialMaster> materialMasterList;
		public static List<DevelopMaster> developMasterList;
		public static List<TownMaster> townMasterList;
		public static List<MonumentMaster> monumentMasterList;
		public static List<HexHarvestMaster> hexHarvestMasterList;

		/// <summary>
		/// Reads every table again, so calling it twice gives the same lists.
		/// </summary>
		public static void loadMasters()
		{
			materialMasterList = load<MaterialMaster>("Material");
			developMasterList = load<DevelopMaster>("Develop");
			townMasterList = load<TownMaster>("Town");
			monumentMasterList = load<MonumentMaster>("Monument");
			hexHarvestMasterList = load<HexHarvestMaster>("HexHarvest");
		}

		static List<T> load<T>(string name)
		{
			var options = new JsonSerializerOptions { IncludeFields = true };
			// Enums are written by name, e.g. "FACTORY".
			options.Converters.Add(new JsonStringEnumConverter());
			TextAsset textAsset = Resources.Load<TextAsset>("SolrelioMaster/" + name);
			return JsonSerializer.Deserialize<List<T>>(textAsset.text, options);
		}
	}
}
