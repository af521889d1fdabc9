// Stands in for Xamarin.iOS Foundation's NSObject, the base of the objects handed to iOS (here: the
// items of a share sheet). Only what the code calls.
namespace Foundation
{
	/// <summary>An object that iOS could be handed.</summary>
	public class NSObject
	{
	}
}
