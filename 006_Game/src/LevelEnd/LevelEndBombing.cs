/*
 * Turns a level's leftover moves into bomb and rocket clusters on the board, then sends a flyer to
 * each one and reports each arrival. Init has to run first: it splits the moves into bombs and
 * rockets, asks the cell generator for free cells, and builds pooled groups with hidden visuals,
 * filling ClusterList. Activate is then called per cluster. It moves that cluster's visual into
 * the play field and schedules a delayed flyer launch on the game's synchronization context,
 * raising OnBombExploded once the watcher's flight completes. Cancel sets a flag that pending
 * launches check, tears down each cluster's visuals and, after a short pause, starts the finish
 * sequence. OnTileReplaced records replaced tiles, and GetAffectedTiles returns them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using Game.Components;
using Game.Flyer;
using Game.Scripts;
using Game.Scripts.TapLogic;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Util;


namespace Game.LevelEnd
{
    public class LevelEndBombing : ClusterProviderBase, IFastAccess
    {
        /// <summary>
        /// The counts and template names are kept in these backing fields, which the UseProperty
        /// properties below write.
        /// </summary>
        [NonSerialized, UseProperty]
        int bombCount;
        
        [NonSerialized, UseProperty]
        int rocketCount;

        [NonSerialized, UseProperty]
        string flyerTemplateName;
        
        [NonSerialized, UseProperty]
        string impactTemplateName;
        
        [NonSerialized, UseProperty]
        string bombTemplateName;
        
        [NonSerialized, UseProperty]
        string rocketTemplateName;
        
        private readonly Dependencies dependencies = new Dependencies();
        private Level level;
        
        private int flyers;
        
        /// <summary>
        /// Stays null until the first OnTileReplaced call creates it.
        /// </summary>
        private List<Tile> affectedTiles;

        private int replaceCounter;
        
        private int timedTapCounter;

        private List<Tile> generatedPowerups;
        
        public override ClusterProviderType ProviderType => ClusterProviderType.LevelFinish;

        [Description("Number of bombs to spawn"), UseProperty]
        public int BombCount { get => bombCount; set => bombCount = value; }

        [Description("Number of rockets to spawn"), UseProperty]
        public int RocketCount { get => rocketCount; set => rocketCount = value; }

        /// <summary>
        /// Write-only: the value goes straight to BombManager.MovesForBomb and is not stored here.
        /// </summary>
        [Description("Number of moves to spawn bomb")]
        public int BombMoveCost
        {
            set => BombManager.MovesForBomb = value;
        }
        
        [FileName("Flyer template", "*.tx"), UseProperty]
        public string FlyerTemplateName
        {
            // The dispenser gets the template at once, and Init hands it over again before it
            // builds anything.
            set
            {
                flyerTemplateName = value;
                DispenserLogic.Instance.FlyerTemplateName = value;
            }
        }

        [UseProperty]
        public string ImpactTemplateName
        {
            set => impactTemplateName = value;
        }

        [FileName("Bomb template", "*.tx"), UseProperty]
        public string BombTemplateName
        {
            set => bombTemplateName = value;
        }

        [UseProperty]
        public string RocketTemplateName
        {
            set => rocketTemplateName = value;
        }

        /// <summary>
        /// The wait in Activate between scheduling a launch and the flyer leaving; the dispenser
        /// event is sent the same value.
        /// </summary>
        [UseProperty]
        public Time DispenseTimeOffset
        {
            get;
            set;
        } = 0.8f;

        [UseProperty]
        public Time ExplodeTimeOffset { get; set;
        } = 3f;

        [UseProperty]
        public Time FinishDelay { get; set;
        } = 1f;

        /// <summary>
        /// Passed to each cluster's watcher as its "FlyDuration" value.
        /// </summary>
        [UseProperty]
        public Time FlyDuration { get; set; } = 0.666f;

        private Coroutine dispensing;

        /// <summary>
        /// Once set, any launch still waiting out DispenseTimeOffset returns without firing.
        /// </summary>
        public bool Canceled { get; private set; }

        /// <summary>
        /// Raised once per activated cluster, after its watcher's Init task completes.
        /// </summary>
        public event EventHandler OnBombExploded;

        /// <summary>
        /// The bomb and rocket clusters placed on the board, in the order placed.
        /// </summary>
        public List<Cluster> ClusterList { get; } = new List<Cluster>();

        /// <summary>
        /// The tiles replaced so far.
        /// </summary>
        public override IEnumerable<Tile> GetAffectedTiles()
        {
            // Before any replacement this is a new empty list, so callers never get null.
            return affectedTiles ?? new List<Tile>();
        }

        /// <summary>
        /// The level end asks for no particular ending action for the tiles it collects.
        /// </summary>
        public override EndingAction GetActionOnEnd(Tile tile)
        {
            return default(EndingAction);
        }

        /// <summary>
        /// The controllable of the cluster's object, or of an object below it.
        /// </summary>
        private T GetControllable<T>(Cluster cluster) where T : class
        {
            return cluster.Data.Item1.GetComponentInChildren<T>();
        }

        public void Init(int remainingMoves)
        {
            DispenserLogic.Instance.FlyerTemplateName = flyerTemplateName;

            int bombs;
            int rockets;
            // When the moves cover both counts, both are kept. For example, 10 moves with 3 bombs
            // and 2 rockets gives 3 and 2.
            if (remainingMoves >= bombCount + rocketCount)
            {
                bombs = bombCount;
                rockets = rocketCount;
            }
            else
            {
                // With too few moves, the split is cut down. For example, 2 moves with 3 rockets
                // fails this test and gives 2 bombs and 0 rockets.
                if(remainingMoves > rocketCount)
                {
                    bombs = rocketCount;
                    rockets = remainingMoves - rocketCount;
                }
                else
                {
                    bombs = remainingMoves;
                    rockets = 0;
                }
            }

            // The total before the board-size adjustment, which caps the bomb increase below.
            int left = bombs + rockets;

            level = dependencies.Required<Level>();
            // On a 6 by 6 board, bombs are raised to at least min(left, 3). For example, 1 bomb
            // and 4 rockets gives left 5 and bombs 3; rockets stay unchanged.
            if (level.Width == 6 && level.Height == 6)
                bombs = Mathf.Max(bombs, Mathf.Min(left, 3));

            var cellGenerator = dependencies.Required<TargetCellGeneratorAfterLevel>();

            // Each pass asks for a grid sized to the bombs still owed, so one cluster can hold
            // several bombs.
            while (bombs > 0)
            {
                var sized = GridHelper.CalculateGridSize(bombs);
                var t = cellGenerator.GetNextCell(sized.Width, sized.Height);
                // The cell is taken only if its alignment spans exactly the requested grid, from
                // (0,0) to (Width-1, Height-1).
                if (t != null && t.AlignMin == Vector2Int.zero && t.AlignMax == new Vector2Int(sized.Width - 1, sized.Height - 1))
                {
                    // Every bomb in the grid counts as placed. For example, if the grid for 4
                    // bombs is 2 by 2, one cluster takes all 4.
                    bombs -= sized.TotalCount;
                    
                    var bombGroup = BombPool.Shared.Create(BombFactory.EmptyTile, level, sized.Width, sized.Height);
                    var tile = level.GetTileAtOrNull(t.X, t.Y);

                    var cluster = new Cluster(ClusterDelay, ProviderType, tile);
                    cluster.AddEachToNewLayer(bombGroup.Bomb);

                    var bombObj = GameObject.Instantiate(bombTemplateName);
                    bombGroup.VisualsObject = bombObj;
                    cluster.Data = (bombObj, null);
                    var bombObjRect = bombObj.GetComponent<RectTransform>();
                    bombObjRect.SetParent(Game.Components.Find.First<Level>().BackgroundTile.transform);
                    // Scale zero keeps the visual hidden until something later grows it; the
                    // cell's position places it over the board.
                    bombObjRect.localScale = Vector3.zero;
                    bombObjRect.anchoredPosition = t.Position;
                    
                    dependencies.Required<EffectManager>().CreatePrefab("MIL_RocketActivate", bombObj);

                    // The watcher is bound to the group here; Activate and Cancel later drive it
                    // through the same watcher.
                    var watcher = bombObj.GetComponentInChildren<Watcher>();
                    watcher.Init(bombGroup);

                    ClusterList.Add(cluster);
                }
                else
                {
                    // If no matching cell is found, one bomb is dropped, so the next pass asks for
                    // a smaller grid and the loop always ends.
                    bombs--;
                }
            }

            while (rockets > 0)
            {
                var sized = GridHelper.CalculateGridSize(rockets);
                var t = cellGenerator.GetNextCell(sized.Width, sized.Height);
                // Rockets need a single-row cell: the alignment must end at row 0.
                if (t != null && t.AlignMin == Vector2Int.zero && t.AlignMax == new Vector2Int(sized.Width - 1, 0))
                {
                    // Only the width is subtracted, since a rocket cluster is counted by its row.
                    rockets -= sized.Width;
                    
                    var rocket = Rocket.Pool.Create(RocketFactory.EmptyTile, level, sized.Width, sized.Height);
                    var tile = level.GetTileAtOrNull(t.X, t.Y);

                    var cluster = new Cluster(ClusterDelay, ProviderType, tile);
                    cluster.AddEachToNewLayer(rocket.Row);

                    var bombObj = GameObject.Instantiate(rocketTemplateName);
                    rocket.VisualsObject = bombObj;
                    cluster.Data = (bombObj, null);
                    var bombObjRect = bombObj.GetComponent<RectTransform>();
                    bombObjRect.SetParent(Game.Components.Find.First<Level>().BackgroundTile.transform);
                    bombObjRect.localScale = Vector3.zero;
                    bombObjRect.anchoredPosition = t.Position;
                    
                    dependencies.Required<EffectManager>().CreatePrefab("MIL_RocketActivate", bombObj);

                    var watcher = bombObj.GetComponentInChildren<Watcher>();
                    watcher.Init(rocket);

                    ClusterList.Add(cluster);
                }
                else
                {
                    // As with bombs, a failed cell drops one rocket so the loop shrinks.
                    rockets--;
                }
            }
            
            // This counts only the clusters actually placed, which can be fewer than the split.
            flyers = ClusterList.Count;
        }

        public void Activate(Cluster cluster)
        {
            // The visual is reparented to the level content, and a world point is taken from the
            // background tile's transform using the rect's X and Y. It is then reparented to the
            // play field and placed at that world point, which becomes the flyer's target.
            var rectTransform = cluster.Data.Item1.GetComponent<RectTransform>();
            rectTransform.SetParent(Game.Components.Find.First<Level>().Content());
            Vector3 worldPosition = Game.Components.Find.First<Level>().BackgroundTile.GetComponent<RectTransform>().TransformPoint(new Vector2(rectTransform.rect.X, rectTransform.rect.Y));
            rectTransform.SetParent(dependencies.Required<AspectPlayground>().PlayFieldTransform);
            rectTransform.position = worldPosition;

            level = dependencies.Required<Level>();

            var gridPosition = DispenserLogic.Instance.CalculateGridPosition(rectTransform);

            var targetPosition = new FlyerPosition(worldPosition);

            Cluster clusterClosure = cluster;
            // The launch runs on the game's context, as the cancel's finish does: it moves the
            // world's objects.
            Task.Factory.StartNew(async () =>
                {
                    // The cancel check comes after the wait, so Cancel during the delay stops the
                    // launch before any flyer is taken from the pool.
                    await new WaitForSeconds(DispenseTimeOffset.ToSeconds());
                    if (Canceled)
                        return;
                    SoundManager.CreateSoundEffect("flyerLaunch").Play();
                    GetControllable<CommonScope>(clusterClosure).SetParam("Identifier", "PoolFlying");
                    var inGameDispenser = InGameDispenserManager.Shared?.Instance;
                    // The flyer is taken from the dispenser's pool and starts at the dispatcher's
                    // start position.
                    var dispatcherObj = inGameDispenser.VisualsObject.GetComponentInChildren<Dispatcher>();
                    var flyerObj = dispatcherObj.Pool.Create();
                    var flyerRect = (RectTransform) flyerObj.transform;
                    flyerRect.SetParent(Game.Components.Find.First<Level>().Content());
                    flyerRect.localScale = Vector3.one;
                    flyerRect.position = dispatcherObj.StartPosition.transform.position;
                    flyerRect.SetParent(dependencies.Required<AspectPlayground>().PlayFieldTransform);
                    var controllable = GetControllable<Watcher>(clusterClosure);
                    controllable.SetFloat("FlyDuration", FlyDuration);
                    controllable.SetObjectReference("Flyer", flyerObj);
                    controllable.SetObjectReference("Position", targetPosition);
                    // The watcher receives the duration, the flyer and the target before Init;
                    // awaiting Init delays the explosion event until the flight is done.
                    await controllable.Init();
                    // The flyer has reached the bomb or rocket: it goes off.
                    OnBombExploded?.Invoke(this, EventArgs.Empty);
                }, default, TaskCreationOptions.None, UnityMessage.FromSynchronizationContext
            );
            // This runs synchronously, so the dispenser gets the event before the delayed launch,
            // along with the same offset in seconds.
            InGameDispenserAndContainer InGameDispenserEvent = new InGameDispenserAndContainer(InGameDispenserEventContainer.EventContainerType.InGameDispenserEvent);
            InGameDispenserEvent.DispenserEventArgs = new InGameDispenserEventArgs(DispenseTimeOffset.ToSeconds() , (int)InGameDispenserEventArgs.InGameDispenserState.ReceiveEventData); 
            InGameDispenserManager.Instance.UpdateDispenserEvents(InGameDispenserEvent);
            
        }

        public void Cancel()
        {
            // Set first, so launches already scheduled by Activate see it after their wait.
            Canceled = true;

            flyers = 0;

            // The replaced tiles redraw their views; null entries are skipped.
            if (affectedTiles != null)
            {
                foreach (var t in affectedTiles)
                {
                    t?.UpdateView();
                }
            }

            bool played = false;
            for (int i = 0; i < ClusterList.Count; ++i)
            {
                var cluster = ClusterList[i];
                // A cluster whose Data has a second item plays its return animation through its
                // CommonScope and is not cleaned up further here.
                if (cluster.Data.Item2 != null)
                {
                    var controllable = GetControllable<CommonScope>(cluster);
                    controllable.SetParam("Identifier", "RetourRewardLevelEnd");
                    controllable.Init();
                    played = true;
                    continue;
                }

                // If a watcher exists, its own Cancel handles the teardown.
                var watcher = cluster.Data.Item1.GetComponentInChildren<Watcher>();
                if (watcher != null)
                {
                    watcher.Cancel();
                    continue;
                }
        
                // If there is no watcher, the object is hidden at once and destroyed 0.1 seconds
                // later, and its pieces go back to the pool.
                var go = cluster.Data.Item1;
                go.transform.SetParent(dependencies.Required<AspectPlayground>().PlayFieldTransform);
                go.transform.localScale = Vector3.zero;
                World.TimeManager.Add(0.1f, go.Destroy);

                for (int j = 0; j < cluster.Count; ++j)
                {
                    cluster.Data.Item1.Pool.Return(cluster[j].Data.Item1);
                }
            }

            // The finish runs 200 ms later on the game's context, choosing its identifier from the
            // objectives layer's state.
            Content.WaitForMilliseconds(200).ContinueWith(t =>
            {
                if (dependencies == null)
                    return;

                var finishControllable = dependencies.Required<FinishController>();
                var objectivesLayer = dependencies.Required<ObjectivesLayer>();

                if (objectivesLayer.CurrentState == ObjectivesLayer.State.HidingModifiersSBS)
                {
                    finishControllable.SetParam("Identifier", "FinHideModifierPanelLevelEnd");
                    finishControllable.Init();
                }
                else
                {
                    finishControllable.SetParam("Identifier", "FinLowOptimized");
                    finishControllable.Init();
                }
            }, UnityMessage.FromSynchronizationContext);
        }

        public override void OnTileReplaced(Tile replacedTo)
        {
            // A null replacement is ignored and does not count toward replaceCounter.
            if (replacedTo == null)
                return;

            // Only the first replacement creates the list, disables tile destabilizing and hides
            // the modifiers.
            if (replaceCounter == 0)
            {
                TileView.Utility.Instance.CanDestabilize = false;
                affectedTiles = new List<Tile>(replacedTo.MergedTiles.Count);
                dependencies.Required<ObjectivesLayer>().ShowModifiers(false);
            }

            // In debug builds this asserts that no tile is recorded twice across replacements.
            System.Diagnostics.Debug.Assert(!replacedTo.MergedTiles.Exists(x => affectedTiles.Contains(x)), "same tiles got replaced multiple times!");
            affectedTiles.AddRange(replacedTo.MergedTiles);
            replaceCounter += 1;
        }

        #region IFastAccess
        #pragma warning disable 0414
        static Dictionary<FastTokenKey, int> __FastAccessMap;
        #pragma warning restore 0414

        #endregion
    }
}
