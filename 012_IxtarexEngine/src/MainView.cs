using System;

namespace Ixtarex.Engine
{
	/// <summary>
	/// The view the application shows its game in. The render thread renders it each frame and then
	/// swaps every view; with no main view (headless, or before one is set) there is nothing to render.
	/// </summary>
	public static class MainView
	{
		/// <summary>
		/// The main view, or null. CameraComponent.ClearMainView drops it.
		/// </summary>
		public static GameView View { get; set; }

		/// <summary>
		/// The native handle of the main view, or zero when there is none; RenderInfo compares the
		/// view it renders for with it.
		/// </summary>
		public static IntPtr Self
		{
			get { return View == null ? IntPtr.Zero : ((INativeReference)View).Self; }
		}

		/// <summary>
		/// Renders the main view without swapping its buffers: the caller swaps all views after it.
		/// </summary>
		public static void RenderInternal(bool drawDebug, bool drawEditorOnly)
		{
			GameView view = View;
			if (view != null)
				view.Render(drawDebug, drawEditorOnly, false);
		}
	}
}
