namespace Game.Scripts {
  /// <summary>
  /// Holds whether touch input may move the background's camera; nothing here moves it.
  /// </summary>
  public class CameraManager {
    /// <summary>
    /// Set while another camera is active, so that touch input does not move the camera.
    /// </summary>
    public bool DisableCameraWithTouchInput { get; set; }
  }
}
