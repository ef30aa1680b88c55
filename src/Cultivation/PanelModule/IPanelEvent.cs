namespace Cultivation.PanelModule
{
	using UnityEngine;

	/// <summary>
	/// What happens when a meeple reaches a panel: a component on the panel's own GameObject.
	/// </summary>
	public interface IPanelEvent
	{
		void execute(GameObject meeple);
	}
}
