using System;
using Ixtarex.Engine;

namespace Game.Scripts
{
    /// <summary>
    /// Runs an action later, from the game's late update: once a delay has passed, or once a
    /// condition holds. The owner is the object the wait belongs to.
    /// </summary>
    public static class Executions
    {
        public static void WaitFor(Time delay, Action action, object owner)
        {
            float left = delay;
            WaitFor(() => (left -= Time.DeltaTime) <= 0, action, owner);
        }

        /// <summary>
        /// The condition is checked once a frame; the action runs once, the first frame it holds.
        /// </summary>
        public static void WaitFor(Func<bool> condition, Action action, object owner)
        {
            var lateUpdate = Services.Get<UpdateService>().UpdateDelegates.LateUpdate;
            Action check = null;
            check = () =>
            {
                if (!condition())
                    return;
                lateUpdate.Remove(check);
                action();
            };
            lateUpdate.Add(check);
        }
    }
}
