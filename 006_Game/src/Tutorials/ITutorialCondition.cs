namespace Game.Tutorials
{
	/// <summary>
	/// When a booter's tutorial may start. TutorialManager activates the conditions while the app
	/// has focus, deactivates them when it loses it, and boots the first booter whose condition is
	/// valid.
	/// </summary>
	public interface ITutorialCondition
	{
		void Activate();
		void Deactivate();
		bool IsConditionValid();
	}
}
