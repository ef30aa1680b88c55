namespace Cultivation.PanelModule
{
	/// <summary>
	/// Kind of a map panel.
	/// </summary>
	public enum PanelType
	{
	}
}
