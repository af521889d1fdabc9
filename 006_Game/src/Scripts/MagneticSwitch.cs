/*
 * Hittable switch tile that turns a set of magnetic fields off and later removes them. Hit flags
 * the switch and destroys every tile in the current preset clusters. The switching itself happens
 * on the tile's EnemyMoveEnded event, which OnMoveEnded handles through the TurnSwitch and
 * switchedThisTurn flags. DestroyFields removes the field objects; after a short delay it unlinks
 * them from the tile, restores the mesh and re-evaluates matches on the board.
 */
using System.Collections.Generic;
using System.Reactive.Linq;
using Ixtarex.Engine;
using Ixtarex.Aspects;
using Game.Scripts.TapLogic;

namespace Game.Scripts
{
    [Component("Scripts/MagneticSwitch")]
    public partial class MagneticSwitch : Component, IHittable
    {
        #region Exposed Properties

        public List<MagneticField> magneticFields
        {
            set
            {
                fields = value;
            }
        }

        GameObject MeshOn
        {
            set
            {
                meshOn = value;
            }
        }

        GameObject MeshOff
        {
            set
            {
                meshOff = value;
            }
        }

        Tile Tile
        {
            set
            {
                tile = value;
            }
        }

        public bool TurnSwitch { private get; set; }
        
        #endregion

        #region Private Members
        /// <summary>
        /// Set through magneticFields; the methods below use it without a null check, so it must be
        /// assigned before start.
        /// </summary>
        private List<MagneticField> fields;

        private GameObject meshOn;
        private GameObject meshOff;
        private Tile tile;
        GameLogic gameLogic;

        /// <summary>
        /// True after the move end in which the fields were switched; the next move end uses it to
        /// either reset or destroy.
        /// </summary>
        bool switchedThisTurn;

        #endregion

        #region Public Methods
        protected override void OnCreate()
        {
            TurnSwitch = false;
        }

        public override void OnStart()
        {
            gameLogic = Slot.Agent.Game.GameLogic;
            // Switching is tied to the tile's enemy move ending rather than to Hit itself.
            tile.EnemyMoveEnded += OnMoveEnded;
        }

        public override void OnStop()
        {
            TurnSwitch = false;
        }

        protected override void OnDestroy()
        {
            fields.ForEach(mf => Destroy(mf.Slot.Agent.GameObject));
            meshOn.SetActive(false);
            meshOff.SetActive(true);
        }

        public void Hit(ClusterProviderType providerType)
        {
            TurnSwitch = true;
            // When the special level has been executed, the attack multiplier is forced to 1.
            if(StoryMode.IsSpecialLevelExecuted(levelSwitchX1Attacked))
                Attachment.StartParams.AttackMultiplier = 1;

            foreach (var tileGroup in ClusterProvider.CurrentPresetClusters)
            {
                foreach (var tile in tileGroup)
                {
                    // BombDefence tiles are flagged as hit by the switch blast before being
                    // destroyed.
                    Game.Scripts.TileEffects.BombDefence bombDefenceComponent = tile.Slot.Agent.GetComponent<Game.Scripts.TileEffects.BombDefence>();
                    if (bombDefenceComponent != null)
                        bombDefenceComponent.AffectingMagneticSwitchBlast = true;
                    Destroy(tile.Slot.Agent.GameObject);
                }
            }
            // Clearing the clusters stops the same tiles from being processed again.
            ClusterProvider.CurrentPresetClusters.Clear();
        }

        private void OnMoveEnded()
        {
            // After Hit, the first move end swaps the mesh, plays each field's switch animation,
            // turns the field off and sets switchedThisTurn; a second move end with TurnSwitch
            // still set resets both flags. If TurnSwitch has been cleared, e.g. by OnStop, while
            // switchedThisTurn is true, the fields are destroyed instead.
            if(TurnSwitch)
            {
                if(switchedThisTurn)
                {
                    switchedThisTurn = false;
                    TurnSwitch = false;
                    return;
                }
                
                SwitchMesh();
                fields.ForEach(f =>
                {
                    f.Switch();
                    f.HandleOff();
                });
                switchedThisTurn = true;
            }
            else if(switchedThisTurn)
            {
                DestroyFields();
                TurnSwitch = false;
            }
        }
        
        public void SwitchMesh()
        {
            // Chooses the direction from meshOff.Enabled: while the off mesh is showing it swaps
            // to the on mesh, otherwise back.
            if (meshOff.Enabled)
            {
                meshOff.SetActive(false);
                meshOn.SetActive(true);
            }
            else
            {
                meshOn.SetActive(false);
                meshOff.SetActive(true);
            }
        }

        public void DestroyFields()
        {
            fields.ForEach(f => f.HandleDestroy());
            // Runs 0.1 after HandleDestroy has been called on each field, then cleans matches,
            // unlinks each field from the tile, empties the list, swaps the mesh and re-evaluates
            // the board for the current turn.
            Invoke(() =>
            {
                gameLogic.MagneticShow();
                gameLogic.PlayerBins.ForEach(x => gameLogic.MarkClusterToEvaluate(x, false));
                gameLogic.CleanCurrentMatches();
                fields.ForEach(mf => tile.RemoveMagneticField(mf.Slot.Agent.GetComponent<MagneticField>()));
                fields.Clear();
                SwitchMesh();
                gameLogic.CurrentGameMode.EvaluateMatchesOnBoard(new PingParams(gameLogic.CurrentGameMode.CurrentTurn));
            }, 0.1f);
        }

        #endregion
    }
}
