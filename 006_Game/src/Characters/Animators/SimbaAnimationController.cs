/*
 * Registers the Simba controller, which derives directly from CharacterAnimationController rather
 * than the decorable variant, with float distance and offset settings plus shake clip name, scale,
 * offset and duration. It keeps a Coroutine and a FullscreenCameraShake privately and overrides
 * start, skill-cluster and animator event hooks, with private MoveTo, SetTargets and StartShake
 * helpers.
 */
using Game.Characters.Animators.Decoration;
using Game.Components;
using Game.Scripts;
using Game.Scripts.TapLogic;
using Ixtarex.Engine;

namespace Game.Characters.Animators
{
    [Component("Animations/CharacterAnimationController/Simba")]
    public class SimbaAnimationController : CharacterAnimationController
    {
        private float distanceFromTarget;
        private float yOffset;
        private string shakeClipName;
        private float shakeTimeScale;
        private float shakeTimeOffset;
        private float shakeTime;

        public float DistanceFromTarget { set{} }
        public float YOffset { set{} }
        public string ShakeClipName { set{} }
        public float ShakeTimeScale { set{} }
        public float ShakeTimeOffset { set{} }
        public float ShakeTime { set{} }
        /// <summary>
        /// Unlike the settings above, these two fields have no public property.
        /// </summary>
        private Coroutine coroutine;
        private FullscreenCameraShake cameraShake;

        public override void OnStart() {}

        protected override void OnSkillClusterActivated(Cluster cluster) {}

        private void MoveTo() {}

        private void SetTargets(Cluster cluster)
        {
        }

        protected override void Animator_EventHandlers(object sender, AnimatorEventArgs e)
        {
        }

        private void StartShake()
        {
        }
    }
}
