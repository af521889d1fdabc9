using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// The stack of popups shown over the game.
	/// </summary>
	public class UIHelpers
	{
		public static UIHelpers Instance { get; } = new UIHelpers();

		private readonly Stack<Popup> popups = new Stack<Popup>();

		public void PushPopup(Popup popup) => popups.Push(popup);

		/// <summary>
		/// Pushed without the popup sound.
		/// </summary>
		public void PushSilentPopup(Popup popup) => popups.Push(popup);

		public bool PopupStackIsEmpty() => popups.Count == 0;

		public void DiscardAllPopups() => popups.Clear();

		public void CleanUpUI() => popups.Clear();
	}
}
