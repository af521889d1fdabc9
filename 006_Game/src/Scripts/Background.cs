using Ixtarex.Engine;

namespace Game.Scripts {
  /// <summary>
  /// The level's background; its camera manager holds whether touch input may move the camera.
  /// </summary>
  [Component("Scripts/Background", false)]
  public class Background : Component {
    public CameraManager CameraManager { get; } = new CameraManager();
  }
}
