using System.Collections.Generic;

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
			developMasterList = MasterLoader.load<DevelopMaster>("Master/develop_master");
			hexHarvestMasterList = MasterLoader.load<HexHarvestMaster>("Master/hex_harvest_master");
			materialMasterList = MasterLoader.load<MaterialMaster>("Master/material_master");
		}
	}
}
