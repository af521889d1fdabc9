namespace Game.Scripts
{
    using Game.Scripts.Destructible;
    using Game.Scripts.Events;
    using Ixtarex.Engine;
    using Game.Components;

    /// <summary>
    /// Tile that, once collected, sends a flyer to the moves counter and adds bonus moves, capped
    /// at 40.
    /// </summary>
    [Component("Scripts/ExtraMoveTile", false)]
    public class ExtraMoveTile : Component
    {
        ///<summary>
        /// Destructible that gives the player the additional moves.
        ///</summary>
        private DestructibleItem destructibleItem;

        ///<summary>
        /// TileReplacer to use in order to replace the tile with a mugshot.
        ///</summary>
        private TileReplacer tileReplacer;

        ///<summary>
        /// UITargettedFlyerCreator to use in order to create a flyer to the UI(MovesText).
        ///</summary>
        private UITargettedFlyerCreator collectFlyerCreator;

        ///<summary>
        /// Observer for the extra move tile.
        ///</summary>
        private ExtraMoveTileObserver observer;

        ///<summary>
        /// How many moves will be added to the current moves counter.
        ///</summary>
        private int moveBonusTotal;

        public DestructibleItem DesctructibleItem { get => destructibleItem; set => destructibleItem = value; }
        public TileReplacer TileReplacer { set => tileReplacer = value; }
        public UITargettedFlyerCreator CollectFlyerCreator { set => collectFlyerCreator = value; }
        public bool IsAlive { get; private set; }

        public override void OnStart()
        {
            observer = new ExtraMoveTileObserver(this);
            observer.Start();
        }

        public override void OnStop()
        {
            observer.Stop();
        }

        public void Collect()
        {
            // Each collect grows the bonus by one, e.g. 3 becomes 4.
            moveBonusTotal = moveBonusTotal + 1;
            // IsAlive is set only here; it gates the move decrease and the replacement with a
            // ball.
            IsAlive = true;
            collectFlyerCreator.CreateFlyer();
        }

        public void DecreaseMoveBonus()
        {
            // Each move by another tile while alive costs one bonus move.
            moveBonusTotal = IsAlive ? moveBonusTotal - 1 : moveBonusTotal;
        }

        public void ReplaceWithBall()
        {
            tileReplacer.ReplaceWithSpawnableGameObject();
        }

        private void OnCollect()
        {
            destructibleItem.Collect();
            AddMoves();
            PlayAddMovesSfx();
        }

        private void AddMoves()
        {
            GameData gameData = Find.First<GameData>();
            var maxMoves = 40;
            // Example: moves 38 with bonus 5 gives 40; moves 30 with bonus 5 gives 35; 40 or more
            // becomes 40.
            gameData.moves = gameData.moves >= maxMoves
                ? maxMoves
                : gameData.moves + moveBonusTotal < maxMoves
                ? gameData.moves + moveBonusTotal
                : maxMoves;
            gameData.extraMovesTileCount = moveBonusTotal;
            // Zeroed after recording, so a second call adds nothing.
            moveBonusTotal = 0;

            Find.First<EventManager>().FireUpdateMoves(gameData.moves, 1);
        }

        private void PlayAddMovesSfx()
        {
            Find.First<AudioDirector>().Play(AudioDirector.Clip.AddMoves);
        }
    }
}
