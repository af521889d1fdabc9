using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Engine.UI.Flash.Geom;

namespace Ixtarex.Engine.UI.Flash.Display
{
	internal struct DisplayParams
	{
		/// <summary>
		/// When omitted, displayCallbackList defaults to null and displayMode defaults to Normal.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal DisplayParams(Matrix matrix, ColorTransform colorTransform, BlendMode blendMode, bool matrixHasChanged, List<DisplayCallback> displayCallbackList = null, DisplayMode displayMode = DisplayMode.Normal)
		{
		}
	}
}
