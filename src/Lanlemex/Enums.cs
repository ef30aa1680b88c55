namespace Lanlemex
{
	/// <summary>
	/// The colour of a tile. NONE (0) is the colour of an empty cell; the colours in play are those
	/// of UnitLogic.getNatureTypeList().
	/// </summary>
	public enum NatureType
	{
		NONE = 0,
		RED,
		GREEN,
		BLUE,
		YELLOW,
	}

	/// <summary>
	/// What stands on a cell. NONE must stay 0: new cells are empty by default. GARBAGE is the
	/// renderer's name for that empty ground (HexRenderer draws and highlights it), so it is NONE.
	/// </summary>
	public enum HexType
	{
		NONE = 0,
		NATURE,
		GARBAGE = NONE,
		PORTAL = 3,
	}

	public enum HelpItemType
	{
		TRASH,
	}
}
