using System;
using System.Threading.Tasks;

namespace Game
{
	/// <summary>
	/// A popup the game shows: its name, image and text, and what its back and action buttons do.
	/// </summary>
	public class Popup
	{
		public string Name;
		public string ImageName;
		public string Description;
		public Func<Task> OnBack;
		public Func<Task> OnAction;

		/// <summary>
		/// Tells the player the content is already downloaded; back restarts the game.
		/// </summary>
		public static Popup DLCDownloadPreviousPopup(Func<Task> OnBackHandler)
			=> new Popup { Name = "DLCDownloadPreviousPopup", OnBack = OnBackHandler };

		/// <summary>
		/// Offers the content for download.
		/// </summary>
		public static Popup DLCDownloadPopup(Func<Task> OnBackHandler, Func<Task> onDownloadButtonAction, string imageName, string productDescription)
			=> new Popup { Name = "DLCDownloadPopup", OnBack = OnBackHandler, OnAction = onDownloadButtonAction, ImageName = imageName, Description = productDescription };
	}
}
