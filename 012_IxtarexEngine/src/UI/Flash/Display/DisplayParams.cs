using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Engine.UI.Flash.Geom;

namespace Ixtarex.Engine.UI.Flash.Display
{
	internal struct DisplayParams
	{
		internal Matrix Matrix;
		internal ColorTransform ColorTransform;
		internal BlendMode BlendMode;
		internal bool MatrixHasChanged;
		internal List<DisplayCallback> DisplayCallbackList;
		internal DisplayMode DisplayMode;

		/// <summary>
		/// Where the object is drawn on the screen, moved by offsets such as a bitmap's display
		/// offset.
		/// </summary>
		internal float RenderX;
		internal float RenderY;

		/// <summary>
		/// When omitted, displayCallbackList defaults to null and displayMode defaults to Normal.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal DisplayParams(Matrix matrix, ColorTransform colorTransform, BlendMode blendMode, bool matrixHasChanged, List<DisplayCallback> displayCallbackList = null, DisplayMode displayMode = DisplayMode.Normal)
		{
			Matrix = matrix;
			ColorTransform = colorTransform;
			BlendMode = blendMode;
			MatrixHasChanged = matrixHasChanged;
			DisplayCallbackList = displayCallbackList;
			DisplayMode = displayMode;
			RenderX = 0;
			RenderY = 0;
		}
	}
}
