using System;

namespace Game.Tutorials
{
	/// <summary>
	/// A tutorial, built by its booter's Constructor and started by TutorialManager. TutorialManager
	/// marks it finished by its TutorialID when it completes and lets its booter boot again when it
	/// is cancelled.
	/// </summary>
	public interface ITutorial
	{
		string TutorialID { get; }
		bool IsCompleted { get; }
		event EventHandler FinishedCompleting;
		event EventHandler FinishedCancelling;
		void Start();
		void Cancel();
	}
}
