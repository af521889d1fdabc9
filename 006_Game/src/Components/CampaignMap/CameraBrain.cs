using Ixtarex;
using Ixtarex.Engine;
using Game.Scripts;
using Ixtarex.Aspects;

namespace Game.Components.CampaignMap
{
    [Component("Scripts/CameraBrain")]
    public class CameraBrain : Component
    {
        public CampaignCamera PossessedCamera { set{ possessedCamera = value; } }  //Who is usually the camera to do the fake move

        public enum ControlType {
            /// <summary>
            /// NONE is 0, so it is the value Controller holds when never assigned.
            /// </summary>
            NONE = 0, NARRATIVE, PHOTOWALL, TLE
        }

        public ControlType Controller { get; set; }

        /// <summary>
        /// Where the brain places the map camera, and the camera it possesses.
        /// </summary>
        public CameraBrainState State { get; } = new CameraBrainState();
        public CampaignCamera Camera => possessedCamera;

        /// <summary>
        /// The camera's motion: its sway amplitude and its speeds along X and Y; zero stops it.
        /// </summary>
        public float Amplitude { get; set; }
        public float SpeedX { get; set; }
        public float SpeedY { get; set; }

        /// <summary>
        /// Static, so the saved details are shared across all CameraBrain instances and survive any
        /// single one stopping.
        /// </summary>
        static CinematicCamera restorationDetails = null;

        CinematicCamera virtualCamera;
        Coroutine animationCoroutine;
        CampaignCamera possessedCamera;

        public override void OnStop()
        {
        }

        public void Possess(CampaignCamera camera)
        {
            possessedCamera = camera;
        }

        /// <summary>
        /// Callers that omit the type get ControlType.NONE.
        /// </summary>
        public void FreezeCamera(bool controlled, ControlType type = ControlType.NONE)
        {
        }

        /// <summary>
        /// onComplete and IsInPOI are optional. Passing no callback is allowed.
        /// </summary>
        public void Blend(GameObject go, System.Action onComplete = null, bool IsInPOI = false)
        {
        }

        public void SetCinematicCamera(GameObject go)
        {
        }

        public void SetCinematicCamera(CinematicCamera cinematicCamera)
        {
        }

        public void SetBaseCamera(GameObject go = null)
        {
        }

        public void SnapCamera(CameraComponent targetCamera)
        {
        }

        public void ResetCamera()
        {
        }

        void CorrectBaseCameraHeight()
        {
        }

        public bool IsFrozen
        {
            get {
                return default;
            }
        }

        public void SetFOV(Angle fov)
        {
        }

        public void SetLastFOV()
        {
        }
    }
}
