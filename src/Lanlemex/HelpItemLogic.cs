/*
 * Fetches the per-type help item record from the database manager, adding one with zero uses on
 * first request, and prices the next use from its use_count.
 */
using System.Linq;
using UnityEngine;

namespace Lanlemex
{
	public class HelpItemLogic : MonoBehaviour
	{
		public static HelpItemData getHelpItemData( HelpItemType helpItemType )
		{
			HelpItemData helpItemData = ManagerBase<DatabaseManager>.i.helpItemDataList.FirstOrDefault( a => a.helpItemType == helpItemType );
			if ( helpItemData == null )
			{
				helpItemData = new HelpItemData();
				helpItemData.helpItemType = helpItemType;
				helpItemData.use_count = 0;
				ManagerBase<DatabaseManager>.i.helpItemDataList.Add( helpItemData );
			}

			return helpItemData;
		}

		/// <summary>
		/// Cost doubles per use: 0 uses → 100, 3 uses → 800.
		/// </summary>
		public static int getCost( HelpItemData helpItemData )
		{
			float def = 100f;
			float a = def * 
			Mathf.Pow( 2f , helpItemData.use_count );
			a = Mathf.Abs(a);
			return (int)a;
		}
	}
}
