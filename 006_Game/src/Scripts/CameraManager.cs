namespace Game.Scripts {
  /// <summary>
  /// Moves the background's camera with touch input, unless told not to.
  /// </summary>
  public class CameraManager {
    /// <summary>
    /// Set while another camera is active, so that touch input does not move the camera.
    /// </summary>
    public bool DisableCameraWithTouchInput { get; set; }
  }
}
