// Stand-in for the application of the editor host, which is not part of this program: the host
// opens windows on game views and keeps the viewport of the view being drawn. No host runs here,
// so no window is ever opened.
using System.Collections.Generic;

namespace Ixtarex.Engine.Editor
{
	/// <summary>
	/// The editor host's application: its windows and the current viewport.
	/// </summary>
	public static class Application
	{
		/// <summary>
		/// The windows the host has opened, each on one view.
		/// </summary>
		public static readonly List<OpenGLWindow> OpenGLWindows = new List<OpenGLWindow>();

		/// <summary>
		/// The size of the view being drawn, set by each view before it renders.
		/// </summary>
		public static Vector2 Viewport { get; set; }
	}
}
