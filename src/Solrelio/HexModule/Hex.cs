using System;
using UnityEngine;

namespace Solrelio.HexModule
{
	/// <summary>
	/// A map cell object; hexData is its saved cell.
	/// </summary>
	public class Hex : MonoBehaviour
	{
		public HexAbstractData hexData;

		public void open()
		{
			open(() => { });
		}

		/// <summary>
		/// A closed hex becomes OPEN and plays its reveal, then calls back; an open hex calls back at
		/// once.
		/// </summary>
		public void open(Action callback)
		{
			if (hexData.open_status == HexOpenStatus.CLOSE)
			{
				hexData.open_status = HexOpenStatus.OPEN;
				GetComponent<HexRenderer>().openEffect(callback);
				return;
			}
			callback();
		}
	}
}
