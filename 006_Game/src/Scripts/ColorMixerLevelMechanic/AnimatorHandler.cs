/*
 * Runs one embedded animator as an animation handler: PlayAnimations starts it and StopAnimations
 * stops it, both through the base class helpers.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game.Scripts.ColorMixerLevelMechanic
{
    [Component("Scripts/LevelMechanics/ColorMixer/AnimationHandlers/AnimatorHandler", false)]
    public class AnimatorHandler : AnimationHandler, 
                                   IFastAccess
    {
        #region Attributes

        /// <summary>
        /// When no animator is set, both play and stop do nothing, because the base helpers skip a
        /// null animator.
        /// </summary>
        public EmbeddedAnimatorComponent Animator { private get; set; }
        public string ClipName { private get; set; }

        /// <summary>
        /// The animator's playback parameters (its place in the clip and its direction).
        /// </summary>
        public EmbeddedAnimatorComponent AnimatorParam => Animator;

        #endregion

        #region Methods

        public override void PlayAnimations()
        {
            PlayAnimator(Animator);
        }

        public override void StopAnimations()
        {
            StopAnimator(Animator);
        }

        #endregion
    }
}
