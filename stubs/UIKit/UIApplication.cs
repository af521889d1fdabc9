// Stands in for Xamarin.iOS UIKit's UIApplication, the running app and its key window. Only what the
// code calls; the desktop app has one window with a root view controller and shows nothing.
using Foundation;

namespace UIKit
{
	/// <summary>The running app.</summary>
	public class UIApplication : NSObject
	{
		static readonly UIApplication sharedApplication = new UIApplication();

		readonly UIWindow keyWindow = new UIWindow { RootViewController = new UIViewController() };

		public static UIApplication SharedApplication
		{
			get { return sharedApplication; }
		}

		/// <summary>The window that takes the user's input.</summary>
		public UIWindow KeyWindow
		{
			get { return keyWindow; }
		}
	}
}
