/*
 * Runs a timed skill animation on one object. StartAnimationSkillUse resets the embedded animator
 * into the "HiroBomb" clip and restarts its clock. It then schedules four steps, each with its own
 * configured delay: moving the object to FlipToWorldPosition, spawning the launch VFX, and playing
 * the flip and spin clips. Because each step has its own delay, their order comes from
 * configuration, not from the order of the calls. SetBallColorByTileTag picks the ball material's
 * texture region from a tag lookup.
 */
using System.Collections.Generic;
using Game.Characters.Animators.Decoration;
using Game.Scripts;
using Game.Scripts.TapLogic;
using Game.Transitions;
using Ixtarex.Engine;

namespace Game.Characters.Animators
{
    [Ixtarex.Engine.Component("Animations/CharacterAnimationController/HiroHamadaRobot", false)]
    public class HiroHamadaRobot : Component
    {
        #region Fields

        public string LaunchVfxTemplateName { set; private get; }


        public string FlipAnimationClipName { set; private get; }

        public string SpinAnimationClipName { set; private get; }

        public Time LaunchVfxDelay { set; private get; }

        public Time TransitioningDelay { set; private get; }

        public Time FlipAnimationDelay { set; private get; }

        public Time SpinAnimationDelay { set; private get; }

        public MaterialComponent BallMaterialComponent { set; private get; }

        public EmbeddedAnimatorComponent EmbeddedAnimatorController { set; private get; }

        public Vector3 FlipFromWorldPositionOffset { set; private get; }

        public Vector3 FlipToWorldPositionOffset { set; private get; }

        public RelativePositionSettings FlipTransitioningSettings { set; private get; }

        /// <summary>
        /// Looking up a tag that is not in this map throws KeyNotFoundException inside
        /// SetBallColorByTileTag.
        /// </summary>
        public Dictionary<string, Vector2> TexOffsetByTileTag { set; private get; }

        #endregion

        #region Internal methods, used by the animation events

        /// <summary>
        /// Set this before TransitioningDelay elapses. StartTransitioning reads it as the movement
        /// target when it runs, and its completion callback reads it again when the movement ends.
        /// </summary>
        public Vector3 FlipToWorldPosition { set; get; }

        public void SetBallColorByTileTag(string tileTag)
        {
            // A scale of 0.5 on both axes samples half the texture width and half its height, and
            // the looked-up offset picks which region. For example, offset (0.5, 0) samples u from
            // 0.5 to 1 and v from 0 to 0.5.
            this.BallMaterialComponent.texScaleOffset =
                new Vector4(0.5f, 0.5f, this.TexOffsetByTileTag[tileTag].x, this.TexOffsetByTileTag[tileTag].y);
        }

        public void StartAnimationSkillUse()
        {
            Log.Info("zByIndex_SkillClusterActivated triggered. StartAnimationSkillUse");
            // The reset comes before the clock restart and the scheduling, so the clips played
            // later start from a freshly entered state.
            this.ResetEmbeddedAnimatorController("HiroBomb");
            this.EmbeddedAnimatorController.ResetStartTime();
            // Each delay is configured separately, so swapping these four lines does not change
            // when the steps happen; only the delay values do.
            this.Invoke(StartTransitioning, TransitioningDelay);
            this.Invoke(CreateLaunchVfx, LaunchVfxDelay);
            this.Invoke(Flip, FlipAnimationDelay);
            this.Invoke(Spin, SpinAnimationDelay);
        }

        #endregion

        #region Private methods

        private void StartTransitioning()
        {
            // Interpolates WorldPosition from its current value toward the target using
            // FlipTransitioningSettings. The final callback assigns the target exactly, so the
            // object ends on it.
            this.GameObject.Begin(new Binding<Vector3>(
                () => this.GameObject.WorldPosition,
                this.FlipToWorldPosition,
                this.FlipTransitioningSettings,
                value => this.GameObject.WorldPosition = value,
                () => { this.GameObject.WorldPosition = this.FlipToWorldPosition; }));
        }

        private void Flip()
        {
            this.EmbeddedAnimatorController.Play(this.FlipAnimationClipName);
        }

        private void Spin()
        {
            this.EmbeddedAnimatorController.Play(this.SpinAnimationClipName);
        }

        private void ResetEmbeddedAnimatorController(string clipName)
        {
            // Scans the behaviour's layers. For every layer named "Base", it forces a state entry
            // with clipName. The matched layer only gates the call and is not passed to it. The
            // cast throws InvalidCastException if the Behaviour is not an
            // EmbeddedAnimatorController.
            const string spinTransactionLayerName = "Base";
            var behaviour =
                this.EmbeddedAnimatorController.GameObject.GetComponentInChildren<AnimatorComponent>().Behaviour;
            for (var i = 0; i < behaviour.Layers.Count; i++)
            {
                if (behaviour.Layers[i].Name == spinTransactionLayerName)
                {
                    ((EmbeddedAnimatorController) behaviour).OnStateEnter(behaviour, 1, clipName);
                }
            }
        }

        private void CreateLaunchVfx()
        {
            // The effect is created under this object's parent, not under the object itself.
            this.GameObject.CreateUI(this.LaunchVfxTemplateName, this.GameObject.Parent);
        }

        #endregion
    }
}
