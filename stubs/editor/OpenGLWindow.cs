// Stand-in for a window of the editor host, which is not part of this program (see Application).
namespace Ixtarex.Engine.Editor
{
	/// <summary>
	/// A host window showing one view.
	/// </summary>
	public class OpenGLWindow
	{
		public OpenGLWindow(GameView view)
		{
			this.View = view;
		}

		/// <summary>
		/// The view this window shows.
		/// </summary>
		public GameView View { get; private set; }

		/// <summary>
		/// Presents the frame the view has drawn; the stand-in has no screen to present it on.
		/// </summary>
		public void Swap()
		{
		}
	}
}
