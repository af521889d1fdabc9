using System.Collections.Generic;

namespace Game.Levels
{
	/// <summary>
	/// Keeps the dialogs to show over the background scene, last stacked first.
	/// </summary>
	public class DialogManager
	{
		private static readonly DialogManager instance = new DialogManager();

		public static DialogManager GetInstance() => instance;

		public Stack<ChangeModeDialog> BackgroundDialogs { get; } = new Stack<ChangeModeDialog>();

		public void StackBackgroundScene(ChangeModeDialog dialog) => BackgroundDialogs.Push(dialog);
	}
}
