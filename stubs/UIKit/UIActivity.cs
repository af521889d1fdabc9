// Stands in for Xamarin.iOS UIKit's UIActivity, an app's own share-sheet entry (the code passes
// none). Only what the code calls.
using Foundation;

namespace UIKit
{
	/// <summary>A share-sheet entry of the app's own.</summary>
	public class UIActivity : NSObject
	{
	}
}
