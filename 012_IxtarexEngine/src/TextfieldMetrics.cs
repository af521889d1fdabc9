/*
 * Text with its measured width, height and line count; the text marshals as a wide-character
 * string pointer.
 */
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
	public struct TextfieldMetrics
	{
		[MarshalAs(UnmanagedType.LPWStr)]
		public string text;

		public int width;
		public int height;
		public int lineCount;
	}
}
