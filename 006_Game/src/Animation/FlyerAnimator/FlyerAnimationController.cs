/*
 * Builds a flyer effect in three steps. It fetches the object named by
 * Parameters.FlyerTemplateName and makes sure it has an EmbeddedAnimatorComponent. It then
 * attaches one movement (curve, path or linear) to that object. Finally it enables the object and
 * hooks the end of its clip. Parameters must be set before StartFlyerFX, and the later steps read
 * the flyerGameObject and flyerAnimator fields that CreateFlyer fills.
 */
using System;
using System.Linq;
using Game.Animation.FlyerAnimator.Movement;
using Game.Flyer;
using Ixtarex.Engine;
using Ixtarex.Sequences;

namespace Game.Animation.FlyerAnimator
{
    public partial class FlyerAnimationController
    {
        #region Properties
        /// <summary>
        /// Only this class can read the getter, so callers cannot read back what they set.
        /// </summary>
        public FlyerParameters Parameters { private get; set; }

        private GameObject flyerGameObject;
        private EmbeddedAnimatorComponent flyerAnimator;
        #endregion

        #region PublicMethods
        public virtual void StartFlyerFX()
        {
            CreateFlyer();
            SetupFlyerForMovement();
            FinalizeFlyer();
        }
        #endregion

        #region PrivateMethods
        private void CreateFlyer()
        {
            flyerGameObject = Parameters.FlyerTemplateName.GetGameObjectByName();

            // Reuses the object's animator if it already has one and adds one otherwise.
            flyerAnimator = flyerGameObject.GetComponent<EmbeddedAnimatorComponent>() ?? flyerGameObject.AddComponent<EmbeddedAnimatorComponent>();
            VfxModifier(flyerGameObject);

            // The caller's optional hook runs after the rendering-layer pass, so it sees that
            // state and can change it.
            Parameters.FlyerModifier?.Invoke(flyerGameObject);
        }

        private void VfxModifier(GameObject gameObject)
        {
            // Depth-first search. An object with a particle system gets the rendering layer and
            // its children are not visited; an object without one hands the search to each of its
            // children.
            if (gameObject.GetComponent<ParticleSystemComponent>() != null)
                Utils.GameObjectExtension.SetRenderingLayer(gameObject);
            else
                foreach (var childGameObject in gameObject.Children)
                    VfxModifier(childGameObject);
        }

        private void SetupFlyerForMovement()
        {
            if (Parameters.UseCurve)
                SetupFlyerForCurveMovement();
            else
            {
                var originalDirection = flyerGameObject.Transform.Forward;
                // The checks short-circuit left to right. Linear movement is chosen when there is
                // no animator, when "mover" children exist but the forward vector has zero length,
                // or when there are no "mover" children. Path movement is left only for "mover"
                // children with a non-zero forward vector.
                if (flyerAnimator == null
                    || HandleLinearMovementWithEmbeddedMovementTransition(originalDirection)
                    || HandleLinearMovementWithoutEmbeddedMovementTransition(originalDirection))
                    SetupFlyerForLinearMovement();
                else
                    SetupFlyerForPathMovement(originalDirection);
            }
        }

        /// <summary>
        /// The flyer's animator moves it when it has "mover" children, which path movement scales.
        /// </summary>
        private bool HasEmbeddedMovementTransition => flyerGameObject.Children.Any(child => child.Name.Contains("mover"));

        /// <summary>
        /// A flyer that its animator would move but that faces no direction flies straight.
        /// </summary>
        private bool HandleLinearMovementWithEmbeddedMovementTransition(Vector3 originalDirection)
        {
            return HasEmbeddedMovementTransition && originalDirection.LengthSq == 0;
        }

        /// <summary>
        /// A flyer that its animator does not move flies straight.
        /// </summary>
        private bool HandleLinearMovementWithoutEmbeddedMovementTransition(Vector3 originalDirection)
        {
            return !HasEmbeddedMovementTransition;
        }

        private void SetupFlyerForLinearMovement()
        {
            var linearMovement = new LinearMovement
            {
                FallbackInterpolate = Parameters.FallbackInterpolate,
                Duration = Parameters.FlyDuration
            };

            // Both branches place the object at the start and give the movement the same target
            // and object; the first branch does so through the base Movement type.
            if (flyerAnimator == null)
            {
                Movement.Movement movement = linearMovement;

                flyerGameObject.WorldPosition = Parameters.StartWorldPosition;
                movement.EndWorldPosition = Parameters.EndWorldPosition;

                movement.GameObject = flyerGameObject;
            }
            else
            {
                flyerGameObject.WorldPosition = Parameters.StartWorldPosition;
                linearMovement.GameObject = flyerGameObject;
                linearMovement.EndWorldPosition = Parameters.EndWorldPosition;
            }

            linearMovement.SetupGameObjectForMovement();
        }

        private void SetupFlyerForPathMovement(Vector3 originalDirection)
        {
            var pathMovement = new PathMovement
            {
                StartWorldPosition = Parameters.StartWorldPosition,
                EndWorldPosition = Parameters.EndWorldPosition,
                OriginalDirection = originalDirection
            };

            // Only the start is placed here. PathMovement moves nothing itself and leaves the
            // flight to the animator's "mover" children.
            flyerGameObject.WorldPosition = Parameters.StartWorldPosition;
            pathMovement.GameObject = flyerGameObject;
            pathMovement.SetupGameObjectForMovement();
        }

        private void SetupFlyerForCurveMovement()
        {
            var curveMovement = new CurveMovement
            {
                ApexPositionOffset = Parameters.ApexPositionOffset,
                OutroTime = Parameters.OutroTime,
                StartWorldPosition = Parameters.StartWorldPosition,
                EndWorldPosition = Parameters.EndWorldPosition,
                Duration = Parameters.FlyDuration,
                GameObject = flyerGameObject
            };

            curveMovement.SetupGameObjectForMovement();
        }

        private void FinalizeFlyer()
        {
            flyerGameObject.Enabled = true;

            UpdateAnimatorTimeScale();

            // The listener runs OnClipEnd on the animator's "/Empty" event and then removes
            // itself, so it fires once. When there is no animator or no OnClipEnd, no listener is
            // added.
            if (Parameters.OnClipEnd != null)
                flyerAnimator?.AddListener("/Empty", (sender, args) =>
                {
                    Parameters.OnClipEnd();
                    flyerAnimator.RemoveListener("/Empty");
                });
        }

        private void UpdateAnimatorTimeScale()
        {
            // Maps the flyer's path onto the matching object in the other hierarchy by swapping
            // one name segment and lowering the case, then looks for that object's glow transition
            // child.
            var imagePath = flyerGameObject.Path
                .Replace("vfx_bare_mesh_flyer", "actors_environment_mesh_flyer")
                .ToLower();

            var inGameObject = GameObject.Find(imagePath + "/vfx_particle_transition_in/vfx_particle_transition_in_glow");

            if (inGameObject != null)
            {
                var animator = inGameObject.GetComponent<EmbeddedAnimatorComponent>();

                float currentTime;

                using (var iterator = animator.AnimationList.GetEnumerator())
                {
                    // Only the first entry of AnimationList is read, and its clip's loopTime is
                    // taken as the transition length.
                    iterator.MoveNext();
                    currentTime = iterator.Current.Clip.loopTime;
                }

                var maxTimeTransition = Parameters.FlyDuration;
                // Clamps FlyDuration / loopTime to the range 0.9 to 1. With loopTime 2,
                // FlyDuration 1.9 gives 0.95, FlyDuration 1 gives 0.5 which is raised to 0.9, and
                // FlyDuration 3 gives 1.5 which is lowered to 1.
                var transitionTimeScale = Math.Max(.9f, Math.Min(maxTimeTransition / currentTime, 1f));

                animator.TimeScale = transitionTimeScale;
            }
        }
        #endregion
    }
}
