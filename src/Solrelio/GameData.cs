using System;
using System.Collections.Generic;

namespace Solrelio
{
	/// <summary>
	/// Progress of the running game: the day, and the action within the day of the player whose
	/// turn it is.
	/// </summary>
	[Serializable]
	public class GameData
	{
		public int turn_total;
		public int turn_index;
		public int action_index;
		public int day;
		public int dayMax;
	}

	/// <summary>
	/// Kept across games.
	/// </summary>
	[Serializable]
	public class UserData
	{
		public int scoreHigh;
	}

	[Serializable]
	public class PlayerData
	{
		public int player_id;
		public int team_id;
		public int score;
		public int x;
		public int y;
		/// <summary>
		/// Actions the player has per day.
		/// </summary>
		public int action_count;
		public int order_index;
	}

	[Serializable]
	public class PlayerVisualData
	{
		public int player_id;
		public int color_number;
		public int meeple_number;
	}

	/// <summary>
	/// The materials the player got by the last harvest.
	/// </summary>
	[Serializable]
	public class PlayerLastGetMaterial
	{
		public int player_id;
		public List<MaterialAmount> materialList;
	}

	/// <summary>
	/// The stock of one material of one player.
	/// </summary>
	[Serializable]
	public class MaterialPlayerData
	{
		public int player_id;
		public string material_master_id;
		public int amount;
	}

	[Serializable]
	public class RecipeOrderData
	{
		public string hex_detail_id;
	}

	/// <summary>
	/// A map cell; the data that depends on its type is the HexDetailData with the same
	/// hex_detail_id.
	/// </summary>
	[Serializable]
	public class HexAbstractData
	{
		public int map_id;
		public int x;
		public int y;
		public HexType hex_type;
		public string hex_detail_id;
		public HexOpenStatus open_status;
	}

	[Serializable]
	public class HexDetailData
	{
		public string hex_detail_id;
	}

	[Serializable]
	public class HexNatureData : HexDetailData
	{
		public NatureType nature_type;
		public string develop_id;
		public int last_harvested_day;
		/// <summary>
		/// The highest level of the towns next to this tile.
		/// </summary>
		public int near_town_level;
		/// <summary>
		/// Players who raised a town next to this tile; only they may build developments on it.
		/// </summary>
		public List<int> owner_player_ids = new List<int>();
	}

	[Serializable]
	public class HexTownData : HexDetailData
	{
		public int town_level;
		public TownType town_type;
		/// <summary>
		/// 0 while nobody owns the town.
		/// </summary>
		public int owner_player_id;
	}

	[Serializable]
	public class HexRoadData : HexDetailData
	{
		public int owner_player_id;
	}

	[Serializable]
	public class HexMonumentData : HexDetailData
	{
		public string monument_id;
	}
}
