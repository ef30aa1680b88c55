using System;
using System.Collections.Generic;

namespace Solrelio
{
	/// <summary>
	/// What a nature tile can be. The level-0 row of a nature type is the undeveloped tile; a row
	/// can be built when the nearby town level equals creatable_town_level, on top of
	/// parent_develop_id (none: on the undeveloped tile).
	/// </summary>
	[Serializable]
	public class DevelopMaster
	{
		public string develop_id;
		public string parent_develop_id;
		public string develop_name;
		public string description;
		/// <summary>
		/// Under Image/Cover/Building/.
		/// </summary>
		public string sprite_filename;
		public NatureType nature_type;
		public int creatable_town_level;
		public int point;
		public List<MaterialAmount> requireMaterialList;
	}

	[Serializable]
	public class TownMaster
	{
		public int town_level;
		public int point;
		public string description;
		public string sprite_filename;
		public List<MaterialAmount> requireMaterialList;
	}

	[Serializable]
	public class MonumentMaster
	{
		public string monument_id;
		public string sprite_filename;
	}

	/// <summary>
	/// A tile with develop_id gives getMaterialList once require_day days have passed since its
	/// last harvest.
	/// </summary>
	[Serializable]
	public class HexHarvestMaster
	{
		public string develop_id;
		public int require_day;
		public List<MaterialAmount> getMaterialList;
	}
}
