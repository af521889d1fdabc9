using Game.Scripts;
using System;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Game.BoardEffects
{
    /// <summary>
    /// This expanded version of the shader controller allows to simultanously show and hide a bunch of tiles with delays.
    /// </summary>
    public class TileHighlightManager : Component, IFastAccess
    {
        /// <summary>
        /// Tiles currently counted as lit. A tile is removed as soon as a reset is requested, even
        /// if its fade is delayed.
        /// </summary>
        HashSet<IDarkenable> litUpTiles = new HashSet<IDarkenable>();
        /// <summary>
        /// To each tile stores how much time should be waited before the tile will be lit/darkened 
        /// </summary>
        Dictionary<IDarkenable, float> distanceDelays = null; // lazy allocation

        // (When a tile gets destroyed, we stop highlighting it.)
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveDestroyedTile(Tile obj)
        {
            litUpTiles.Remove(obj);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetSelection(Tile origin, List<Tile> tilesInSelection, float showTransitionTime, float fadeTarget, float hideTransitionTime, float showInitialDelay, float hideInitialDelay, float distanceDelay)
        {
            // Every tile joins the highlight before any of them is lit or reset.
            origin.ParticipateInHighlight();

            // assert that the origin has a darkenable perentOutter
            TileLightUp originShaderParentOutOfChain = origin.GetComponent<TileLightUp>();
            Ixtarex.Logs.Log.Assert(
                originShaderParentOutOfChain != null,
                $"A Tile object without a {nameof(TileLightUp)} found");

            for (int i = 0; i < tilesInSelection.Count; i++)
            {
                tilesInSelection[i].ParticipateInHighlight();
            }

            for (int i = 0; i < tilesInSelection.Count; i++)
            {
                var firstTile = tilesInSelection[i];

                // The origin and tiles already lit are left alone, so a repeated selection does
                // not restart their fade.
                if (firstTile != origin && (!litUpTiles.Contains(firstTile)))
                {
                    // A new tile is reset at once with ignoreDelays, which also drops it from
                    // litUpTiles, then lit, then added back; keep this order. Example:
                    // showInitialDelay 0.1 and distanceDelay 0.05 light every new tile after 0.15 s.
                    ResetTileHighlight(firstTile, hideTransitionTime, 0f, true);
                    LightUpTile(firstTile, showTransitionTime, fadeTarget, showInitialDelay + distanceDelay);
                    litUpTiles.Add(firstTile);
                }
            }

            // Copied with ToList because ResetTileHighlight removes entries from the set being
            // walked.
            litUpTiles.ToList().ForEach(highlightedTile =>
            {
                // Entries that are not a Tile become null here, so they are reset unless the
                // selection holds a null.
                if (!tilesInSelection.Contains(highlightedTile as Tile))
                {
                    ResetTileHighlight(highlightedTile, hideTransitionTime, hideInitialDelay);
                }
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LightUpTile(IDarkenable tile, float transitionTime, float fadeTarget, float initialDelay)
        {
            // A delay of zero or less applies the fade at once. In both branches the tile's light-up
            // fades to the target over the duration.
            if (initialDelay > 0f)
            {
                new Operation(() => { }).AppendWait(initialDelay).Append(
                            () =>
                            {
                                (tile as Tile)?.TileLightUp?.LightUp(transitionTime, fadeTarget);
                            }).Execute(this);
                return;
            }
            (tile as Tile)?.TileLightUp?.LightUp(transitionTime, fadeTarget);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResetTileHighlight(IDarkenable tile, float transitionTime, float initialDelay,
            bool ignoreDelays = false)
        {
            if (distanceDelays == null)
            {
                distanceDelays = new Dictionary<IDarkenable, float>();
            }

            // A stored per-tile delay is added to the initial delay, e.g. 0.2 + 0.3 gives 0.5 s.
            // The entry is removed either way.
            if (!ignoreDelays && distanceDelays.ContainsKey(tile))
            {
                float distDelay = distanceDelays[tile];
                initialDelay += distDelay;
            }

            if (initialDelay > 0f)
            {
                new Operation(() => { }).AppendWait(initialDelay).Append(
                            () =>
                            {
                                (tile as Tile)?.TileLightUp?.BackToNormal(transitionTime);
                            }).Execute(this);
            }
            else
            {
                (tile as Tile)?.TileLightUp?.BackToNormal(transitionTime);
            }

            litUpTiles.Remove(tile);

            distanceDelays.Remove(tile);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResetTileHighlights(IEnumerable<IDarkenable> tiles, float transitionTime, float initialDelay, bool ignoreDelays = false)
        {
            foreach (var preservedOuter in tiles)
            {
                ResetTileHighlight(preservedOuter, transitionTime, initialDelay, ignoreDelays);
            }
        }

        /// <summary>
        /// Makes these tiles the lit ones at once: lit tiles not among them are reset, the new ones
        /// lit fully. ignoreDelays skips the stored per-tile delays of the resets.
        /// </summary>
        public void UpdateHighlightedTiles(IEnumerable<IDarkenable> tiles, bool ignoreDelays)
        {
            var highlighted = tiles.ToList();
            ResetTileHighlights(litUpTiles.Except(highlighted).ToList(), 0f, 0f, ignoreDelays);
            foreach (var tile in highlighted.Where(tile => litUpTiles.Add(tile)).ToList())
                LightUpTile(tile, 0f, 1f, 0f);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResetAllTileHighlights(float transitionTime, float initialDelay, bool ignoreDelays = false)
        {
            // Copied first because every reset removes the tile from litUpTiles.
            ResetTileHighlights(litUpTiles.ToList(), transitionTime, initialDelay, ignoreDelays);
        }
    }
}
