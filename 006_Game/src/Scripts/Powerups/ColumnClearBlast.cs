/*
 * Plays a column-clear powerup's effect animation and applies its gameplay results as the
 * animation reaches named stages. OnActivatePowerupFx blocks input and creates the effect object
 * from animationTemplate under the level's root object. It then waits on
 * ExclusivityWithPostMergingAnimations before moving the effect to the cluster's closest tile and
 * starting SortedColumnsEmptyScreenFx. Animator events then do the work in stages: "ImpactVfx"
 * plays global feedback, "SplashVfx" collects the cluster's destroyable tiles, and "StainVfx"
 * applies the column-clear topology properties, runs the UI oscillation and feeds the cluster to
 * HordeManager.
 */
using Game.Components;
using Game.Scripts.Events;
using Game.Scripts.TapLogic;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using System.Collections.Generic;

namespace Game.Scripts.Powerups
{
    [Component("Scripts/Powerups/ColumnClearBlast", true)]
	[DutyCycleAccessible(false)]
    [MakeFast(false, false, true, RPCLevel.NoRPC, false)]    
	[ExplicitFastVariables(new System.String[]{}, new System.Type[]{}, new System.Int32[]{}, false)]
	[DependentFastVariables(new System.String[]{}, new System.Type[]{}, new System.Int32[]{})]
    public class ColumnClearBlast : Explosive
    {
        private readonly string animationTemplate;

        // Cache for MaxEdgeOfLevel; null means "not read yet", and OnStart sets it back to null so
        // each start reads the topology again.
        private float? maxEdgeOfLevel;

        public override ClusterProviderType ProviderType
        {
            get
            {
                return ClusterProviderType.ColumnClearScreenBlast;
            }
        }

        // Reads the topology value on first use and caches it, but if the topology yields null the
        // cache stays empty and every read queries again.
        float? MaxEdgeOfLevel
        {
            get
            {
                if (maxEdgeOfLevel == null)
                {
                    maxEdgeOfLevel = TapLogicTopology.Instance.topology.MaxOfColumnWidthToBoardWidth;
                }
                return maxEdgeOfLevel;
            }
        }

        public override void OnStart()
        {
            base.OnStart();

            maxEdgeOfLevel = null;
        }

        protected override void OnActivatePowerupFx(Cluster cluster)
        {
            // The scope stays open through the wait below and is disposed only once Play has been
            // started, so input stays blocked while the effect is placed.
            InputBlockScope inputBlock = InputBlockManager.Instance.StartBlockInputScope("ColumnClearScreenBlast.OnActivatePowerupFx");

            GameObject impactVfxObj = LevelContainerController.Instance.CreateObject(animationTemplate, LevelContainerController.Instance?.RootGameObject);

            // The callback runs only when the wait condition allows it, so positioning and Play
            // are deferred, not run at once.
            Executions.WaitFor(ExclusivityWithPostMergingAnimations, () =>
            {
                UpdateFxPositionToClosestTileInCluster(impactVfxObj, cluster);

                // The effect template must carry this component by name; the cast assumes it does.
                SortedColumnsEmptyScreenFx soe = (SortedColumnsEmptyScreenFx)impactVfxObj.GetComponentByName(nameof(SortedColumnsEmptyScreenFx));

                // One handler serves every animator event and branches on the animator's name, so
                // each stage acts only when its own animator reports.
                soe.Play((sender, e) =>
                {
                    if (e.Animator.Name == "ImpactVfx")
                        HudController.Instance.PlayGlobalFeedbackFx(FeedbackTypes.Positivef1, 0);

                    if (e.Animator.Name == "SplashVfx")
                    {
                        // A null cluster yields no list, which makes the splash stage collect
                        // nothing instead of throwing.
                        List<Tile> tilesToCollect = cluster != null ? cluster.GetDestroyableTiles() : null;

                        if (tilesToCollect != null)
                        {
                            for (var i = 0; i < tilesToCollect.Count; i++)
                            {
                                tilesToCollect[i].Collect(Tile.TapCauseType.None);
                            }
                        }
                    }

                    if (e.Animator.Name == "StainVfx")
                    {
                        // Column-clearing is applied here, after the splash stage's tile
                        // collection.
                        TapLogicTopology.Instance.ApplyPowerupProperties(ClusterProviderType.ColumnClearScreenBlast, Tile.TapCauseType.None);
                        uiOscillationsController.RunOscillation();
                        HordeManager.Instance.EatFromQueueByOrder(Game.DataTables.Machinations.EdGameSequence.EdClusterType.ColumnClear, cluster);
                    }
                }, this, false, animatorEventFilter:UiEvents.PlayerTurnStartedFromUi);

                if (inputBlock != null)
                    inputBlock.Dispose();
            }, impactVfxObj);
        }
    }
}
