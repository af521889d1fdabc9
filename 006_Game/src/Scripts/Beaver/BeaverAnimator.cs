using JetBrains.Annotations;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game.Scripts.Beaver
{
    /// <summary>
    /// Acts as an adapter for animations happening inside the EmbeddedAnimator.
    /// If you're using embedded animations inside <see cref="EmbeddedAnimatorComponent"/>,
    /// you need to declare it here with the SetCurrentClipName method. This method should be called by the components that
    /// access this one. 
    /// </summary>
    public class BeaverAnimator : Component, IFastAccess
    {
        [ComponentReference]
        public EmbeddedAnimatorComponent Animator { private get; set; }
        [ComponentReference]
        public Beaver Beaver { private get; set; }

        /// <summary>
        /// These names must match clips in the embedded animator, because Play receives them as
        /// they are.
        /// </summary>
        public static class BeaverClipName
        {
            public const string Idle = "idle";
            public const string Jump = "jump";
            public const string Destroy = "destroy";
        }

        public override void OnStart()
        {
            // Subscribed on start and removed on destroy, so the handler never outlives this
            // component.
            Animator.EventHandlers += Critter_AnimatorEventHandler;
        }

        protected override void OnDestroy()
        {
            Animator.EventHandlers -= Critter_AnimatorEventHandler;
        }

        private void Critter_AnimatorEventHandler(object sender, AnimatorEventArgs e)
        {
        }

        /// <summary>
        /// Sets the animation clip that will play on the EmbeddedAnimator.
        /// </summary>
        public void SetCurrentClipName(string clipName)
        {
            // Any string is forwarded to the animator; BeaverClipName holds the known ones.
            Animator.Play(clipName);
        }
    }
}
