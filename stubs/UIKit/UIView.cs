// Stands in for Xamarin.iOS UIKit's UIView, a rectangle of the screen (here: a view controller's
// view, where a popover is anchored). Only what the code calls.
using Foundation;

namespace UIKit
{
	/// <summary>A view on the screen.</summary>
	public class UIView : NSObject
	{
	}
}
