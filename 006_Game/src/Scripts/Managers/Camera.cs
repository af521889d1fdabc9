using Ixtarex.Engine;

namespace Game.Scripts.Managers
{
    /// <summary>
    /// The game's main camera: the last one created, and the height of its view in world units
    /// (twice the magnification of its orthographic camera).
    /// </summary>
    public class Camera : Component
    {
        public static Camera Instance { get; private set; }

        public float ViewportHeightInWorld => 2f * (GetComponent<CameraComponent>()?.Magnification ?? 0f);

        protected override void OnCreate()
        {
            Instance = this;
        }
    }
}
