/*
 * Plain data holder for a panel's grid coordinates, type and detail data.
 */
namespace Cultivation.PanelModule
{
	using UnityEngine;
	using Solrelio;

	public class PanelData
	{
		public int x;
		public int y;

		public PanelType panelType;
		public PanelDetailData detailData;
	}


	public class PanelDetailData
	{
	}
}
