/*
 * Throttles per-frame updates. Subclasses implement OnOptimizedUpdate, which runs at most once
 * every Cooldown seconds. Time is measured in scene time while the game is in Play and in real
 * time otherwise, so the scene must carry a GameStateManager.
 */
namespace Game.Scripts
{
    using Ixtarex.Engine;
    using Ixtarex.Util;

    public abstract class OptimizedComponent : Component
    {
        private float cooldownResetTime;
        protected float Cooldown;
        private float CurrentTime
        {
            get
            {
                var state = this.GameObject.Scene.GetComponent<GameStateManager>().State;
                return state == GameStateManager.GameState.Play ? Scene.Time : Scene.RealTime;
            }
        }

        public override void OnStart()
        {
            cooldownResetTime = CurrentTime + Cooldown;
        }

        /// <summary>
        /// The next deadline is set from the current time, not from the previous deadline. With a
        /// Cooldown of 0.5 and a frame at 10.7, the next call waits until 11.2. A Cooldown of 0
        /// runs every frame.
        /// </summary>
        public sealed override void OnUpdate()
        {
            var time = CurrentTime;
            if (time >= cooldownResetTime)
            {
                cooldownResetTime = time + Cooldown;
                OnOptimizedUpdate();
            }
        }

        public abstract void OnOptimizedUpdate();
    }
}
