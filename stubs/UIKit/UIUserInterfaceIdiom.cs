// Stands in for Xamarin.iOS UIKit's UIUserInterfaceIdiom, the kind of device the app runs on. Only
// what the code names, and the kind the desktop answers.
namespace UIKit
{
	/// <summary>The kind of device.</summary>
	public enum UIUserInterfaceIdiom
	{
		Phone,
		Pad,
	}
}
