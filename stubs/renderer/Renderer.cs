// Stand-in for the engine's renderer, the native host that draws the worlds, which this program does
// not hold: it names the camera it draws with by default (the main world's main camera) and would
// tell when the screen turns. No screen turns here, so OrientationChanged is never raised.
namespace Ixtarex.Engine
{
	public class Renderer
	{
		public static event System.Action OrientationChanged;

		public static CameraComponent DefaultCamera => GameApplication.Instance?.World?.MainCamera;

		public static Renderer Instance { get; } = new Renderer();

		/// <summary>
		/// Marks the mesh to be drawn again; nothing is drawn here, so there is nothing to mark.
		/// </summary>
		public void SetUpdated(MeshComponent mesh)
		{
		}
	}
}
