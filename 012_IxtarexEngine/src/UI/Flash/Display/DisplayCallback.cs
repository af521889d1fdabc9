/*
 * Pairs a display object with the display parameters it is drawn with, as one entry of a
 * DisplayParams callback list.
 */
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.UI.Flash.Display
{
	internal struct DisplayCallback
	{
		internal DisplayObject DisplayObject;
		internal DisplayParams DisplayParams;

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal DisplayCallback(DisplayObject displayObject, DisplayParams displayParams)
		{
			DisplayObject = displayObject;
			DisplayParams = displayParams;
		}
	}
}
