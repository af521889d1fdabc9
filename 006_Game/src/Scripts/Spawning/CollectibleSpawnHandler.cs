using System;
using System.Collections.Generic;
using Game.SocialEvents;
using Game.SocialEvents.ConcreteEvents;
using System.Reactive;
using Game.DataTables;
using Game.Scripts.Events;
using Ixtarex.Aspects;
using Ixtarex.Logs;
using DebugAttribute = Ixtarex.Engine.UI.Diagnostics.DebugAttribute;

namespace Game.Scripts.Spawning
{
    public partial class CollectibleSpawnHandler : Component
    {
        [CreateField]
        [Debug]
        [FastAccess]
        private ItemData collectibleItemData;

        [CreateField]
        [Debug]
        [FastAccess]
        private string collectibleItemTag;

        private ItemData CollectibleItemData
        {
            set
            {
                collectibleItemData = value;
                SetFastField(nameof(collectibleItemData), value);
            }
        }
        private string CollectibleItemTag
        {
            set
            {
                collectibleItemTag = value;
                SetFastField(nameof(collectibleItemTag), value);
            }
        }

        private Level level;
        private EventActivity eventActivity;
        private CollectionEvent collectionEvent;
        private CollectionSagaMapEvent collectionSagaMapEvent;
        private ItemDataTable itemDataTable;
        private GameLogic gameLogic;
        private Queue<ItemData> spawnQueue;
        private IDisposable disposables;

        /// <summary>
        /// Needs GameLogic and Level among the parents, plus EventManager and CollectiblesManager
        /// on this object. The MoveComplete subscription is disposed in OnStop.
        /// </summary>
        public override void OnStart()
        {
            (gameLogic, level) = (GameObject.GetComponentInParent<GameLogic>(), GameObject.GetComponentInParent<Level>());
            collectionSagaMapEvent = GameObject.GetComponent<CollectionSagaMapEvent>();
            collectionEvent = Game.Components.Find.First<SEMComponent>().GetEvent<CollectionEvent>();

            eventActivity = GameObject.GetComponent<EventManager>().ActiveEvent;

            itemDataTable = GameObject.GetComponent<CollectiblesManager>().ItemDataTable;
            
            disposables = System.Reactive.Linq.Observable.FromEvent(h => gameLogic.OnMoveEnded += h, h => gameLogic.OnMoveEnded -= h).Subscribe(OnMoveComplete);

            spawnQueue = new Queue<ItemData>();

            SetCollectibleItem();
        }

        public override void OnStop()
        {
            disposables.Dispose();

            base.OnStop();
        }

        /// <summary>
        /// Without a CollectionEvent the handler destroys its own GameObject. Otherwise data is
        /// populated only while fewer items are completed than there are collectibles.
        /// </summary>
        private void SetCollectibleItem()
        {
            if(collectionEvent != null)
            {
                var filteredItemDataCount = collectionEvent.GetFilteredItemDataCount(ItemKind.Collectible);
                if(collectionEvent.CompletedItemCount < filteredItemDataCount)
                {
                    PopulateDataFromCollectionEvent();
                }
            }
            else
            {
                GameObject.Destroy();
                return;
            }
        }

        /// <summary>
        /// Assignes the itemData that matches the specfided tag to the collectibleItemData
        /// </summary>
        private void AssignCollectibleItemData(string tileTypeToSpawn)
        {
            // The item's position in the event's filtered collectible list is used as an index
            // into the table's filtered list, so both lists must share the same order. The first
            // tag match ends the search, and no match leaves the field unchanged.
            foreach(var itemData in itemDataTable.GetItemDataListFiltered())
            {
                if(itemData.SpawnTag != tileTypeToSpawn)
                {
                    continue;
                }

                int index = collectionEvent.GetFilteredItemDataList(ItemKind.Collectible).IndexOf(itemData);

                if(index == -1)
                {
                    Log.Warning($"{itemData.Id}'s spawnTag doesn't match any available collectible item.");
                    return;
                }

                var item = itemDataTable.GetItemDataListFiltered()[index];
                if(item == null)
                {
                    Log.Warning($"{itemData.Id}'s spawnTag is empty.");
                    return;
                }

                CollectibleItemData = item;

                return;
            }
        }

        /// <summary>
        /// Adds the itemData to the queue of items to spawn
        /// </summary>
        /// <param name="itemData">Item data to enqueue</param>
        public void AddToSpawnQueue(ItemData itemData)
        {
            // Each completed move dequeues at most one item, so items queued together spawn over
            // successive moves. An empty queue skips the spawn call, and a dequeued item is gone
            // even if spawning returns false.
            spawnQueue.Enqueue(itemData);
        }

        /// <summary>
        /// Spawns the item in the queue
        /// </summary>
        /// <returns>True if an item was spawned</returns>
        private bool SpawnFromQueue => spawnQueue.TryDequeue(out ItemData itemData) && on_request_spawn_collectible(itemData);

        /// <summary>
        /// Tries to spawn a queued item once a move has completed
        /// </summary>
        private void OnMoveComplete(Unit unit) => _ = SpawnFromQueue;

        /// <summary>
        /// Spawns the item on the board; true when it was spawned. Nothing spawns until the board sets it.
        /// </summary>
        public Func<ItemData, bool> on_request_spawn_collectible { private get; set; } = _ => false;

        /// <summary>
        /// Takes the tile type the collection event spawns as the collectible's tag, with its item data.
        /// </summary>
        private void PopulateDataFromCollectionEvent()
        {
            CollectibleItemTag = collectionEvent.TileTypeToSpawn;
            AssignCollectibleItemData(collectionEvent.TileTypeToSpawn);
        }

        /// <summary>
        /// Queues the collectible item count times.
        /// </summary>
        public void AddToSpawnQueue(int count)
        {
            for (int i = 0; i < count; i++)
                AddToSpawnQueue(collectibleItemData);
        }

        /// <summary>
        /// Spawns the collectible item at once, outside the queue.
        /// </summary>
        public void SpawnFreeContent() => _ = on_request_spawn_collectible(collectibleItemData);

        /// <summary>
        /// Spawns the next waiting item of the queue now, as a completed move does.
        /// </summary>
        public void SpawnOnWaiting() => _ = SpawnFromQueue;
    }
}
