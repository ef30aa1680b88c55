// Cultivation's panel hands a meeple to the event component on its own GameObject.
using Cultivation.PanelModule;
using UnityEngine;
using Xunit;

public class PanelTests
{
	class RecordingEvent : MonoBehaviour, IPanelEvent
	{
		public GameObject reached;
		public void execute(GameObject meeple) { reached = meeple; }
	}

	[Fact]
	public void ExecuteReachesTheEventComponent()
	{
		Engine.Reset();
		var panelObject = new GameObject("PANEL");
		var panelEvent = panelObject.AddComponent<RecordingEvent>();
		var meeple = new GameObject("MEEPLE");
		panelObject.AddComponent<Panel>().execute(meeple);
		Assert.Same(meeple, panelEvent.reached);
	}
}
