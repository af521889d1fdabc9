using Game.Tutorials;

namespace UserInterface.Tutorials
{
	/// <summary>
	/// When a tutorial may start: a subclass listens to the game's events while TutorialManager
	/// keeps it active and calls InvokeCallback when its moment has come. From then on the
	/// condition is valid, and the manager tries at once to start the next tutorial.
	/// </summary>
	public abstract class TutorialCondition : ITutorialCondition
	{
		bool isActive;
		bool isValid;

		protected abstract void RegisterEvents();

		protected abstract void UnregisterEvents();

		public void Activate()
		{
			if (!isActive)
			{
				isActive = true;
				RegisterEvents();
			}
		}

		public void Deactivate()
		{
			if (isActive)
			{
				isActive = false;
				UnregisterEvents();
			}
		}

		public bool IsConditionValid()
		{
			return isValid;
		}

		protected void InvokeCallback()
		{
			isValid = true;
			Game.Components.Find.First<TutorialManager>()?.TryToStartNextTutorial();
		}
	}
}
