/*
 * Holds a nested enum choosing between stretch and fit display alignment.
 */
namespace UserInterface
{
	internal class FlashTools
	{
		public enum DisplayAlign
		{
			STRETCH = 0,
			FIT = 1
		}
	}
}
