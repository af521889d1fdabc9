/*
 * When the animator raises TriggerEventName, asks the assigned MaterialBallColorHandler to refresh
 * its material property. The write-only setter refuses null: it logs an error and keeps whatever
 * handler was there before.
 */
using Game.Scripts.ColorMixerLevelMechanic;
using Ixtarex.Engine;

namespace Game.Characters.Animators.Decoration
{
    [Ixtarex.Engine.Component("Animations/CharacterAnimationControllerDecorators/PaintSkillMaterialBallColorHandler")]
    public class PaintSkillMaterialBallColorHandler : Decorator
    {
        #region Variables

        /// <summary>
        /// Remains null until a non-null handler is assigned. Until then, trigger events do
        /// nothing.
        /// </summary>
        private MaterialBallColorHandler materialBallColorHandler;

        public MaterialBallColorHandler MaterialBallColorHandler
        {
            set
            {
                // A null assignment never clears an existing handler; it only logs an error.
                if (value != null)
                    materialBallColorHandler = value;
                else
                    Ixtarex.Logs.Log.Error(GetType().Name, "Course unit material ball color handler is probably null");
            }
        }
        
        public string TriggerEventName { private get; set; }

        #endregion
        
        #region Mono Methods

        public override void Animator_EventHandlers(object sender, AnimatorEventArgs eventArgs)
        {
            base.Animator_EventHandlers(sender, eventArgs);
            
            if(eventArgs.Name.Equals(TriggerEventName))
            {
                UpdateBallColor();
            }
        }
        
        #endregion

        #region Private Methods

        private void UpdateBallColor()
        {
            // This check covers the case where no valid handler was ever set.
            if (materialBallColorHandler != null)
            {
                materialBallColorHandler.UpdateMaterialPropertyHandler();
            }
        }

        #endregion
    }
}
