namespace Solrelio
{
	/// <summary>
	/// Kind of a map cell. NONE is the default, so a new cell counts as not yet filled.
	/// </summary>
	public enum HexType
	{
		NONE,
		NATURE,
		PLAIN,
		ROAD,
		TOWN,
		MONUMENT,
		SEA,
	}

	/// <summary>
	/// Kind of a resource tile; each has its own ground art and developments.
	/// </summary>
	public enum NatureType
	{
		WATER,
		FACTORY,
		PLAIN,
		FARM,
	}

	/// <summary>
	/// CLOSE is the default, so every cell starts hidden until something opens it.
	/// </summary>
	public enum HexOpenStatus
	{
		CLOSE,
		OPEN,
	}

	public enum TownType
	{
		NONE,
	}
}
