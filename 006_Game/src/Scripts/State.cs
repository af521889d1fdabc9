using System.Collections;
using System.Linq;
using Game.Components;
using Game.Scripts.Conditions;
using Ixtarex.Engine;

namespace Game.Scripts
{
    /// <summary>
    /// The running scene's shared pieces, looked up in the game world: its camera and light, the
    /// condition handler and settings, and the coroutines and effects it runs.
    /// </summary>
    public static class State
    {
        /// <summary>
        /// The main camera; null when the world has none.
        /// </summary>
        public static CameraComponent GetCamera()
        {
            return CameraComponent.All.FirstOrDefault(c => c.Main);
        }

        public static LightComponent LightInstance => Find.First<LightComponent>();

        public static ConditionHandler GetConditionHandler()
        {
            return Find.First<ConditionHandler>();
        }

        public static GameSettings GetGameSettings()
        {
            return Find.First<GameSettings>();
        }

        public static Tracking.GameTrackingComponent GetAnalyticsManager()
        {
            return Find.First<Tracking.GameTrackingComponent>();
        }

        /// <summary>
        /// The handler of which clusters join a tile: the level itself.
        /// </summary>
        public static Level GetConnectivityHandler(Level level)
        {
            return level;
        }

        /// <summary>
        /// Runs the routine one step a frame on the world's root.
        /// </summary>
        public static Coroutine StartCoroutine(IEnumerator routine) => Coroutine.Run(routine);

        /// <summary>
        /// An effect object named after the effect, at the world position.
        /// </summary>
        public static GameObject SpawnEffect(string effect, Vector3 position)
        {
            var effectObject = new GameObject(GameApplication.Instance.World, effect);
            effectObject.WorldPosition = position;
            return effectObject;
        }
    }
}
