using System;

namespace Game
{
	/// <summary>
	/// The campaign map's dialogs that other parts of the game trigger.
	/// </summary>
	public static class CampaignMapManager
	{
		/// <summary>
		/// Raised with the character's index when its evo unlock dialog is asked for.
		/// </summary>
		public static event Action<int> EvoUnlockDialogTriggered;

		public static void TriggerEvoUnlockDialog(int characterIndex) => EvoUnlockDialogTriggered?.Invoke(characterIndex);
	}
}
