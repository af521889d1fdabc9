// Stands in for Xamarin.iOS UIKit's UIViewController, a screen's controller that can present
// another one (here: the share sheet). Only what the code calls; the desktop shows nothing.
using System;
using Foundation;

namespace UIKit
{
	/// <summary>Controls a view, and presents other controllers over it.</summary>
	public class UIViewController : NSObject
	{
		readonly UIView view = new UIView();

		/// <summary>The controller's view.</summary>
		public UIView View
		{
			get { return view; }
		}

		/// <summary>
		/// Presents <paramref name="viewControllerToPresent"/> over this controller: there is no
		/// screen to show it on, so only <paramref name="completionHandler"/> runs, at once.
		/// </summary>
		public void PresentViewController(UIViewController viewControllerToPresent, bool animated, Action completionHandler)
		{
			completionHandler?.Invoke();
		}
	}
}
