using System.Linq;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Draws what a view shows once the view has prepared its viewport: every world of the
	/// application that is not hidden.
	/// </summary>
	public static class RenderView
	{
		/// <summary>
		/// Renders the visible worlds and answers the frame's statistics.
		/// </summary>
		public static FrameStats Render(bool drawDebug, bool drawEditorOnly)
		{
			GameApplication application = GameApplication.Instance;
			foreach (World world in application.Worlds.ToArray())
			{
				if (!world.Hidden)
					world.Render();
			}
			return application.FrameStats;
		}
	}
}
