/*
 * An explosive variant that keeps an optional embedded animator and overrides Powerup's start and
 * stop hooks.
 */
using Ixtarex.Engine;

namespace Game.Scripts.Powerups
{
    [Component("Scripts/Powerups/LevelEndBomb", false)]
    public class LevelEndBomb : Explosive
    {
        EmbeddedAnimatorComponent? animator;

        public override void OnStart()
        {
        }

        protected override void OnStopPowerup()
        {
        }

        private void AnimatorEventHandler(object sender, AnimatorEventArgs args)
        {
        }
    }
}
