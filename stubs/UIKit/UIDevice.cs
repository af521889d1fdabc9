// Stands in for Xamarin.iOS UIKit's UIDevice, the device the app runs on. Only what the code calls;
// the desktop answers as a phone, the device the program is made for.
using Foundation;

namespace UIKit
{
	/// <summary>The device the app runs on.</summary>
	public class UIDevice : NSObject
	{
		static readonly UIDevice currentDevice = new UIDevice();

		public static UIDevice CurrentDevice
		{
			get { return currentDevice; }
		}

		public UIUserInterfaceIdiom UserInterfaceIdiom
		{
			get { return UIUserInterfaceIdiom.Phone; }
		}
	}
}
