using System;
using Ixtarex.Engine;
using Game.Animation.FlyerAnimator;
using Game.Flyer;

namespace Game.Characters.Animators
{
    /// <summary>
    /// A character's animator that launches the skill's flyers from its animation: each flyer is
    /// made from a template at the start and flies to the end, where it ends.
    /// </summary>
    public class AnimatorInstantiator : CharacterAnimatorComponent
    {
        /// <summary>
        /// Launches count flyers; each made flyer is handed to the callbacks, and its
        /// <see cref="Flyer"/> ends when its clip ends.
        /// </summary>
        public void LaunchFlyers(int count, Vector3 startWorldPosition, Vector3 endWorldPosition, string flyerTemplateName, Action<GameObject> OnFlyerInstantiationSuccessful = null, Action<GameObject> OnImpactVfxInstantiationSuccessful = null)
        {
            for (int i = 0; i < count; i++)
            {
                Flyer flyer = null;

                var parameters = new FlyerParameters
                {
                    FlyerTemplateName = flyerTemplateName,
                    StartWorldPosition = startWorldPosition,
                    EndWorldPosition = new FlyerPosition { RefType = FlyerPosition.ReferenceType.WorldPosition, WorldPosition = endWorldPosition },
                    FlyerModifier = gameObject =>
                    {
                        flyer = gameObject.GetComponent<Flyer>() ?? gameObject.AddComponent<Flyer>();
                        OnFlyerInstantiationSuccessful?.Invoke(gameObject);
                        OnImpactVfxInstantiationSuccessful?.Invoke(gameObject);
                    },
                    OnClipEnd = () => flyer?.End()
                };

                new FlyerAnimationController { Parameters = parameters }.StartFlyerFX();
            }
        }
    }
}
