namespace Cultivation.PanelModule
{
	using UnityEngine;


	public class Panel : MonoBehaviour
	{


		public PanelData panelData;
		private IPanelEvent panelEventComponent;

		public void open()
		{
		}


		/// <summary>
		/// Forwards to the event component on the panel's own GameObject.
		/// </summary>
		public void execute(GameObject meeple)
		{
			this.panelEventComponent = this.GetComponent<IPanelEvent>();
			this.panelEventComponent.execute(meeple);
		}
	}
}
