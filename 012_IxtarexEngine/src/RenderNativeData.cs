using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
	/// <summary>
	/// What the native renderer is handed to draw one display object: its matrix, its colour
	/// transform and the screen offset it is drawn at. It crosses by pointer, so its fields keep
	/// their order.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct RenderNativeData
	{
		public UI.Flash.Geom.Matrix Matrix;
		public UI.Flash.Geom.ColorTransform ColorTransform;
		public float RenderX;
		public float RenderY;

		internal RenderNativeData(UI.Flash.Display.DisplayParams displayParams)
		{
			Matrix = displayParams.Matrix;
			ColorTransform = displayParams.ColorTransform;
			RenderX = displayParams.RenderX;
			RenderY = displayParams.RenderY;
		}
	}
}
