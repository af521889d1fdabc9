using Ixtarex.Engine;

namespace Game.Scripts {
  /// <summary>
  /// The level's background; its camera manager moves the camera with touch input.
  /// </summary>
  [Component("Scripts/Background", false)]
  public class Background : Component {
    public CameraManager CameraManager { get; } = new CameraManager();
  }
}
