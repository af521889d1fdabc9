using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Game.DataTables;
using Game.Scripts.Events;
using Game.Scripts.TapLogic;
using Ixtarex.Engine;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;
using Ixtarex.Aspects;
using Game.Scripts.Conditions;
using Game.Scripts.Stages;

namespace Game.Scripts.PostBox
{
    /// <summary>
    /// Turns a tag event into flying "mark" objects. It does this when a removable tile carrying
    /// its mark tag sits near a SessionProgressed location, or when its tile collection condition
    /// reports that tag. Hit removes the post box's own board tile when it is one, then schedules
    /// the flyers. Each flyer fires the mark animation, is prototyped at a spawn point and, on
    /// completion, fires MarkCreamFlyCommenced and runs its onComplete callbacks. markTag is shared
    /// by both triggers and is set once in OnStart, before the event subscription is made.
    /// </summary>
    public class PostBox : Component, IHittable, IFastAccess
    {
        /// <summary>
        /// CreateFlyer passes this name to the AnimationActivator's custom delegate each time a
        /// flyer is created.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string markName = "";
        /// <summary>
        /// Null until OnStart copies CollectedTileTag from the first TileCollectionCondition child.
        /// It stays null when there is none, and then the SessionProgressed handler skips every
        /// tile.
        /// </summary>
        private string markTag;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int boardFlyerDelayMS;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int delayBetweenFlyersMS;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int flyerCount;
        /// <summary>
        /// Only compared with Time.Zero in CreateFlyer, where it picks the flyer's spawn point.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Time flyDurationOverride;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Tile parentTile;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private GameObject flyerStartingPoint;
        private AnimationActivator activator;
        private IEnumerable<TileCollectionCondition> conditions;

        public string MarkTemplateName { set => markName = value; }

        public int BoardFlyerDelayMS { set => boardFlyerDelayMS = value; }

        public int FlyerCount { set => flyerCount = value; }

        public int DelayBetweenFlyersMS { set => delayBetweenFlyersMS = value; }

        public Time FlyDurationOverride { set => flyDurationOverride = value; private get => flyDurationOverride; }

        public Tile Tile { set => parentTile = value; }

        public GameObject FlyerStartingPoint { set => flyerStartingPoint = value; }

        EventManager EventManager => GameObject.Scene.Game.Get<EventManager>();
        Level Level => GameObject.GetComponent<Level>();
        /// <summary>
        /// These metadata reads go through Level on every access, so they always reflect the
        /// level's current metadata.
        /// </summary>
        int MarksOnLevel => Level.GetLevelMetaData<int>("MarkCreamOnLevel");
        int MarksNeededForCondition => Level.GetLevelMetaData<int>("MarkCreamInCondition");
        int MarkSpawnCount => MarksOnLevel - MarksNeededForCondition;
        bool IsLastRemained => Level.GetLevelMetaData("MarkCreamLastRemainder", false);

        /// <summary>
        /// Tag setup runs at once. The SessionProgressed subscription is deferred to the
        /// GameObject's own OnStart event, so it is made once that event fires.
        /// </summary>
        public override void OnStart()
        {
            if (markTag == null)
                SetupMarkCreamTag();

            var playerData = GameObject.Scene.Game.Get<LevelPlayerData>();


            GameObject.OnStart += (owner) =>
            {
                EventManager.Subscribe(this, GameEventType.SessionProgressed, (eventType, args) =>
                {
                    var location = EventData.GetLocation(args);

                    // Both axes must differ by strictly less than 5. For an event at (100, 100), a
                    // tile at (104, 96) matches but one at (105, 100) does not.
                    var tilesAtPosition = Level.Tiles.Where(t =>
                        t.Config != null && t.IsRemovable && t.Parent != null
                        && Math.Abs(t.Position.X - location.X) < 5
                        && Math.Abs(t.Position.Y - location.Y) < 5
                    );

                    foreach (var tile in tilesAtPosition)
                    {
                        // Item tags are comma-separated lists matched element by element.
                        // "red,cream" matches markTag "cream", but "red, cream" does not, because
                        // Split leaves the space in place.
                        if (tile.Item == null
                            || string.IsNullOrWhiteSpace(markTag)
                            || tile.Item.Tag == null
                            || !tile.Item.Tag.Split(',').Contains(markTag))
                            continue;

                        var playerpos = playerData.Position;

                        // With the last-remainder flag set, only the player position equal to
                        // MarksOnLevel - 1 triggers the hit. With 4 marks on the level, that is
                        // position 3. Without the flag, every matching tile triggers it.
                        if (!IsLastRemained || playerpos == MarksOnLevel - 1)
                        {
                            Owner.SetActive(true);
                            Hit(ClusterProviderType.Bomb);
                        }

                        // The first tile with the mark tag ends the loop, so one event causes at
                        // most one hit, even when the position check blocked it.
                        break; // stop iterating tiles, too.
                    }
                });
            };
        
        }

        /// <summary>
        /// Children are queried again, and the handler is removed from each of them. In C#,
        /// removing a delegate that was never added to an event does nothing.
        /// </summary>
        public override void OnStop()
        {
            conditions = GameObject.GetComponentsInChildren<TileCollectionCondition>();
            foreach (var c in conditions)
            {
                c.OnStateChanged -= TileConditionFulfilled;
            }
        }

        private void OnStageTransitionFinished(Stage stage)
        {
            if (EventManager == null)
                return;

            EventManager.FireEvent(GameEventType.MarkCreamCollected, EventData.CreateFromAction(this, new
            {
                boardPosition = parentTile.Position
            }));
        }

        private void TileConditionFulfilled(string tag)
        {
            if (string.Equals(tag, markTag))
            {
                GameObject.SetActive(true);

                Hit(ClusterProviderType.Bomb);
            }
        }

        /// <summary>
        /// The loop body returns on its first pass, so only the first condition's tag is used and
        /// only that condition is subscribed.
        /// </summary>
        private void SetupMarkCreamTag()
        {
            var collectionConditions = GameObject.GetComponentsInChildren<TileCollectionCondition>();

            foreach (var c in collectionConditions)
            {
                var markTag = c.CollectedTileTag;

                this.markTag = markTag;

                c.OnStateChanged += TileConditionFulfilled;

                return;
            }
        }

        /// <summary>
        /// A post box counts as a board tile when its tile is on layer 0 or is parented to an
        /// OrdinaryItem. In that case flyers start from that tile's removal. Otherwise, as a
        /// standalone object, they start after boardFlyerDelayMS.
        /// </summary>
        public void Hit(ClusterProviderType clusterProviderType)
        {
            // With flyerCount 3 and delayBetweenFlyersMS 200, the delays passed are 200, 400 and
            // 600. Even the first flyer waits one spacing, and a flyerCount of 0 still yields one
            // flyer.
            Action<Tile> createFunc = t =>
            {
                // Each call schedules flyerCount flyers (at least one), spaced by delayBetweenFlyersMS.
                for (var i = 0; i < Math.Max(1, flyerCount); i++)
                    DelayedCreator.CreateDelayed(CreateFlyer, new Time(delayBetweenFlyersMS * (i + 1), 0));
            };

            if (parentTile != null && (parentTile.Layer == 0 ||
                parentTile.Parent is OrdinaryItem)
            )
            {
                // post box IS a tile
                var liveTile = (Tile)GameObject.Scene.GetLiveObject(parentTile.Token);

                if (liveTile != null)
                {
                    liveTile.AllowedSetTypeCallback = true;
                    liveTile.AllowedDestroyCallback = true;
                }

                // When the live tile still has a configuration, flyers are created from its
                // OnRemoved handler after Tile.Destroy. Without a live tile or configuration, they
                // are created right away.
                if (liveTile != null && Tile.GetLiveConfiguration(liveTile) != null)
                {
                    liveTile.OnRemoved += (t) =>
                    {
                        createFunc(t as Tile);
                    };
                    Tile.Destroy(liveTile, false, false);
                }
                else
                {
                    createFunc(parentTile);
                }
            }
            else
            {
                // standalone object
                GameObject.Scene.Immediate(() =>
                {
                    createFunc(default(Tile));
                }, new Time(boardFlyerDelayMS, 0));
            }
        }

        private void CreateFlyer()
        {
            // The activator is looked up again on every flyer, and the animation is skipped when
            // the object has none.
            activator = GameObject.GetComponent<AnimationActivator>();
            if (activator != null)
            {
                activator.Custom.FireDelegate(markName);
            }

            var spawnPointX = GameObject.Transform.Position.X;
            var spawnPointY = GameObject.Transform.Position.Y;

            // With no duration override, the flyer starts from flyerStartingPoint's world position
            // instead of the post box's own, so that point must be set in this case.
            if (flyDurationOverride == Time.Zero)
            {
                spawnPointX = flyerStartingPoint.WorldPosition.X;
                spawnPointY = flyerStartingPoint.WorldPosition.Y;
            }

            // Runs when the collectable completes. If its onComplete callback is a bare JArray, it
            // is wrapped as {"actions": [...]} and reloaded into the scope before
            // "callbacks.onComplete" is executed.
            Action<GameObject> onComplete = go =>
            {
                EventManager.FireEvent(GameEventType.MarkCreamFlyCommenced, EventData.CreateFromAction(this, new
                {

                }));

                var additionalCallbacks = go.GetScope<ActionHelper.Callback>(ActionHelper.Callback.Scope);
                if (additionalCallbacks.onComplete != null && additionalCallbacks.onComplete is JArray arr)
                {
                    additionalCallbacks.onComplete = new JObject { { "actions", arr } };
                    go.LoadScopes(JObject.FromObject(new
                    {
                        callbacks = new
                        {
                            onComplete = additionalCallbacks.onComplete
                        }
                    }));
                }

                if (additionalCallbacks.onComplete != null)
                {
                    go.Execute("callbacks.onComplete");
                }
            };

            GameObject.Scene.Prototype(Ixtarex.Logs.MethodSignature.Create(() => new ProtoCollectable(onComplete)), go =>
              {
                  // The flyer is built inactive and is only activated through Scene.Immediate
                  // after its parent, position and name are set.
                  go.Activate(false);

                  go.Transform.SetParent(Owner.Scene, false);
                  go.Transform.SetWorldPosition(new Vector3(spawnPointX, spawnPointY, -1), true);

                  go.Name = "MarkFlyer";

                  if (flyerStartingPoint != null)
                  {
                      // The starting point becomes a child of this flyer and moves with it. Later
                      // flyers that read its WorldPosition get its position at that moment.
                      flyerStartingPoint.Transform.SetParent(go);
                  }

                  go.Scene.Immediate(() =>
                  {
                      go.Activate(true);
                  });
              }, false);
        }

        private void OnClipEnd()
        {
            GameObject.Immediate(() =>
            {
            });
        }

        private void DisableCollecting()
        {
            var collectionConditions = GameObject.GetComponentsInChildren<TileCollectionCondition>();
            foreach (var c in collectionConditions)
            {
                c.IsProvidingCollected = false;
            }
        }
    }
}
