/*
 * Turns tile collection events into three lid signals by counting the tile collection animations
 * in flight. CollectionStarted fires when the count rises from 0 to 1, and CollectionEnded fires
 * when it falls back to 0. CollectionFulfilled fires whenever a fulfilled condition's tag matches
 * the set Condition. Start clears any earlier subscriptions before adding new ones, and Stop
 * removes them all.
 */
using System;
using Game.Scripts.Conditions;
using Game.Scripts.Events;
using Game.Scripts.Managers;

namespace Game.Scripts.BasketWithBerriesMechanic.LidComponents
{
    public class CollectionObserver
    {
        private TileCollectionCondition condition;
        public Action CollectionStarted;
        public Action CollectionEnded;
        public Action CollectionFulfilled;

        private uint collectionCount;

        public TileCollectionCondition Condition
        {
            set => condition = value;
        }

        private EventManager EventManager => EventManager.Instance;
        private bool IsCollecting => collectionCount > 0;

        public void Start()
        {
            Stop();

            EventManager.AddListener<TileConditionFulfilled>(OnTileConditionFulfilled);
            EventManager.OnTileCollectionAnimationStarted += OnTileCollectionAnimationStarted;
            EventManager.OnTileCollectionAnimationComplete += OnTileCollectionAnimationComplete;
        }

        public void Stop()
        {
            EventManager.RemoveListener<TileConditionFulfilled>(OnTileConditionFulfilled);
            EventManager.OnTileCollectionAnimationStarted -= OnTileCollectionAnimationStarted;
            EventManager.OnTileCollectionAnimationComplete -= OnTileCollectionAnimationComplete;

            EventManager.RemoveListener<EditorTileConditionChanged>(ClearActions);
        }

        private void OnTileConditionFulfilled(string tag)
        {
            if (!condition.IsMatched(tag))
            {
                return;
            }

            CollectionFulfilled?.Invoke();
        }

        /// <summary>
        /// When two tiles start together, the count goes from 0 to 1 to 2, so CollectionStarted
        /// fires only once. Their two completions bring it from 2 to 1 to 0, and CollectionEnded
        /// fires on the second.
        /// </summary>
        private void OnTileCollectionAnimationStarted(string tag)
        {
            collectionCount++;
            if (collectionCount == 1)
            {
                CollectionStarted?.Invoke();
            }
        }

        private void OnTileCollectionAnimationComplete(string tag)
        {
            collectionCount--;
            if (IsCollecting)
            {
                return;
            }

            // Once a collection ends, a later EditorTileConditionChanged event resets the count to
            // zero through ClearActions, which then removes itself as a listener.
            EventManager.AddListener<EditorTileConditionChanged>(ClearActions);
            CollectionEnded?.Invoke();
        }

        private void ClearActions()
        {
            collectionCount = 0;
            EventManager.RemoveListener<EditorTileConditionChanged>(ClearActions);
        }
    }
}
