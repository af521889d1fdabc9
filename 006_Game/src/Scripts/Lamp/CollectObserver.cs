/*
 * Component that makes itself reachable through a static Instance and owns a Collector and an
 * event manager reference. Its lifecycle hooks switch observation on and off, and it reacts to
 * stage transitions and collected clusters.
 */
using Game.Scripts.Destructible;
using Game.Scripts.Stages;
using Game.Scripts.TapLogic;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game.Scripts.Lamp
{
    public class CollectObserver : Component
    {
        /// <summary>
        /// The private setter means only this class assigns the shared instance.
        /// </summary>
        public static CollectObserver Instance { get; private set; }
        /// <summary>
        /// Readonly, so it can be assigned only at declaration or in a constructor.
        /// </summary>
        private readonly Collector collector;
        private Game.Scripts.Events.EventManager EventManager { get; }

        protected override void OnCreate()
        { }

        public override void OnStart()
        { }

        public override void OnStop()
        { }

        protected override void OnDestroy()
        { }

        private void StartObserving(bool listen)
        { }

        private void OnStageTransitionFinished(Stage stage)
        { }

        private void OnClusterCollected(Cluster cluster)
        { }
    }
}
