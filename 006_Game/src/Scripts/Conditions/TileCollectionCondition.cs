/*
 * Tracks collection of tiles by counter tag. On start it finds each enabled CollectionCounter on
 * level collectables whose CounterTag is in SubTileTypeToCollect, subscribes to its value and
 * animation events, and adds the collectable's NumForWin to TargetAmount. Value changes move
 * Progress and update the displayed remaining amounts on the tile's Tag component. Animation start
 * and end events for the main tile type maintain flyersNum, while finished animations are
 * forwarded through TileConditionFulfilled and the EventManager.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Game.DataTables;
using Game.Scripts.Conditions.StageConditions;
using Ixtarex.Engine;
using Ixtarex.Util;
using Game.Components;

namespace Game.Scripts.Conditions
{
    [Component("Scripts/Conditions/TileCollectionCondition", false)]
    public class TileCollectionCondition : Condition
    {
        private string tileTypeToCollect;
        private bool isGetThemAll;

        private Dictionary<string, string> Tags
        {
            get { return Find.First<GameLogic>().CampaignLevelSettings.Tags; }
        }

        public bool IsOnStage { get; internal set; }

        [Category(kConfigCategory)]
        public string OnCollectAudioAction { get; set; }

        Dictionary<string, TileCollectionTags> tileCollectionTags
        {
            get { return TileConnectionDataTable.Instance.TileCollectionTags; }
        }

        [Category(kConfigCategory)]
        [Choice("Tags")]
        public string TileTypeToCollect
        {
            get { return tileTypeToCollect; }
            // The setter maps the chosen key through Tags and stores the mapped value, which the
            // getter returns and every tag comparison in this class uses. A missing key throws
            // KeyNotFoundException.
            set { tileTypeToCollect = Tags[value]; }
        }

        [Category(kConfigCategory)]
        public List<string> SubTileTypeToCollect { get; set; }

        [Category(kConfigCategory)]
        public bool IsGetThemAll
        {
            set { isGetThemAll = value; }
        }

        Level Level
        {
            get { return Find.First<Level>(); }
        }

        [Category(kConfigCategory)]
        public GameObject FlyerTarget { get; set; }

        // The number of flyers that still did not reported collection
        private int flyersNum;

        public bool AnyFlyerInMovement
        {
            get { return flyersNum > 0; }
        }

        public event Action<string> TileConditionFulfilled;

        public override void OnStart()
        {
            base.OnStart();

            // Without a sub-tag list, nothing is subscribed and TargetAmount keeps its configured
            // value.
            if (SubTileTypeToCollect == null)
            {
                return;
            }

            var collectables = Level.GameObject.GetComponentsInChildren<ICollectable>();

            foreach (ICollectable c in collectables)
            {
                if (SubTileTypeToCollect.Contains(c.CounterTag))
                {
                    var collectCounter = c.GetComponent<CollectionCounter>();
                    // Disabled counters are skipped entirely: they get no subscriptions and no
                    // share of the target.
                    if (collectCounter.Enabled == false)
                    {
                        continue;
                    }

                    collectCounter.ValueChanged += OnCollectValueChanged;
                    collectCounter.TileConditionFulfilled += OnTileCollectionAnimationComplete;
                    collectCounter.TileConditionStarted += OnTileCollectionAnimationStarted;
                    // Subscribed once for each matching collectable.
                    Find.First<GameLogic>().LevelLoaded += OnLevelLoaded;

                    Log.Info($"Collectable {((Component)c).GameObject.Name} added for tag {c.CounterTag}");
                    // Adds onto the configured value: a target of 0 with collectables needing 5
                    // and 3 becomes 8.
                    TargetAmount += c.NumForWin;

                    if (c.Tag == tileTypeToCollect)
                    {
                        // A collectable of the main tile type resets the flyer count.
                        flyersNum = 0;
                    }
                }
            }
        }

        public override void OnStop()
        {
            base.OnStop();
            Find.First<GameLogic>().LevelLoaded -= OnLevelLoaded;
            var collectables = Level.GameObject.GetComponentsInChildren<ICollectable>();

            if (SubTileTypeToCollect == null)
            {
                return;
            }
            
            foreach (ICollectable c in collectables)
            {
                // Uses the same CounterTag test as OnStart, without the Enabled check.
                if (SubTileTypeToCollect.Contains(c.CounterTag))
                {
                    c.GetComponent<CollectionCounter>().ValueChanged -= OnCollectValueChanged;
                    c.GetComponent<CollectionCounter>().TileConditionFulfilled -= OnTileCollectionAnimationComplete;
                    c.GetComponent<CollectionCounter>().TileConditionStarted -= OnTileCollectionAnimationStarted;
                }
            }
        }

        void OnTileCollectionAnimationComplete(string tileTag)
        {
            // Local listeners are called first. The global trigger below runs only when
            // EventManager.Instance is not null.
            if (TileConditionFulfilled != null)
            {
                TileConditionFulfilled(tileTag);
            }
            Game.Scripts.Events.EventManager.Instance?.Trigger(typeof(Game.Scripts.Events.TileConditionFulfilled), tileTag);

            // Decremented only for tileTypeToCollect, matching the increment when the animation starts.
            if (tileTag == tileTypeToCollect)
            {
                flyersNum--;
            }
        }

        void OnTileCollectionAnimationStarted(string tileTag)
        {
            if (tileTag == tileTypeToCollect)
            {
                flyersNum++;
            }
        }

        void OnLevelLoaded()
        {
            // When a level loads, a count driven below zero by more end events than start events
            // is set back to zero.
            if (flyersNum < 0)
            {
                flyersNum = 0;
            }
        }

        void OnCollectValueChanged(string tagName, int difference)
        {
            if (SubTileTypeToCollect == null)
            {
                return;
            }

            if (!SubTileTypeToCollect.Contains(tagName))
            {
                return;
            }

            var taskNeededForWin = 0;

            // The campaign's second tile collection task adds its own amount when it targets this
            // tag.
            if (Find.First<GameLogic>().CampaignLevelSettings.TileCollectionTaskSecondCondition &&
                Find.First<GameLogic>().CampaignLevelSettings.GetTileCollectionTask() == tagName)
            {
                taskNeededForWin = Find.First<GameLogic>().CampaignLevelSettings.TileCollectionTaskNumForWin;
            }

            if (Level.tilesByTag.ContainsKey(tagName))
            {
                var tileList = Level.tilesByTag[tagName];
                // The first tile listed under the tag carries the Tag component whose texts are
                // updated.
                var tile = tileList[0];
                var tileTag = tile.GameObject.GetComponent<Tag>();

                tileTag.DecreaseAmountDynamicText(difference);

                var numForWin = tileCollectionTags[tagName].NumForWin + taskNeededForWin;
                // For a removal (difference below 0) the full amount is passed, NumForWin plus the
                // task amount, e.g. 10 + 5 = 15. A gain of 3 passes -3.
                tileTag.DecreaseAmountText(difference < 0 ? numForWin : -difference);
            }

            // Either branch adds difference, so gains raise Progress and removals lower it, within
            // the 0..TargetAmount clamp. Example: progress 4, target 8 and difference 6 give 8 and
            // fulfill the condition.
            if (difference > 0)
            {
                Progress = Progress + difference;
            }
            else
            {
                Progress = Progress + difference;
            }
        }

        /// <summary>
        /// Called with the property's name when one of this condition's properties is set in the editor.
        /// </summary>
        public Action<Ixtarex.Engine.Component, string> OnPropertySetEditor { get; set; }

        /// <summary>
        /// True when the tag is the tile type this condition collects.
        /// </summary>
        public bool IsMatched(string tag)
        {
            // Compares against the mapped value stored by the TileTypeToCollect setter, not the
            // key given to that setter.
            return tag == tileTypeToCollect;
        }
    }
}
