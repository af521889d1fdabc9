namespace Game.Scripts
{
    using Destructible;
    using Events;
    using Ixtarex.Engine;
    using Game.Components;

    ///<summary>
    /// Observes the unlocking process and collecting of an ExtraMoveTile.
    ///</summary>
    public class ExtraMoveTileObserver
    {
        ///<summary>
        /// The ExtraMoveTile itself.
        ///</summary>
        private readonly ExtraMoveTile extraMoveTile;

        ///<summary>
        /// The EventManager.
        ///</summary>
        private EventManager eventManager;

        ///<summary>
        /// The GameLogic.
        ///</summary>
        private GameLogic gameLogic;

        ///<summary>
        /// The Tile where the ExtraMoveTile is located.
        ///</summary>
        private Tile tile;

        ///<summary>
        /// The Destructiblt component.
        ///</summary>
        private DestructibleItem destructibleItem;

        ///<summary>
        /// The Openable component.
        ///</summary>
        private OpenCloseItem openCloseItem;

        ///<summary>
        /// Init the observer.
        ///</summary>
        ///<param name="extraMoveTile">
        /// ExtraMoveTile
        /// </param>
        public ExtraMoveTileObserver(ExtraMoveTile extraMoveTile)
        {
            this.extraMoveTile = extraMoveTile;
        }

        ///<summary>
        /// Starting the observer.
        ///</summary>
        public void Start()
        {
            Init();
            StartObserving();
        }

        ///<summary>
        /// Stoping the observer.
        ///</summary>
        public void Stop()
        {
            StopObserving();
        }

        ///<summary>
        /// Inits the essential values from components that are needed to observe the ExtraMoveTile.
        ///</summary>
        private void Init()
        {
            // The parent is expected to be a Tile; the tile subscription in StartObserving needs
            // it.
            tile = extraMoveTile.Parent as Tile;
            // DesctructibleItem must be assigned before OnStart, because BeforeHit is subscribed
            // right after.
            destructibleItem = extraMoveTile.DesctructibleItem;
            eventManager = Find.First<EventManager>();
            gameLogic = Find.First<GameLogic>();
        }

        ///<summary>
        /// Starting to listen to events. OpenCloseItem ist started in AnyChildComponentAdded (if no OpenCloseItem exists already).
        ///</summary>
        private void StartObserving()
        {
            // No existing OpenCloseItem is looked up; only one added later as a child component is
            // picked up.
            extraMoveTile.GameObject.AnyChildComponentAdded += GameObject_AnyChildComponentAdded;
            eventManager.OnMoved += EventManager_OnMoving;
            gameLogic.OnMoveEnded += GameLogic_OnMoveEnded;
            tile.OnBeingCollected += Tile_OnBeingCollected;
            destructibleItem.OnBeforeHit += TextureChanger_OnBeforeHit;
        }

        ///<summary>
        /// Stoping to listen to events.
        ///</summary>
        private void StopObserving()
        {
            // Once the tile is destroyed, no handler is removed.
            if (extraMoveTile == null || (extraMoveTile as IGameObject).IsDestroied())
            {
                return;
            }

            extraMoveTile.GameObject.AnyChildComponentAdded -= GameObject_AnyChildComponentAdded;
            eventManager.OnMoved -= EventManager_OnMoving;
            gameLogic.OnMoveEnded -= GameLogic_OnMoveEnded;
            tile.OnBeingCollected -= Tile_OnBeingCollected;
            destructibleItem.OnBeforeHit -= TextureChanger_OnBeforeHit;

            // Open/close and collection-hit handlers are released too, even if they were never
            // added; removing an absent handler has no effect.
            ListenOpenCloseItem(false);
            ListenMovingCollectionHit(false);
        }

        ///<summary>
        /// Init the OpenCloseItem.
        ///</summary>
        private void InitOpenCloseItem(OpenCloseItem openCloseItem)
        {
            this.openCloseItem = openCloseItem;

            ListenOpenCloseItem(true);
        }
        ///<summary>
        /// Toggle listening to OpenCloseItem events.
        ///</summary>
        private void ListenOpenCloseItem(bool listen)
        {
            if (listen == false)
            {
                if (openCloseItem == null)
                {
                    return;
                }
                // Unsubscribing is skipped unless all three open/close events already have
                // handlers.
                if (openCloseItem.OnOpened == null || openCloseItem.OnClosed == null || openCloseItem == null || openCloseItem.Destroying == null)
                {
                    return;
                }
            }

            if (listen)
            {
                openCloseItem.OnOpened += OpenCloseItem_OnOpened;
                openCloseItem.OnClosed += OpenCloseItem_OnClosed;
                openCloseItem.Destroying += OpenCloseItem_Destroying;
            }
            else
            {
                openCloseItem.OnOpened -= OpenCloseItem_OnOpened;
                openCloseItem.OnClosed -= OpenCloseItem_OnClosed;
                openCloseItem.Destroying -= OpenCloseItem_Destroying;
            }
        }

        ///<summary>
        /// Starts listening to PickItem events if OpenCloseItemIsOpened and extraMoveTile is alive.
        ///</summary>
        private void OpenCloseItem_OnOpened()
        {
            // Opening re-enables collection only after Collect has set the tile alive.
            if (extraMoveTile.IsAlive)
            {
                ListenMovingCollectionHit(true);
            }
        }

        ///<summary>
        /// Stops listening to PickItem if openCloseItem is closed
        ///</summary>
        private void OpenCloseItem_OnClosed()
        {
            // Closing stops reacting to collection hits.
            ListenMovingCollectionHit(false);
        }

        ///<summary>
        /// When the OpenCloseItem is destroyed reset internal references.
        ///</summary>
        private void OpenCloseItem_Destroying(Component obj)
        {
            ResetControlOfOpenCloseItem();
        }

        ///<summary>
        /// Resets reference of OpenClose item and its listeners.
        ///</summary>
        private void ResetControlOfOpenCloseItem()
        {
            ListenOpenCloseItem(false);
            openCloseItem = null;
        }

        ///<summary>
        /// Tobble listening to PickItem events.
        ///</summary>
        private void ListenMovingCollectionHit(bool listen)
        {
            if (listen)
            {
                // Each call with true adds another subscription, so a hit and an opening can
                // register the handler twice; one false removes only one of them.
                eventManager.OnMovingCollectionHit += CollectExtraMoveTile;
            }
            else
            {
                eventManager.OnMovingCollectionHit -= CollectExtraMoveTile;
            }
        }

        ///<summary>
        /// We are waiting for a child-component with name "OpenClose_Item" that requires the OpenCloseItem-Component.
        ///</summary>
        private void GameObject_AnyChildComponentAdded(object sender, ComponentListItemArgs arg)
        {
            if (arg.Component is OpenCloseItem item)
            {
                InitOpenCloseItem(item);
            }
        }

        ///<summary>
        /// Solved another collection.
        ///</summary>
        private void EventManager_OnMoving(Tile tile)
        {
            // Another tile moving while this one is alive costs one bonus move.
            if (extraMoveTile.IsAlive && tile != this.tile)
            {
                extraMoveTile.DecreaseMoveBonus();
            }
            // This tile moving drops its open/close item listeners.
            if (tile == this.tile)
            {
                ResetControlOfOpenCloseItem();
            }
        }

        ///<summary>
        /// Move ended.
        ///</summary>
        private void GameLogic_OnMoveEnded()
        {
            // After every move, an alive tile is replaced by a ball; IsAlive is not reset here.
            if (extraMoveTile.IsAlive)
            {
                extraMoveTile.ReplaceWithBall();
            }
        }

        ///<summary>
        /// An ExtraMoveTile is being collected.
        ///</summary>
        private void Tile_OnBeingCollected(Tile obj)
        {
        }

        ///<summary>
        /// Destructible is hit, so start listening to PickItem events.
        ///</summary>
        private void TextureChanger_OnBeforeHit(DestructibleItem obj)
        {
            // The first hit enables collection whether or not the item is open.
            ListenMovingCollectionHit(true);
        }

        ///<summary>
        /// A PickItem has been hit. Collect the extra-move-Tile.
        ///</summary>
        private void CollectExtraMoveTile()
        {
            // Hits are ignored until the tile is alive.
            if (!extraMoveTile.IsAlive)
            {
                return;
            }
            extraMoveTile.Collect();
        }
    }
}
