using System.Collections.Generic;
using System.Linq;

namespace Solrelio
{
	/// <summary>
	/// The saved game of Solrelio, kept under keys of its own prefix.
	/// </summary>
	public class SolrelioDatabaseManager : ManagerBase<SolrelioDatabaseManager>
	{
		/// <summary>
		/// Every save key starts with this prefix, apart from the keys of the other game.
		/// </summary>
		private static string prefix = "SOLRELIO";

		public GameData gameData;
		public UserData userData;
		public List<PlayerData> playerDataList = new List<PlayerData>();
		public List<PlayerVisualData> playerVisualDataList = new List<PlayerVisualData>();
		public List<PlayerLastGetMaterial> playerLastGetMaterialList = new List<PlayerLastGetMaterial>();
		public List<MaterialPlayerData> materialPlayerDataList = new List<MaterialPlayerData>();
		public List<HexAbstractData> hexAbstractDataList = new List<HexAbstractData>();
		/// <summary>
		/// Holds town, nature, road and monument rows together.
		/// </summary>
		public List<HexDetailData> hexDetailDataList = new List<HexDetailData>();
		public List<RecipeOrderData> recipeOrderDataList = new List<RecipeOrderData>();

		/// <summary>
		/// Each kind of hex detail row is saved under its own key, so that a loaded row is again a
		/// town, nature, road or monument row.
		/// </summary>
		public void saveAll()
		{
			SaveWrapper.setData(prefix + "_GameData", gameData);
			SaveWrapper.setData(prefix + "_UserData", userData);
			SaveWrapper.setList(prefix + "_PlayerData", playerDataList);
			SaveWrapper.setList(prefix + "_PlayerVisualData", playerVisualDataList);
			SaveWrapper.setList(prefix + "_PlayerLastGetMaterial", playerLastGetMaterialList);
			SaveWrapper.setList(prefix + "_MaterialPlayerData", materialPlayerDataList);
			SaveWrapper.setList(prefix + "_HexAbstractData", hexAbstractDataList);
			SaveWrapper.setList(prefix + "_HexTownData", hexDetailDataList.OfType<HexTownData>().ToList());
			SaveWrapper.setList(prefix + "_HexNatureData", hexDetailDataList.OfType<HexNatureData>().ToList());
			SaveWrapper.setList(prefix + "_HexRoadData", hexDetailDataList.OfType<HexRoadData>().ToList());
			SaveWrapper.setList(prefix + "_HexMonumentData", hexDetailDataList.OfType<HexMonumentData>().ToList());
			SaveWrapper.setList(prefix + "_RecipeOrderData", recipeOrderDataList);
		}

		/// <summary>
		/// Returns false when no game is saved; gameData and userData are then null.
		/// </summary>
		public bool loadAll()
		{
			gameData = SaveWrapper.getData<GameData>(prefix + "_GameData");
			userData = SaveWrapper.getData<UserData>(prefix + "_UserData");
			playerDataList = SaveWrapper.getList<PlayerData>(prefix + "_PlayerData");
			playerVisualDataList = SaveWrapper.getList<PlayerVisualData>(prefix + "_PlayerVisualData");
			playerLastGetMaterialList = SaveWrapper.getList<PlayerLastGetMaterial>(prefix + "_PlayerLastGetMaterial");
			materialPlayerDataList = SaveWrapper.getList<MaterialPlayerData>(prefix + "_MaterialPlayerData");
			hexAbstractDataList = SaveWrapper.getList<HexAbstractData>(prefix + "_HexAbstractData");
			hexDetailDataList = new List<HexDetailData>();
			hexDetailDataList.AddRange(SaveWrapper.getList<HexTownData>(prefix + "_HexTownData"));
			hexDetailDataList.AddRange(SaveWrapper.getList<HexNatureData>(prefix + "_HexNatureData"));
			hexDetailDataList.AddRange(SaveWrapper.getList<HexRoadData>(prefix + "_HexRoadData"));
			hexDetailDataList.AddRange(SaveWrapper.getList<HexMonumentData>(prefix + "_HexMonumentData"));
			recipeOrderDataList = SaveWrapper.getList<RecipeOrderData>(prefix + "_RecipeOrderData");
			return gameData != null;
		}
	}
}
