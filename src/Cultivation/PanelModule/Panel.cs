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
		/// Forwards to the event component, which must be assigned before this is called.
		/// </summary>
		public void execute(GameObject meeple)
		{
			this.panelEventComponent.execute(meeple);
		}
	}
}
