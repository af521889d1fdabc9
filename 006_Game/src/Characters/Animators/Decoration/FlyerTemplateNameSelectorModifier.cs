/*
 * Pushes a configured selector type onto the FlyerTemplateNameSelector on the same game object.
 * This happens once when the decorator starts, and UpdateFlyerTemplarteNameSelector can be called
 * again later to reapply the value.
 */
using Game.Utils.Selectors;
using Ixtarex.Engine;

namespace Game.Characters.Animators.Decoration
{
    [Ixtarex.Engine.Component("Animations/CharacterAnimationControllerDecorators/FlyerTemplateNameSelectorModifier")]
    public class FlyerTemplateNameSelectorModifier : Decorator
    {
        #region Variables

        public SelectorFactory.SelectorType SelectorType { private get; set; }

        #endregion

        #region Mono Methods

        public override void OnStart()
        {
            base.OnStart();
            UpdateFlyerTemplarteNameSelector();
        }

        #endregion

        #region Public Methods

        public void UpdateFlyerTemplarteNameSelector()
        {
            FlyerTemplateNameSelector selector = GameObject.GetComponent<FlyerTemplateNameSelector>();

            // A game object without the selector component is skipped silently, so the value set
            // here simply has nowhere to go.
            if (selector != null)
                selector.SelectorType = SelectorType;
        }

        #endregion
    }
}
