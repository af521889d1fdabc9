using System;
using System.Threading.Tasks;

namespace Game
{
	/// <summary>
	/// The game's screens that the DLC manager opens.
	/// </summary>
	public static class Screen
	{
		/// <summary>
		/// Tells the player a download failed; its button retries.
		/// </summary>
		public static Popup RetryPopup(Func<Task> onRetry) => new Popup { Name = "RetryPopup", OnAction = onRetry };
	}
}
