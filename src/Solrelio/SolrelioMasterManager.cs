using System.Collections.Generic;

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
			materialMasterList = MasterLoader.load<MaterialMaster>("SolrelioMaster/Material");
			developMasterList = MasterLoader.load<DevelopMaster>("SolrelioMaster/Develop");
			townMasterList = MasterLoader.load<TownMaster>("SolrelioMaster/Town");
			monumentMasterList = MasterLoader.load<MonumentMaster>("SolrelioMaster/Monument");
			hexHarvestMasterList = MasterLoader.load<HexHarvestMaster>("SolrelioMaster/HexHarvest");
		}
	}
}
