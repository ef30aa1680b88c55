namespace Lanlemex.TutorialModule
{
	/// <summary>
	/// A step of the tutorial. update returns the next step, or null to stay.
	/// </summary>
	public interface ITutorialState
	{
		void enter(TutorialManager m);
		ITutorialState update(TutorialManager m);
	}
}
