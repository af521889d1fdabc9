/*
 * Base for components that tweak booster generation. While the component runs, it listens to
 * EventTriggered on the first EventManager found, and each trigger calls LevelStarted on the first
 * BoosterManager. Subclasses implement CanModify and Modify.
 */
using Game.Scripts.Events;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game.Components
{
    public abstract class BoosterGeneratorModifier : Component
    {
        /// <summary>
        /// Looked up again on every access, so OnStop removes the handler from whichever manager
        /// Find.First returns at that moment.
        /// </summary>
        private EventManager EventManager => Find.First<EventManager>();

        public override void OnStart()
        {
            EventManager.EventTriggered += OnLevelStarted;
        }

        public override void OnStop()
        {
            EventManager.EventTriggered -= OnLevelStarted;
        }

        private void OnLevelStarted()
        {
            Find.First<BoosterManager>().LevelStarted();
        }
        
        protected abstract bool CanModify();
        protected abstract void Modify();
    }
}
