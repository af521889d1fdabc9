namespace Game.Scripts {
  public partial class CameraActivator {
    /// <summary>
    /// The level's background, whose camera manager is told to ignore touch input while this
    /// camera is active.
    /// </summary>
    Background background => Game.Components.Find.First<Background>();
  }
}
