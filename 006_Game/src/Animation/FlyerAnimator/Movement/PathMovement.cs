/*
 * Leaves the flight to the object's animator. It copies the object's local scale onto each child
 * whose name contains "mover" and subscribes to the animator's events. When the animator raises
 * "/TransitionOut", OnFinishMovement runs and the handler unsubscribes, so the finish fires once
 * per setup. With no animator it only logs a warning and returns, so OnFinishMovement does not
 * fire.
 */
using Ixtarex.Engine;
using Ixtarex.Logs;

namespace Game.Animation.FlyerAnimator.Movement
{
    public class PathMovement : Movement
    {
        #region Properties
        public Vector3 StartWorldPosition { private get; set; }
        public Vector3 OriginalDirection { private get; set; }

        /// <summary>
        /// Looked up again on each access, not cached.
        /// </summary>
        private EmbeddedAnimatorComponent Animator => GameObject.GetComponent<EmbeddedAnimatorComponent>();
        #endregion

        #region Methods
        public override void SetupGameObjectForMovement()
        {
            var localScale = GameObject.LocalScale;

            if (Animator == null)
            {
                Ixtarex.Logs.Log.LogWarning("Embedded movement animator, for Object " + GameObject.Path + " doesn't exist. Linear movement is used instead. \nCheck the movement dictionary. ");
                return;
            }

            ScaleMoverChildren(localScale);
        }

        private void ScaleMoverChildren(Vector3 localScale)
        {
            foreach (var childNode in GameObject.Children)
                if (childNode.Name.Contains("mover"))
                    childNode.LocalScale = localScale;

            Animator.AddEventHandler(AnimatorEventHandler);
        }

        private void FinishMovement()
        {
            OnFinishMovement?.Invoke();
            Animator.RemoveEventHandler(AnimatorEventHandler);
        }
        #endregion

        #region EventHandlers
        private void AnimatorEventHandler(object sender, AnimatorEventArgs eventArgs)
        {
            if (eventArgs.Name == "/TransitionOut")
                FinishMovement();
        }
        #endregion
    }
}
