namespace Cultivation.PanelModule
{
	using UnityEngine;


	public class Panel : MonoBehaviour
	{


		public PanelData panelData;
		private IPanelEvent panelEventComponent;

		void Awake()
		{
			this.panelEventComponent = this.GetComponent<IPanelEvent>();
		}

		public void open()
		{
		}


		/// <summary>
		/// Forwards to the event component on the panel's own GameObject.
		/// </summary>
		public void execute(GameObject meeple)
		{
			this.panelEventComponent.execute(meeple);
		}
	}
}
