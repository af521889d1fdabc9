using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game.Scripts.ColorMixerLevelMechanic
{
    /// <summary>
    /// Base for handlers that play or stop animators and particle systems. The helpers skip null
    /// components, so optional slots may stay empty.
    /// </summary>
    public abstract class AnimationHandler : Component,
                                             IFastAccess
    {
        #region Attributes

        /// <summary>
        /// Only subclasses set this; the base helpers never change it.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        public bool IsPlaying { protected set; get; }

        #endregion

        #region Methods

        public abstract void PlayAnimations();

        public abstract void StopAnimations();

        protected void PlayAnimator(EmbeddedAnimatorComponent animator)
        {
            if (animator != null)
            {
                animator.Play();
            }
        }

        /// <summary>
        /// Stopping stops the animator rather than pausing it.
        /// </summary>
        protected void StopAnimator(EmbeddedAnimatorComponent animator)
        {
            if (animator != null)
            {
                animator.Stop();
            }
        }

        protected void PlayParticleSystem(ParticleSystemComponent partileSystem)
        {
            if (partileSystem != null)
            {
                partileSystem.BirthEnabled = true;
            }
        }

        /// <summary>
        /// Stopping resets the particle system's emitter.
        /// </summary>
        protected void StopParticleSystem(ParticleSystemComponent partileSystem)
        {
            if (partileSystem != null)
            {
                partileSystem.Restart();
            }
        }

        #endregion
    }
}
