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
		internal float RenderWidth;
		internal float RenderHeight;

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
			RenderWidth = 0;
			RenderHeight = 0;
		}

		/// <summary>
		/// Where and how large an object was drawn on the screen, with no transform of its own.
		/// </summary>
		internal DisplayParams(float renderX, float renderY, float renderWidth, float renderHeight, bool matrixHasChanged)
			: this(Matrix.Identity, ColorTransform.Default, default(BlendMode), matrixHasChanged)
		{
			RenderX = renderX;
			RenderY = renderY;
			RenderWidth = renderWidth;
			RenderHeight = renderHeight;
		}

		/// <summary>
		/// These parameters with an object's own colour transform applied before the one they
		/// carry: each channel is multiplied by both, the object's offset scaled by the carried
		/// multiplier.
		/// </summary>
		internal DisplayParams PatchColorTransform(ColorTransform own)
		{
			var result = this;
			var carried = ColorTransform;
			result.ColorTransform = new ColorTransform(Patch(own.r, carried.r), Patch(own.g, carried.g), Patch(own.b, carried.b), Patch(own.a, carried.a));
			return result;
		}

		private static Vector2 Patch(Vector2 own, Vector2 carried)
		{
			return new Vector2(own.x * carried.x, own.y * carried.x + carried.y);
		}
	
		/// <summary>
		/// The mask the object is drawn through, if any.
		/// </summary>
		internal DisplayObject Mask;

		internal static DisplayParams Create(ref Matrix matrix, ColorTransform colorTransform, DisplayObject mask)
		{
			var result = new DisplayParams(matrix, colorTransform, default(BlendMode), true);
			result.Mask = mask;
			return result;
		}

		internal Matrix ReadMatrix()
		{
			return Matrix;
		}

		internal ColorTransform ReadColorTransform()
		{
			return ColorTransform;
		}

		/// <summary>
		/// Lets go of what the parameters hold for drawing: the callbacks and the mask.
		/// </summary>
		internal void FreeMemory()
		{
			DisplayCallbackList = null;
			Mask = null;
		}

		/// <summary>
		/// The object drawn inside the display list from outside it (a 3D world object), while it
		/// is drawn.
		/// </summary>
		internal DisplayObject AppendedChild;

		internal void AppendChild(DisplayObject child)
		{
			AppendedChild = child;
		}

		internal void RemoveAppendedChild()
		{
			AppendedChild = null;
		}
}
}
