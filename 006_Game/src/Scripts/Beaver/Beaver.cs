/*
 * Drives a beaver that hops between numbered stubs and clears the obstacles on them. A jump moves
 * first to the tile left or right of the beaver's tile and then onto the current stub's tile, and
 * afterwards runs TryDestroyObstacle. If the landing tile has an Obstacle, the beaver plays its
 * jump clip, waits for the obstacle's destroy animation and starts the next jump from there;
 * otherwise the chain ends. The input block taken during the second move is released wherever the
 * chain ends.
 */
using JetBrains.Annotations;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Game.Scripts.Conditions;
using Game.Scripts.Events;
using Game.Scripts.TapLogic.Swap;
using System.Threading.Tasks;

namespace Game.Scripts.Beaver
{
    [Component("Scripts/Beaver", false), UsedImplicitly]
    public class Beaver : BoardElements.Attachment, IDarkenable, Game.BoardElements.IBoardActivity, IFastAccess
    {
        [ComponentReference]
        public BeaverAnimator AnimatorComponent { private get; set; }

        [Reference]
        public GameObject CurrentStubGameObject { private get; set; }

        public int JumpDelay { private get; set; }
        public float JumpTime { private get; set; }
        public float ObstacleSittingOffset { private get; set; }
        public int ObstacleDestroyDelay { private get; set; }

        private Level Level => GameObject.GetComponent<Level>();

        private Stub CurrentStub => CurrentStubGameObject.GetComponent<Stub>();

        private Coroutine jumpCoroutine;
        /// <summary>
        /// Non-null only while a jump holds input, and reset to null when TryDestroyObstacle or
        /// DestroyObstacle releases it.
        /// </summary>
        private Game.Components.InputBlockScope inputBlock = null;

        private bool isMoving = false;

        #region Initialize

        public override void OnStart()
        {
        }
        public override void OnStop()
        {
        }

        public override void OnUpdate()
        {
        }

        /// <summary>
        /// Hit cancels any running jump through KillBeaver but passes no stub, so no stub is
        /// destroyed.
        /// </summary>
        public void Hit()
        {
            KillBeaver();
        }

        #endregion
        #region JumpInCurrentStub

        private void AttachBeaverToCurrentStub()
        {
            GameObject.Name = "Beaver" + "_Stub" + CurrentStub.Number;
            // World position is copied first, then only local z is replaced by
            // ObstacleSittingOffset, so the beaver keeps the stub's x and y at its own depth.
            GameObject.WorldPosition = CurrentStubGameObject.WorldPosition;
            CurrentStubGameObject.GetComponent<AnimationActivator>().AnimationActivated();
            var pos = GameObject.LocalPosition;
            pos.z = ObstacleSittingOffset;
            GameObject.LocalPosition = pos;
        }

        public async void StartJumpAnimationCoroutine(Tile previousStubTile)
        {
            // A jump already under way ignores new requests. isMoving is set by the callback
            // passed to the second move, and cleared when the jump ends in TryDestroyObstacle or DestroyObstacle.
            if (isMoving)
            {
                return;
            }
            // The stub under the beaver's own tile is the destination, and the stub on
            // previousStubTile is where the jump is counted from.
            var nextStub = Level.Stubs.Find(x => x.Tile.Position == Tile.Position);

            var previousStub = Level.Stubs.Find(x => x.Tile.Position == previousStubTile.Position);
            
            jumpCoroutine = new Coroutine(Tile);
            jumpCoroutine.PlaceCoroutineObject(this, Services.Get<UpdateService>().UpdateDelegates.LateUpdate);

            // Side is chosen by how far ahead, modulo the stub count, the next stub lies. With 6
            // stubs, going from 5 to 1 gives (1 - 5 + 6) % 6 = 2, which is not above 3, so the
            // beaver steps left; going from 1 to 5 gives 4, which is above 3, so it steps right.
            if ((nextStub.Number - previousStub.Number + Level.Stubs.Count) % Level.Stubs.Count > (Level.Stubs.Count / 2))
            {                
                jumpCoroutine.AppendCoroutine(TilePositionMover.ManhattanMoveCoroutine(GameObject, Tile.Right, JumpTime, null, false), ParallelCoroutinesCompletion.Continue);
                // The second leg ends on the tile of the stub held in CurrentStubGameObject.
                jumpCoroutine.AppendCoroutine(TilePositionMover.ManhattanMoveCoroutine(GameObject, CurrentStubGameObject.GetComponent<Stub>().Tile, JumpTime, 
                    ()=> { inputBlock = new Game.Components.InputBlockScope(); isMoving = true; },
                    true), ParallelCoroutinesCompletion.Break);
            }
            else
            {
                jumpCoroutine.AppendCoroutine(TilePositionMover.ManhattanMoveCoroutine(GameObject, Tile.Left, JumpTime, null, false), ParallelCoroutinesCompletion.Continue);
                jumpCoroutine.AppendCoroutine(TilePositionMover.ManhattanMoveCoroutine(GameObject, CurrentStubGameObject.GetComponent<Stub>().Tile, JumpTime, 
                    () => { inputBlock = new Game.Components.InputBlockScope(); isMoving = true; },
                    true), ParallelCoroutinesCompletion.Break);
            }

            // Runs after both moves and decides whether the jump chain continues.
            jumpCoroutine.AppendAction(() => TryDestroyObstacle(nextStub.Tile));
            await jumpCoroutine.Task;
        }

        #endregion
        #region Kill

        private void KillBeaver(Tile removableStubTile = null)
        {
            jumpCoroutine?.Cancel();

            if (removableStubTile != null)
            {
                // Matched by Tile reference, not by Position as in StartJumpAnimationCoroutine.
                var removableStub = Level.Stubs.Find(x => x.Tile == removableStubTile);
                
                removableStub.Destroy();
            }
        }

        private async void TryDestroyObstacle(Tile removableStubTile)
        {
            // A null tile, or one with no Obstacle attachment, ends the chain: the coroutine is
            // cancelled and input is released.
            if (removableStubTile == null ||
                removableStubTile.Attachments.Find(x => x.GameObject.GetComponent<Obstacle>() != null) == null)
            {
                KillBeaver();
                inputBlock?.Dispose();
                inputBlock = null;
                isMoving = false;
            }
            else
            {
                var nextStub = Level.Stubs.Find(x => x.Tile == removableStubTile);
                AnimatorComponent.SetCurrentClipName(BeaverAnimator.BeaverClipName.Jump);
                var obstacle = nextStub.Tile?.Attachments.Find(x => x.GetComponent<Obstacle>() != null);
                CurrentStub.AnimationActivator.AnimationActivated();
                // DestroyObstacle clears isMoving before it returns, so the following
                // StartJumpAnimationCoroutine passes its isMoving guard instead of returning at
                // once.
                await DestroyObstacle(obstacle.GetComponent<Obstacle>());                
                
                // The tile just cleared is passed as previousStubTile, so the next jump's side is
                // measured from it.
                StartJumpAnimationCoroutine(nextStub.Tile);
            }
        }

        private async Task DestroyObstacle(Obstacle obstacle)
        {
            // Turns the obstacle's completion callback into an awaitable task; Obstacle runs that
            // callback when its destroy clip ends.
            var target = new TaskCompletionSource<object>();
            // The obstacle's destroy is scheduled ObstacleDestroyDelay later rather than started
            // at once.
            AsyncCoroutineFactory.ScheduleCoroutine(() =>
            {
                obstacle.Destroy(() => { target.SetResult(null); });
            }, this.ObstacleDestroyDelay);
            await target.Task;
            
            inputBlock?.Dispose();
            inputBlock = null;
            isMoving = false;
        }

        #endregion
        #region IBoardActivity

        public bool IsExecuting { private get; set; }

        /// <summary>
        /// The interface reads IsExecuting through this explicit implementation, because the public
        /// getter is private.
        /// </summary>
        bool Game.BoardElements.IBoardActivity.IsExecuting => IsExecuting;

        event System.EventHandler Game.BoardElements.IBoardActivity.OnExecutingChanged
        {
            add { onExecutingChanged += value; }
            remove { onExecutingChanged -= value; }
        }

        #endregion
        #region Сolor change

        protected System.EventHandler onExecutingChanged = default(System.EventHandler);

        private Game.BoardEffects.TileLightUp tileLightUp;

        public Game.BoardEffects.TileLightUp TileLightUp
        {
            private get
            {
                return tileLightUp;
            }

            set
            {
                tileLightUp = value;
            }
        }

        /// <summary>
        /// BeaverPlacer assigns TileLightUp right after it places the beaver template; these three
        /// methods only forward to it.
        /// </summary>
        public void DarkenTile()
        {
            TileLightUp.LightedUp = false;
        }

        public void ResetDarkening()
        {
            TileLightUp.LightedUp = true;
        }

        public void SetTileFadeColor(Ixtarex.Engine.Color fadeTo)
        {
            TileLightUp.SetTileFadeColor(fadeTo);
        }

        #endregion
    }
}
