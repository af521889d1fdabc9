// Stands in for Xamarin.iOS UIKit's UIPopoverArrowDirection, the sides a popover's arrow may point
// from. Only what the code names.
namespace UIKit
{
	/// <summary>The directions a popover's arrow may point.</summary>
	public enum UIPopoverArrowDirection
	{
		Any,
	}
}
