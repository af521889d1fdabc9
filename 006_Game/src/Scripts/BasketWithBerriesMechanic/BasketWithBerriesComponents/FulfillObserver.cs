/*
 * Reports when both the left and the right tile collection conditions have reached their target
 * amounts. After StartListenConditions, each TileConditionFulfilled event rechecks both
 * conditions, whatever its tag. When both hold, IsFulfilled becomes true and Fulfilled is raised.
 * Both conditions must be set before the first event arrives.
 */
using System;
using Game.Scripts.Events;
using Game.Scripts.Conditions;

namespace Game.Scripts.BasketWithBerriesMechanic.BasketWithBerriesComponents
{
    public class FulfillObserver
    {
        private TileCollectionCondition leftCondition;
        private TileCollectionCondition rightCondition;
        public Action Fulfilled;
        public TileCollectionCondition LeftCondition { set => leftCondition = value; }
        public TileCollectionCondition RightCondition { set => rightCondition = value; }
        public bool IsFulfilling { get; private set; }
        public bool IsFulfilled { get; private set; }

        private bool IsAllConditionFulfilled =>
            leftCondition.Progress >= leftCondition.TargetAmount && rightCondition.Progress >= rightCondition.TargetAmount;

        public void StartListenConditions()
        {
            // Removing the handler before adding it means a repeated start does not register
            // OnConditionFulfilled twice.
            StopListenConditions();
            EventManager.Instance.AddListener<TileConditionFulfilled>(OnConditionFulfilled);
        }

        public void StopListenConditions()
        {
            EventManager.Instance.RemoveListener<TileConditionFulfilled>(OnConditionFulfilled);
        }

        private void OnConditionFulfilled(string tag)
        {
            if (IsAllConditionFulfilled)
            {
                IsFulfilled = true;
                Fulfilled?.Invoke();
            }
        }
    }
}
