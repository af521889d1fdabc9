// Stands in for Xamarin.iOS UIKit's UIPopoverPresentationController, where a popover points (here:
// the share sheet on a tablet). Only what the code calls.
using CoreGraphics;
using Foundation;

namespace UIKit
{
	/// <summary>The anchor of a popover: a view, a rectangle in it, and the arrow directions allowed.</summary>
	public class UIPopoverPresentationController : NSObject
	{
		public UIView SourceView { get; set; }

		public CGRect SourceRect { get; set; }

		public UIPopoverArrowDirection PermittedArrowDirections { get; set; }
	}
}
