/*
 * Shows the player a powerup combo that can be made. Help clusters the tiles of the active stage
 * and takes the first combo from PowerupComboDataTable that matches any tile. It spawns a
 * highlight item on each matching tile, places a text effect at the first one's center, and then
 * loads child effects into same-colored highlights. The clusterizer must be built by
 * OnStartActionHelper before Help runs. comboTiles, shared between Help and
 * RemovePowerupComboHighlight, maps each highlighted tile to its highlight object.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Ixtarex.Engine;
using Ixtarex.Util;
using Game.Scripts;
using Game.Scripts.Events;
using Game.Scripts.TapLogic;
using Game.Scripts.Stages;
using Game.Scripts.Conditions;
using Ixtarex.Aspects;
using Game.DataTables;

namespace Game.Scripts.Powerups
{
    public class PowerupCombinationHighlight : ActionHelperBase, IPausable, IFastAccess
    {
        public PowerupCombinationHighlight() {}

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        string powerupComboHighlightTemplateName;

        [FileName("All", "*.tx")]
        public string PowerupComboHighlightTemplateName { set => powerupComboHighlightTemplateName = value; }

        Clusterizer clusterizer = null;
        /// <summary>
        /// Keyed by tile, so within one Help call a tile gets at most one highlight. It is cleared
        /// at the start of every Help.
        /// </summary>
        Dictionary<Tile, GameObject> comboTiles = new Dictionary<Tile, GameObject>();

        protected override void OnStartActionHelper()
        {
            var level 	= GameObject.GetComponent<Level>();
            int levelWidth = 0, levelHeight = 0;
            level.GetLevelSize(out levelWidth, out levelHeight);

            clusterizer = new PrimitiveClusterizer(
                                level.IsTileClusterable,
                                level.TilesetWidth,
                                level.TilesetHeight);
        }

        protected override void Help()
        {
            var level                   = GameObject.GetComponent<Level>();
            var stagedLevel             = GameObject.GetComponent<StagedLevel>();
            var clusterHighlighter      = GameObject.GetComponent<ClusterHighlighter>();
            var comboDataTable          = GameObject.GetComponent<PowerupComboDataTable>();
            var itemDataTable           = GameObject.GetComponent<ItemDataTable>();


            // spawn indiciators
            comboTiles.Clear();


            // Only non-null tiles with a Config whose stage is currently active are clustered.
            // Each node is colored by the first entry of Config.Type.
            var clusters        = clusterizer.Clusterize(level.AllTiles.Where(t =>
                                    t != null &&
                                    stagedLevel.IsCurrentStageActive(t.StageSurvivalInfo) &&
                                    t.Config != null
                                ).Select(t => new ClusterNodeTile(t.Config.Type[0], t.IsRemovable, t, t.Config.Layer)));
            var tileConnectors  = new TileConnectors(level);
            // Combos are tried in table order, and the loop breaks after the first combo that
            // highlighted anything, so at most one combo is shown per call.
            foreach (var cluster in comboDataTable.GetPowerupCombos())
            {
                bool hasHighlighted = false;
                Tile firstCluster   = null;
                // Any cluster with at least one node passing CheckCombo contributes all its tiles.
                // Each tile is checked again below, so only passing tiles get highlights.
                foreach (var tile in clusters
                    .Where(cl => cl.Nodes.Any(n => cluster.CheckCombo(tileConnectors, n.Value.Tile)))
                    .SelectMany(c => c.Nodes.Select(n => n.Value.Tile)))
                {
                    if (tile == null)
                        continue;

                    if (comboTiles.ContainsKey(tile))
                        continue;

                    if (cluster.CheckCombo(tileConnectors, tile))
                    {
                        // The highlight is created active at once, is removed along with its tile,
                        // stays out of saved state and carries a fixed onRemoved callback id.
                        var itemDataObj = new JObject();
                        itemDataObj["tName"]        = powerupComboHighlightTemplateName;
                        itemDataObj["activateTime"] = Time.Zero;
                        itemDataObj["removeWhenTileRemoved"] = true;
                        itemDataObj["callbacks"]    = new JObject();
                        itemDataObj["callbacks"]["onRemoved"] = "b38481b02dd8a79438b41c70ce2b450e";
                        itemDataObj["dontSaveState"] = true;
                        var tileHighlightEffect     = tile.SpawnItem(GameObject, itemDataObj);
                        comboTiles[tile]            = tileHighlightEffect;

                        hasHighlighted = true;

                        if (firstCluster == null)
                            firstCluster = tile;
                    }
                }

                if (hasHighlighted)
                {
                    var clusterCenter = clusterHighlighter.GetCenter(firstCluster, 20);
                    var vfx_ObjectData = new JObject();
                    // The text effect's item id is built from the combo's powerupData. For
                    // example, powerupData 2 looks up "vfxPowerupText2".
                    vfx_ObjectData["tid"] = itemDataTable.GetItemDataID("vfxPowerupText" + cluster.powerupData);
                    var vfx_Parent = new GameObject($"vfxPowerupText{cluster.powerupData}");
                    vfx_Parent.Load(vfx_ObjectData, GameObject);
                    vfx_Parent.Activate();
                    vfx_Parent.Transform.SetLocalPosition(clusterCenter);

                    // This async void call is not awaited. Help returns while its loads are still
                    // pending.
                    RemovePowerupComboHighlight(firstCluster);
                    break;
                }
            }
        }


        /// <summary>
        /// Works on every highlighted tile except the parent whose types include the parent's first
        /// type. It loads the tile config's LogicChild, or VisualChild when LogicChild is null,
        /// into that tile's highlight. The loop runs over a ToList copy, so comboTiles can change
        /// during the awaits.
        /// </summary>
        async void RemovePowerupComboHighlight(Tile parent)
        {
            int matchingTileColor = parent.Config.Type[0];
            foreach (var tile in comboTiles.ToList())
            {
                // ignore child tiles and the 'parent' tile (which started the powerup)
                if (tile.Key != parent)
                {
                    if (tile.Key.Config.Type.Contains(matchingTileColor))
                    {
                        var childVfx = tile.Key.Config.LogicChild ?? tile.Key.Config.VisualChild;
                        var childVfxObj = await tile.Value.LoadAsync(childVfx);
                        // this vfx spawns items in their OnStart, therefore needs to wait a bit for registration
                        childVfxObj.OnStart += (baseItem) => {
                            var childItem = baseItem as Item;
                            (childItem as OrdinaryItem)?.Init(new RemoveItemAction(false, 0));
                        };
                        childVfxObj.Activate();
                    }
                }
            }
        }
    }
}
