// A short example of Cultivation's panel: a Panel hands a meeple to the IPanelEvent component on its own GameObject.
using System;
using Cultivation.PanelModule;
using UnityEngine;

public class GreetingPanelEvent : MonoBehaviour, IPanelEvent
{
	public void execute(GameObject meeple)
	{
		Console.WriteLine("[panel] " + meeple.name + " reached " + this.name);
	}
}

public static class PanelExample
{
	public static int Run()
	{
		var panelObject = new GameObject("PANEL_0_0");
		panelObject.AddComponent<GreetingPanelEvent>();
		var panel = panelObject.AddComponent<Panel>();
		panel.execute(new GameObject("MEEPLE_1"));
		return 0;
	}
}
