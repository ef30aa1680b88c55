using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using UnityEngine;

namespace Lanlemex
{
	/// <summary>
	/// The master tables, read from the JSON files under Resources/Master.
	/// </summary>
	public static class MasterManager
	{
		public static List<DevelopMaster> developMasterList = new List<DevelopMaster>();
		public static List<HexHarvestMaster> hexHarvestMasterList = new List<HexHarvestMaster>();
		public static List<MaterialMaster> materialMasterList = new List<MaterialMaster>();

		/// <summary>
		/// Every call reads the files again and replaces the lists.
		/// </summary>
		public static void loadMasters()
		{
			developMasterList = load<DevelopMaster>("Master/develop_master");
			hexHarvestMasterList = load<HexHarvestMaster>("Master/hex_harvest_master");
			materialMasterList = load<MaterialMaster>("Master/material_master");
		}

		private static List<T> load<T>(string path)
		{
			TextAsset asset = Resources.Load<TextAsset>(path);
			var options = new JsonSerializerOptions { IncludeFields = true };
			options.Converters.Add(new JsonStringEnumConverter());
			return JsonSerializer.Deserialize<List<T>>(asset.text, options);
		}
	}
}
