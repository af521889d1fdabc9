/*
 * Passes the colour of each collected tile's ball to a list of handler components, in the order
 * they were given. It subscribes to the event manager's tile-collected event when started or
 * activated, and it unsubscribes when deactivated or stopped. PrioritizedHandlers must be set
 * before the first tile is collected, because notification goes through the handler sequence built
 * by that setter.
 */
using System.Collections.Generic;
using System.Linq;
using Game.Scripts.Events;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;
using Game.Components;
using Math = System.Math;
using static Game.Utils.BallColorUtils;

namespace Game.Scripts.ColorMixerLevelMechanic
{
    public class BallCollectPrioritizer : Component, 
                                          IFastAccess
    {
        #region Attributes

        private List<Component> handlers;

        private IEnumerable<IBallCollectedHandler> ballCollectedHandlers;

        #endregion

        #region Properties

        public List<Component> PrioritizedHandlers
        {
            set
            {
                // The incoming list is copied, so later changes to the caller's list don't reach
                // the handlers. OfType is lazy: it filters this copy on each notification, keeps
                // the given order and skips components that are not ball-collected handlers.
                handlers = new List<Component>(value);
                ballCollectedHandlers = handlers.OfType<IBallCollectedHandler>();
            }
        }

        /// <summary>
        /// Looked up on every access, so subscribing and unsubscribing each use whatever Find.First
        /// returns at that moment.
        /// </summary>
        private EventManager EventManager
            => Find.First<EventManager>();

        #endregion

        #region Methods

        public override void OnStart()
        {
            // The engine's first enable starts the component without activating it.
            OnActivate();
        }

        public override void OnActivate()
        {
            EventManager.OnTileCollected += OnTileCollected;
        }

        public override void OnDeactivate()
        {
            EventManager.OnTileCollected -= OnTileCollected;
        }

        public override void OnStop()
        {
            // A destroyed component stops without being deactivated.
            OnDeactivate();
        }

        /// <summary>
        /// The replaced flag plays no part here; every collected tile notifies the handlers.
        /// </summary>
        private void OnTileCollected(Tile tile, bool replaced)
        {
            var ballColor = tile.GetBallColor();

            NotifyHandlers(ballColor);
        }

        private void NotifyHandlers(BallColor ballColor)
        {
            ballCollectedHandlers.ForEach(handler => handler.OnBallCollected(ballColor));
        }

        #endregion
    }
}
