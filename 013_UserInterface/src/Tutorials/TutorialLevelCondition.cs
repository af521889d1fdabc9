using Game.Components;
using Game.Scripts.Events;

namespace UserInterface.Tutorials
{
	/// <summary>
	/// A condition met when a level's intro screen has loaded: while active it listens to the
	/// event manager's OnLevelIntroLoaded, which passes the level's id. A subclass decides from
	/// the id whether its moment has come.
	/// </summary>
	public class TutorialLevelCondition : TutorialCondition
	{
		/// <summary>
		/// The level the soft tutorial list names for its entry: its codename and zero-based
		/// index in that codename's levels.
		/// </summary>
		public string levelCodename;
		public int levelIndex;

		/// <summary>
		/// The soft tutorial this condition leads to (the pre-level booster tutorial reads it).
		/// </summary>
		public SoftTutorialType tutorialType;

		protected override void RegisterEvents()
		{
			Find.First<EventManager>().OnLevelIntroLoaded += OnLevelIntroLoaded;
		}

		protected override void UnregisterEvents()
		{
			Find.First<EventManager>().OnLevelIntroLoaded -= OnLevelIntroLoaded;
		}

		/// <summary>
		/// Any level's intro meets the condition, unless a subclass says otherwise.
		/// </summary>
		protected virtual void OnLevelIntroLoaded(string levelId)
		{
			InvokeCallback();
		}
	}
}
