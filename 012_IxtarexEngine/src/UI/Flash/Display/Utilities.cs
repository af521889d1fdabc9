namespace Ixtarex.Engine.UI.Flash.Display
{
	/// <summary>
	/// Small helpers of the display list.
	/// </summary>
	internal static class Utilities
	{
		/// <summary>
		/// The value kept within [min, max].
		/// </summary>
		internal static int Restrict(int value, int min, int max)
		{
			return value < min ? min : (value > max ? max : value);
		}
	}
}
