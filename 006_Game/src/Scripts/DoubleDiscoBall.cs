/*
 * Runs when the destructible's health reaches zero. It spawns a board-clear tile and queues
 * cluster events for its parent and for that tile. Once the tile has been added and the event
 * queue has drained, it triggers the disco ball on that tile. The work runs as one coroutine, and
 * OnStart and OnStop add and remove the health handler.
 */
namespace Game.Scripts
{
    using Game.Scripts.Destructible;
    using Game.Scripts.Events;
    using Game.Scripts.Stages;
    using Game.Scripts.TapLogic;
    using Ixtarex.Engine;
    using System.Collections;
    using Game.Components;

    public class DoubleDiscoBall : Component
    {
        private string boardClearTemplate;
        private int clearDelay;
        private AnimChangingDestructibleItem destructible;

        public string BoardClearTemplate { set => boardClearTemplate = value; }

        public int ClearDelay { set => clearDelay = value; }

        private Coroutine coroutine;

        public override void OnStart()
        {
            this.destructible = this.GameObject.GetComponent(typeof(AnimChangingDestructibleItem)) as AnimChangingDestructibleItem;
            this.destructible.OnHealthReachedZero += this.OnDestructibleHealthReachedZero;
        }

        public override void OnStop()
        {
            this.destructible.OnHealthReachedZero -= this.OnDestructibleHealthReachedZero;
        }

        private void OnDestructibleHealthReachedZero()
        {
            // A disabled component ignores the health event.
            if (!this.enabled) return;

            var world = this.GameObject.World;

            if (this.coroutine != null)
            {
                Log.Error("Coroutine is already started");
            }

            IEnumerator Coroutine()
            {

                if (this.coroutine != null)
                {
                    yield break;
                }

                var stage = this.Parent.GetParent(typeof(Stage)) as Stage;

                var boardClearTile = stage.CreateChild(this.boardClearTemplate, "ReshufflerBall_NewBoardClear") as Tile;
                var grid = Find.First<GameLogic>().Grid;
                // The new tile's cell stays blocked until the tile-added listener has fired, and
                // it is unblocked after that.
                grid.AssignBlocker(boardClearTile.GridCell, boardClearTile.GameObject);
                var cluster = new Cluster(boardClearTile);
                GameObject tileAddedEvent = null;
                // The listener name is built from this game object's unique id, so two balls never
                // share one one-time listener. The callback stores the added tile for the wait
                // loop below.
                var onTileAddedListener = $"{this.GameObject.UniqueId}_OnTileAdd";
                world.AddOneTimeEventListener(onTileAddedListener, (go) => tileAddedEvent = go);

                var queue = Find.First<EventManager>().Queue;
                queue.StackEvent(cluster, this.Parent.gameObject);
                queue.StackEvent(cluster, boardClearTile.GameObject, onTileAddedListener, this.clearDelay);

                while (tileAddedEvent == null || tileAddedEvent.Destroyed) yield return null;

                grid.RevokeBlocker(boardClearTile.GridCell, boardClearTile.GameObject);

                world.StartCoroutine(coroutine);
                this.coroutine = null;
                while (Find.First<EventManager>().Queue.Pendings > 0) yield return null;

                // After all pending queued events have finished, half a second passes before the
                // disco ball is triggered on the tile the listener received.
                yield return new WaitForSeconds(0.5f);
                Find.First<EventManager>().Discobal.StartCoroutine(Find.First<EventManager>().Discobal.TriggerDiscoball(tileAddedEvent.GetComponent(typeof(Tile)) as Tile));
            };

            // The handle is kept, so a second zero-health event while this run is still recorded
            // logs an error.
            this.coroutine = this.StartCoroutine(Coroutine());
        }
    }
}
