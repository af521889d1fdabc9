// Stands in for Xamarin.iOS UIKit's UIImage, an image loaded from a file (here: a photo to share).
// Only what the code calls; nothing is decoded.
using System.IO;
using Foundation;

namespace UIKit
{
	/// <summary>An image read from a file.</summary>
	public class UIImage : NSObject
	{
		/// <summary>The image in the file at <paramref name="filename"/>, or null when there is no such file.</summary>
		public static UIImage FromFile(string filename)
		{
			if (string.IsNullOrEmpty(filename) || !File.Exists(filename))
				return null;
			return new UIImage();
		}
	}
}
