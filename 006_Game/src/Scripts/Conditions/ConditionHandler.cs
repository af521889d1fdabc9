/*
 * Combines the Condition components below its GameObject into one result, either OR (Any) or AND
 * (All), and raises ConditionFulfilled or ConditionFailed when that combined result changes.
 * OnStart gathers the existing conditions and subscribes to each one's ConditionChanged.
 * Conditions added to children later are picked up through AnyChildComponentAdded. Every change
 * notification recomputes Fulfilled over the whole list and compares it with the cached flag, so
 * each event is raised only on a transition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Scripts.Stages;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Util;
using Game.Scripts.Conditions.StageConditions;
using Game.Components;

namespace Game.Scripts.Conditions
{
    public class ConditionHandler : Component
    {
        public enum MatchConditionType
        {
            Any, // any one match -> OR
            All, // all match -> AND
        }

        public MatchConditionType MatchCondition { get; set; }

        List<Condition> conditions;
        /// <summary>
        /// Last combined result seen by ConditionChanged; it is compared with the live Fulfilled to
        /// detect transitions.
        /// </summary>
        bool fulfilled;
        public event Action ConditionFulfilled;
        public event Action ConditionFailed;

        public IEnumerable<Condition> Conditions
        {
            get { return conditions; }
        }

        public List<TileCollectionCondition> TileConditions
        {
            get { return Conditions.OfType<TileCollectionCondition>().ToList(); }
        }

        /// <summary>
        /// Stops at the first deciding condition: Any returns true at the first fulfilled one, and
        /// All returns false at the first unfulfilled one. An empty list yields false in both
        /// modes, and All yields true only after every entry has passed.
        /// </summary>
        public virtual bool Fulfilled
        {
            get
            {
                var result = false;
                foreach (var condition in conditions)
                {
                    switch (MatchCondition)
                    {
                        case MatchConditionType.Any:
                            if (condition.Fulfilled)
                            {
                                return true;
                            }

                            break;
                        case MatchConditionType.All:
                            if (!condition.Fulfilled)
                            {
                                return false;
                            }

                            result = true;
                            break;
                    }
                }

                return result;
            }
        }

        public override void OnDeactivate()
        {
            base.OnDeactivate();

            // Only the child-added handler is removed here; the per-condition subscriptions made
            // in OnStart stay attached.
            GameObject.AnyChildComponentAdded -= ChildComponentAdded;
        }

        public override void OnStart()
        {
            // Init fulfilled counters
            conditions = GameObject.GetComponentsInChildren<Condition>().ToList();
            foreach (var condition in conditions)
            {
                condition.ConditionChanged += ConditionChanged;
            }

            GameObject.AnyChildComponentAdded += ChildComponentAdded;
        }

        void ChildComponentAdded(object sender, ComponentListItemArgs e)
        {
            // Looks up the Condition on the added component's GameObject rather than checking the
            // added component itself.
            var condition = e.Item.GameObject.GetComponent<Condition>();
            if (condition != null)
            {
                ConditionAdded(condition);
            }
        }

        void ConditionAdded(Condition condition)
        {
            if (conditions == null)
            {
                conditions = new List<Condition>();
            }

            // Appends without checking whether the entry is already present, so a condition added
            // twice is counted and subscribed twice.
            conditions.Add(condition);
            condition.ConditionChanged += ConditionChanged;
        }

        void ConditionChanged()
        {
            if (!fulfilled && Fulfilled)
            {
                fulfilled = true;

                if (ConditionFulfilled != null)
                {
                    ConditionFulfilled();
                }
            }

            // Reads Fulfilled again; right after the branch above has set the flag, it finds the
            // same true result and raises nothing.
            if (fulfilled && !Fulfilled)
            {
                fulfilled = false;
                if (ConditionFailed != null)
                {
                    ConditionFailed();
                }
            }
        }

        /// <summary>
        /// Checks the conditions again, raising ConditionFulfilled or ConditionFailed when the
        /// combined result has changed.
        /// </summary>
        public void CheckCompletedConditions()
        {
            ConditionChanged();
        }

        [Verb]
        public void ForceFulfill()
        {
            // Each forced condition raises ConditionChanged unless it was already fulfilled, so
            // the handler raises ConditionFulfilled once the combined result turns true.
            foreach (var condition in conditions)
            {
                condition.ForceFulfill();
            }
        }

        [Debug("Level")]
        public static void FailLevel()
        {
            var gameLogic = Find.First<GameLogic>();

            if (gameLogic == null)
            {
                return;
            }

            // Found by path under the world root. The failure event is invoked directly, without
            // changing the cached fulfilled flag.
            var levelFinishController = gameLogic.GameObject.World.Root.Find("[LEVELS]/LevelFinishController");
            var ch = levelFinishController.GetComponent<ConditionHandler>();
            if (ch != null)
            {
                ch.ConditionFailed?.Invoke();
            }
        }
    }
}
