/*
 * Connects a basket's fulfilment watcher to its collect animation and to tile collection. OnStart
 * subscribes to FulfillObserver.Fulfilled and then starts the observer listening, and OnStop
 * undoes both steps in reverse order. When Fulfilled fires, the handler turns listening off before
 * it plays the animation and collects, so a later condition change cannot start a second collect.
 */
using System;
using JetBrains.Annotations;
using Ixtarex.Engine;
using Game.Scripts.BasketWithBerriesMechanic.BasketWithBerriesComponents;
using Ixtarex.Aspects;

namespace Game.Scripts.BasketWithBerriesMechanic
{
    [Component("Scripts/LevelMechanics/BasketWithBerries/BasketWithBerries", false), UsedImplicitly]
    public class BasketWithBerries : Component, Game.BoardElements.IBoardActivity, IFastAccess
    {
        [ComponentReference]
        public BasketWithBerriesData Data { private get; set; }
        [ComponentReference]
        public FulfillObserver FulfillObserver { private get; set; }
        [ComponentReference]
        public Collector Collector { private get; set; }
        [ComponentReference]
        public AnimationController AnimationController { private get; set; }

        private EventHandler onExecutingChanged;

        public bool IsExecuting { get; }
        public event EventHandler OnExecutingChanged
        {
            add { onExecutingChanged += value; }
            remove { onExecutingChanged -= value; }
        }

        public override void OnStart()
        {
            // The handler is attached before listening starts, so a Fulfilled raised while
            // listening begins is not missed.
            FulfillObserver.Fulfilled += OnFulfilled;
            FulfillObserver.StartListenConditions();
        }

        public override void OnStop()
        {
            // Listening stops before the handler is removed, which mirrors the order in OnStart.
            FulfillObserver.StopListenConditions();
            FulfillObserver.Fulfilled -= OnFulfilled;
        }

        /// <summary>
        /// Both lids' goals are met: the basket plays its collect clip and its tile is collected,
        /// once.
        /// </summary>
        private void OnFulfilled()
        {
            FulfillObserver.StopListenConditions();
            AnimationController.PlayCollectAnimation();
            Collector.Collect();
        }
    }
}
