/*
 * Watches the owner's animator events. When TriggerEventName arrives, it moves the owner to the
 * world position of TargetGameObject plus PositionOffset. ResetEventName is routed to
 * ResetPosition.
 */
using Ixtarex.Engine;

namespace Game.Characters.Animators.Decoration
{
    [Ixtarex.Engine.Component("Animations/CharacterAnimationControllerDecorators/GameObjectPositionUpdaterByTargetDestionation")]
    public class GameObjectPositionUpdaterByTargetDestionation : Decorator
    {
        #region Variables

        public GameObject TargetGameObject { private get; set; }
        
        public string TriggerEventName { private get; set; }
        
        public string ResetEventName { private get; set; }
        
        public Vector3 PositionOffset { private get; set; }
        
        #endregion
        
        #region Mono Methods

        public override void Animator_EventHandlers(object sender, AnimatorEventArgs eventArgs)
        {
            base.Animator_EventHandlers(sender, eventArgs);
            HandleEvent(eventArgs.Name);
        }
        
        #endregion

        #region Private Methods
        
        private void HandleEvent(string eventName)
        {
            // The trigger name is tested first, so if both names are equal only UpdatePosition
            // runs. The comparison is ordinal and case-sensitive.
            if(eventName.Equals(TriggerEventName))
                UpdatePosition();
            else if(eventName.Equals(ResetEventName))
                ResetPosition();
        }

        private void StoreOriginalPosition()
        {
        }
        
        private void UpdatePosition()
        {
            // Without a target game object, the trigger event leaves the position untouched.
            if (TargetGameObject != null)
            {
                // The target's world position is combined with the offset. Example: a target at
                // (2,0,0) with offset (0,1,0) places the owner at (2,1,0).
                GameObject.Transform.Position = TargetGameObject.Transform.WorldPosition + PositionOffset;
                Ixtarex.Logs.Log.Debug(GetType().Name, "Update position to=" + GameObject.Transform.Position);
            }
        }

        private void ResetPosition()
        {
        }
        #endregion
    }
}
