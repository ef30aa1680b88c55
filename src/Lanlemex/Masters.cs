using System;
using System.Collections.Generic;

namespace Lanlemex
{
	/// <summary>
	/// A tile grade of one colour. unlock_level 0 is the plain tile, 1 and up are buildings; the
	/// first required amount is both the gauge cost of that level and the merge total the
	/// building needs.
	/// </summary>
	[Serializable]
	public class DevelopMaster
	{
		public string develop_id;
		public string develop_name;
		public int harvest;
		public NatureType nature_type;
		public int point;
		public List<MaterialAmount> requireMaterialList = new List<MaterialAmount>();
		public string sprite_filename;
		public int unlock_level;
	}

	/// <summary>
	/// The materials one tile of a develop master yields when it is in a chain.
	/// </summary>
	[Serializable]
	public class HexHarvestMaster
	{
		public string develop_id;
		public List<MaterialAmount> getMaterialList = new List<MaterialAmount>();
	}
}

/// <summary>
/// An amount of one material, and a material: the same in both games.
/// </summary>
[Serializable]
public class MaterialAmount
{
	public string material_master_id;
	public int amount;
}

[Serializable]
public class MaterialMaster
{
	public string material_master_id;
	public string material_name;
	public string sprite_filename;
}
