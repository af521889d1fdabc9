/*
 * While active, makes the assigned camera the level's main camera and sets
 * DisableCameraWithTouchInput on the background camera manager. On stop it restores the previous
 * camera and clears that flag.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game.Scripts {
  [Component("Scripts/CameraActivator", false)]
  public partial class CameraActivator : Component, IFastAccess {

    [ComponentProperty("Camera")] public CameraComponent Camera { set; private get; }

    CameraComponent originalCamera;

    Level Level => Game.Components.Find.First<Level>();
    
    public override void OnStart() {
      Level.MainCamera.Enabled = false;
      Camera.Enabled = true;

      // The replaced camera is kept so OnStop can re-enable it, which means OnStop relies on
      // OnStart having run.
      originalCamera = Level.MainCamera;
      Level.MainCamera = Camera;

      background.CameraManager.DisableCameraWithTouchInput = true;
    }

    public override void OnStop() {
      Level.MainCamera = originalCamera;
      originalCamera.Enabled = true;
      Camera.Enabled = false;

      background.CameraManager.DisableCameraWithTouchInput = false;
    }
  }
}
