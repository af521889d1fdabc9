// Stands in for Xamarin.iOS UIKit's UIModalPresentationStyle, how a presented controller is shown.
// Only what the code names, and the default.
namespace UIKit
{
	/// <summary>How a presented controller is shown.</summary>
	public enum UIModalPresentationStyle
	{
		Automatic,
		Popover,
	}
}
