// Stands in for Xamarin.iOS UIKit's UIWindow, the app's window and its root controller. Only what
// the code calls.
namespace UIKit
{
	/// <summary>A window, showing its root view controller.</summary>
	public class UIWindow : UIView
	{
		public UIViewController RootViewController { get; set; }
	}
}
