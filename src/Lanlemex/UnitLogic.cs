using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Lanlemex.UnitModule;

namespace Lanlemex
{
	/// <summary>
	/// Builds the pieces of the tray. A piece's cells are offsets from its origin cell (0,0); put
	/// on the map at (x,y), the cell (dx,dy) lands on (x+dx, y+dy).
	/// </summary>
	public class UnitLogic
	{
		/// <summary>
		/// The colours in play, as a new list each call (callers shuffle it).
		/// </summary>
		public static List<NatureType> getNatureTypeList()
		{
			return new List<NatureType>() { NatureType.RED, NatureType.GREEN, NatureType.BLUE };
		}

		/// <summary>
		/// The number of cells of the next piece, drawn from the deck (1 to 3).
		/// </summary>
		public static int makeUnitCount()
		{
			return UnitDeck.getDeck().drawCount();
		}

		/// <summary>
		/// A connected shape of count cells starting at the origin: each new cell is a free
		/// neighbour of a cell already taken.
		/// </summary>
		public static List<Vector2> makePositionList(int count)
		{
			List<Vector2> result = new List<Vector2>();
			result.Add(Vector2.zero);
			while (result.Count < count)
			{
				Vector2 parent = result[Random.Range(0, result.Count)];
				foreach (Vector2 direction in HexLogic.getDirections().Shuffle())
				{
					Vector2 position = parent + direction;
					if (!result.Exists(a => a == position))
					{
						result.Add(position);
						break;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Colours the cells with colours drawn from the deck, one different colour a cell.
		/// </summary>
		public static List<HexAbstractData> makeUnit(List<Vector2> positionList)
		{
			List<NatureType> natureTypeList = UnitDeck.getDeck().drawNature(positionList.Count);
			List<HexAbstractData> result = new List<HexAbstractData>();
			for (int i = 0; i < positionList.Count; i++)
			{
				result.Add(makeHexData(positionList[i], natureTypeList[i]));
			}
			return result;
		}

		/// <summary>
		/// The map cells where the piece's origin can go so that every cell of the piece is on an
		/// empty map cell.
		/// </summary>
		public static List<HexAbstractData> getCanSetHexList(List<HexAbstractData> unitHexList, List<HexAbstractData> mapHexList)
		{
			List<HexAbstractData> result = new List<HexAbstractData>();
			foreach (HexAbstractData origin in mapHexList)
			{
				bool canSet = unitHexList.All(u => mapHexList.Exists(a => a.x == origin.x + u.x && a.y == origin.y + u.y && a.hexType == HexType.NONE));
				if (canSet)
				{
					result.Add(origin);
				}
			}
			return result;
		}

		/// <summary>
		/// The tutorial's pieces. The first fits only on (-1,3)+(0,3). The second fits on
		/// (1,2)+(1,1); one rotation swaps its colours, so its blue cell lands on (1,2) beside
		/// the first piece's blue cell on (0,3) and the two harvest.
		/// </summary>
		public static List<UnitData> makeUnitDataListTutorial()
		{
			UnitData dragUnit = new UnitData();
			dragUnit.hexList.Add(makeHexData(new Vector2(0, 0), NatureType.RED));
			dragUnit.hexList.Add(makeHexData(new Vector2(1, 0), NatureType.BLUE));

			UnitData rotateUnit = new UnitData();
			rotateUnit.hexList.Add(makeHexData(new Vector2(0, 0), NatureType.GREEN));
			rotateUnit.hexList.Add(makeHexData(new Vector2(0, -1), NatureType.BLUE));

			return new List<UnitData>() { dragUnit, rotateUnit };
		}

		/// <summary>
		/// The building piece a level-up deals: one cell of the master's colour carrying its
		/// develop id.
		/// </summary>
		public static UnitData makeUnitDataDevelop(DevelopMaster developMaster)
		{
			HexAbstractData hexData = makeHexData(Vector2.zero, developMaster.nature_type);
			hexData.develop_id = developMaster.develop_id;

			UnitData unitData = new UnitData();
			unitData.develop_id = developMaster.develop_id;
			unitData.hexList.Add(hexData);
			return unitData;
		}

		private static HexAbstractData makeHexData(Vector2 position, NatureType natureType)
		{
			HexAbstractData hexData = new HexAbstractData();
			hexData.x = (int)position.x;
			hexData.y = (int)position.y;
			hexData.hexType = HexType.NATURE;
			hexData.natureType = natureType;
			return hexData;
		}
	}
}
