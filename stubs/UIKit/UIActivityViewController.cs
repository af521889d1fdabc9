// Stands in for Xamarin.iOS UIKit's UIActivityViewController, the system share sheet (here: sharing
// a photo). Only what the code calls; the desktop shares nothing.
using Foundation;

namespace UIKit
{
	/// <summary>The share sheet for some items.</summary>
	public class UIActivityViewController : UIViewController
	{
		readonly UIPopoverPresentationController popoverPresentationController = new UIPopoverPresentationController();

		/// <summary>How the sheet is shown.</summary>
		public UIModalPresentationStyle ModalPresentationStyle { get; set; }

		/// <summary>Where the sheet points when shown as a popover.</summary>
		public UIPopoverPresentationController PopoverPresentationController
		{
			get { return popoverPresentationController; }
		}

		/// <summary>A sheet sharing <paramref name="activityItems"/>; there is nothing to share them with here.</summary>
		public UIActivityViewController(NSObject[] activityItems, UIActivity[] applicationActivities)
		{
		}
	}
}
