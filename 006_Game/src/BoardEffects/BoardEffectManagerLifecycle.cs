/*
 * Connects the board effect manager to its sibling components and drives the board's darkening,
 * highlighting and wave effects for tile selection, hints, skill use and the end of a level.
 * OnCreate fetches the faders and highlight manager and throws if a required one is missing.
 * OnStart subscribes to level loading and level ending, and a loaded level then subscribes to tile
 * additions and collections. Hint methods record each darkenable they highlight in
 * hintHighlightedTiles, so the hide methods can reset exactly those and then empty the list. The
 * darkening calls forward to BoardFader or RadialFader with transition times and fade targets
 * taken from the configurable properties.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Game.BoardEffects;
using Game.LevelEnd;
using Game.Scripts;
using Game.Scripts.Events;
using Vector4 = System.Numerics.Vector4;
using VectorMath = System.Numerics.Vector4;

namespace Game.BoardEffects
{
    public partial class BoardEffectManager
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnCreate()
        {
            boardFader = GameObject.GetComponent<BoardFader>();
            radialFader = GameObject.GetComponent<RadialFader>();
            tileHighlightManager = GameObject.GetComponent<TileHighlightManager>();
            tileMovementEffect = GameObject.GetComponent<TileMovementEffect>();

            // BoardFader, RadialFader and TileHighlightManager are required; TileMovementEffect
            // may be absent and is then stored as null.
            if (boardFader == null) throw new MissingReferenceException("Missing board fader");
            if (radialFader == null) throw new MissingReferenceException("Missing radial fader");
            if (tileHighlightManager == null) throw new MissingReferenceException("Missing tile highlight manager");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStart()
        {
            eventManager = GameObject.GetComponent<EventManager>();
            // LevelLoaded is subscribed only when an EventManager exists, because
            // Level_OnLevelLoaded subscribes to that manager's OnTileCollected. The handler also
            // reads the gameLogic field, which is set further down, so the event must not be
            // raised before OnStart returns.
            if (eventManager != null)
            {
                GameObject.GetComponent<GameLogic>().LevelLoaded += Level_OnLevelLoaded;
            }

            boardWaveController = GameObject.GetComponent<BoardWaveController>();
            
            hintHighlightedTiles = new List<IDarkenable>();
            selectionTiles = new List<Tile>();

            gameLogic = GameObject.GetComponent<GameLogic>();
            gameLogic.OnLevelEnding += OnLevelEnding;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Level_OnLevelLoaded()
        {
            // At load, selectable tiles in bottom-row cells targeted by the selected node are
            // highlighted. HideHint and HideHintInstantly re-apply this same query.
            IEnumerable<IDarkenable> tilesThatNeedToHighlight = gameLogic.Level.BottomRow
                .Where(cell => cell.IsSlotTargetForSelectedNode && cell.ContainsTile && cell.Tile.IsSelectable)
                .Select(cell => cell.Tile as IDarkenable);

            tileHighlightManager.UpdateHighlightedTiles(tilesThatNeedToHighlight, true);
            
            // Tile events are subscribed here rather than in OnStart because they belong to the
            // level that has just loaded.
            gameLogic.Level.OnTileAdded += OnTileAdded;
            eventManager.OnTileCollected += OnTileCollected;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStop()
        {
            // gameLogic is fetched again, so the unsubscription does not depend on the field that
            // OnStart stored.
            gameLogic = GameObject.GetComponent<GameLogic>();
            gameLogic.OnLevelEnding -= OnLevelEnding;
            if (eventManager != null)
            {
                gameLogic.LevelLoaded -= Level_OnLevelLoaded;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnLevelEnding(Game.LevelEnd.LevelEndSequence sequence)
        {
            // Fading stops, and the board, radial and level objects are restored with zero
            // duration, so the level end starts from an undarkened board.
            boardFader.StopAllFading();
            boardFader.RestoreBoard(0);
            radialFader.RestoreRadialWithOpacity(0);

            RestoreLevelObjects();
            
            // This is set after the instant radial restore so that the restore does not overwrite
            // it. A sequence that uses the radial supplies its own opacity; otherwise
            // RadialOpacityTarget is used.
            radialFader.Opacity = sequence.UsedRadial ? sequence.RadialOpacity : RadialOpacityTarget;

            tilesThatNeedToHighlight.Clear();
            allAffectedTiles.Clear();
        }

        #region Tile selection

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SelectTile(Tile selectedTile, List<Tile> tilesInSelection)
        {
            // The selected tile is darkened along with every darkenable tile in the selection.
            selectedTile.DarkenTile();
            
            // darkenedTiles is a lazy query that each loop below evaluates again, so a change to
            // tilesInSelection between the two loops is seen by the second.
            IEnumerable<IDarkenable> darkenedTiles = tilesInSelection.Where(tile => tile is IDarkenable);

            // With selection waves disabled, only the darkening happens and selectionWave is never
            // touched.
            if (TileSelectEnabled)
            {
                selectionWave.RemoveUnnecessaryReferences(4);
            }
            
            foreach (var darkenedTile in darkenedTiles)
            {
                darkenedTile.DarkenTile();
            }
            
            if (TileSelectEnabled)
            {
                // The selection wave starts at full intensity, unlike the hint wave, which starts
                // at zero.
                selectionWave.Intensity = 1;
                
                selectionWave.AddWaveEffectsOn(darkenedTiles);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearSelectedTiles(IEnumerable<Tile> selectedTiles)
        {
            void ClearSelectedTile(Tile selectedTile)
            {
                selectedTile.ResetDarkening();
            }

            foreach (Tile tile in selectedTiles)
            {
                ClearSelectedTile(tile);
            }
        }
        #endregion
        #region Hints

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ShowHint(List<Tile> hintTiles)
        {
            // hintTiles must hold at least one tile, because index 0 is read here. The first tile
            // also gets its attachments highlighted, and it is highlighted again in the loop below
            // along with the rest.
            HighlightSkillTile(hintTiles[0]);

            // Cells of reachable breaking nodes are darkened instantly; HideHintInstantly
            // undarkens the same set.
            foreach (var node in gameLogic.Level.NodesThatBreak.Where(node => node.IsReachable))
            {
                node.Cell.DarkenInstantly();
            }

            foreach (var tile in hintTiles)
            {
                HighlightDarkenable(tile);
                // Each tile is recorded so that the hide methods reset exactly the tiles
                // highlighted here.
                hintHighlightedTiles.Add(tile);
            }

            Tile firstHintTile = hintTiles[0];
            if (firstHintTile != null && firstHintTile.ContainsAttachment)
            {
                // This makes the same choice as HighlightAttachments: a single darkenable
                // attachment, otherwise the first non-null one. As a result, the attachment that
                // HighlightSkillTile lit is the one recorded for resetting. Cast throws if a
                // non-null attachment met before a match is not IDarkenable.
                if (firstHintTile.Attachments.Count == 1 && firstHintTile.Attachments[0] is IDarkenable hintAttachedDarkenable)
                {
                    hintHighlightedTiles.Add(hintAttachedDarkenable);
                }
                else
                {
                    IDarkenable firstAttachment = firstHintTile.Attachments.Cast<IDarkenable>().FirstOrDefault(a => a != null);
                    if (firstAttachment != null) hintHighlightedTiles.Add(firstAttachment);
                }
            }
            
            // The hint wave drops any effect on the first tile, then is attached to all hint tiles
            // at zero intensity.
            hintWave.RemoveWaveEffectsFromTile(hintTiles[0]);
            hintWave.RemoveUnnecessaryReferences(hintTiles.Count+1);
            hintWave.Intensity = 0;
            hintWave.AddWaveEffectsOn(hintTiles);


            // The board darkens over the hint transition time, while the highlighted tiles use the
            // fade target that HighlightDarkenable gave them.
            DarkenTiles(HintShowTransitionTime);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HideHintInstantly()
        {
            // The bottom-row highlighting from level load is restored before the hint tiles are
            // reset.
            TileHighlightManager highlight = GameObject.GetComponent<TileHighlightManager>();
            highlight.UpdateHighlightedTiles(
                gameLogic.Level.BottomRow
                    .Where(cell => cell.IsSlotTargetForSelectedNode && cell.ContainsTile && cell.Tile.IsSelectable)
                    .Select(cell => cell.Tile as IDarkenable), true);
            
            IEnumerable<IDarkenable> undarkenableTiles = hintHighlightedTiles;
            
            void UndarkenHintTileInstantly(IDarkenable darkenable)
            {
                darkenable.ResetDarkening();
            }

            foreach (IDarkenable darkenable in undarkenableTiles)
            {
                UndarkenHintTileInstantly(darkenable);
            }
            // The flag is cleared directly rather than through a faded undarken, because this hide
            // is instant.
            boardFader.IsBoardDarkened = false;

            // The hint wave is detached only when it has a registered wave event.
            if (hintWave.HasRegisteredWaveEvent())
            {
                hintWave.Detach();
                hintWave.Intensity = 0;
            }

            foreach (var node in gameLogic.Level.NodesThatBreak.Where(node => node.IsReachable))
            {
                node.Cell.UndarkenInstantly();
            }
            
            // The list is emptied last, so a second call resets no tiles.
            hintHighlightedTiles.Clear();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HideHint()
        {
            TileHighlightManager highlight = GameObject.GetComponent<TileHighlightManager>();
            highlight.UpdateHighlightedTiles(
                gameLogic.Level.BottomRow
                    .Where(cell => cell.IsSlotTargetForSelectedNode && cell.ContainsTile && cell.Tile.IsSelectable)
                    .Select(cell => cell.Tile as IDarkenable), true);
            
            // With no permanent wave, Time.Zero is passed as the stop-motion reset time.
            HideHint(HintHideTransitionTime, HintHideDelay, permanentWave != null ? currentLevelSO.PermanentWaveReset : Time.Zero);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HideHint(float hintHideTransitionTime, float hintHideDelay, Time stopMotionResetTime)
        {
            void UndarkenHintTile(IDarkenable darkenable)
            {
                darkenable.ResetDarkening();
            }

            foreach (IDarkenable darkenable in hintHighlightedTiles)
            {
                UndarkenHintTile(darkenable);
            }
            hintHighlightedTiles.Clear();
        }
        #endregion
        #region Tile darking

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DarkenTiles()
        {
            DarkenTiles(RadialBoardDarkenInTransitionLength);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DarkenTiles(float transitionTime)
        {
            boardFader.DarkenTiles(transitionTime, SkillTileDarkenFadeTarget);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UndarkenTiles()
        {
            // The override is needed only when the in and out lengths differ. For example, 0.3 in
            // and 0.5 out makes the undarken take 0.5.
            if (RadialBoardDarkenInTransitionLength != RadialDarkenOutTransitionLength)
                boardFader.OverrideUndarkenTimeForBoard(RadialDarkenOutTransitionLength);

            boardFader.UndarkenTiles();

            
            // The override is reset after the undarken, so later undarkens use the board's own
            // time again.
            boardFader.ResetOverrideUndarkenTimeForBoard();
        }
        #endregion

        #region Background darkening

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DarkenBackground()
        {
            boardFader.DarkenBackground(SkillBoardDarkenInTransitionLength, SkillDarkenMaxBackgroundFade);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UndarkenBackground()
        {
            boardFader.RestoreBackground(SkillDarkenOutTransitionLength);
        }
        #endregion
        #region Radial darkening

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DarkenRadialWithErosion()
        {
            // Erosion and opacity are two separate radial darkenings, each with its own restore
            // below, and both share the radial in and out lengths.
            radialFader.DarkenRadialWithErosion(RadialBoardDarkenInTransitionLength, RadialErosionTarget);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RestoreRadialWithErosion()
        {
            radialFader.RestoreRadialWithErosion(RadialDarkenOutTransitionLength);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DarkenRadialWithOpacity()
        {
            radialFader.DarkenRadialWithOpacity(RadialBoardDarkenInTransitionLength, RadialOpacityTarget);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RestoreRadialWithOpacity()
        {
            radialFader.RestoreRadialWithOpacity(RadialDarkenOutTransitionLength);
        }

        #endregion

        #region Skill Usage

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResetTile(IDarkenable tile)
        {
            tile.ResetDarkening();
            // The transition time is set after the reset, so the tile's next change uses the
            // selection timing.
            tile.TransitionTime = TileSelectTransitionTime;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HighlightSkillTile(Tile tile)
        {
            HighlightDarkenable(tile);
            HighlightAttachments(tile);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HighlightDarkenable(IDarkenable darkenable)
        {
            // Darkening is reset first. The new target and the in and out times then govern the
            // tile's next darkening, and FadeAsGroup is switched on.
            darkenable.ResetDarkening();
            darkenable.DarkenedFadeTarget = SkillTileHighlightFadeTarget;
            darkenable.TransitionInTime = SkillTileHighlightTransitionInTime;
            darkenable.TransitionOutTime = SkillTileHighlightTransitionOutTime;
            darkenable.FadeAsGroup = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HighlightAttachments(Tile tile)
        {
            // A null tile, or one without attachments, is left alone.
            if (tile == null || !tile.ContainsAttachment) return;
            
            // A single darkenable attachment is preferred. Otherwise only the first
            // non-null attachment is highlighted. foreach casts each entry to IDarkenable, so
            // entries must be darkenable or null.
            if (tile.Attachments.Count == 1 && tile.Attachments[0] is IDarkenable attachedDarkenable)
            {
                HighlightDarkenable(attachedDarkenable);
            }
            else
            {
                foreach(IDarkenable darkenableAttachment in tile.Attachments)
                {
                    if (darkenableAttachment == null) continue;

                    HighlightDarkenable(darkenableAttachment);
                    // The break limits the highlight to the first non-null attachment.
                    break;
                }
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RestoreBoard()
        {
            // While play can go on, the bottom-row target tiles are darkened again; otherwise the
            // whole board darkens for the next screen.
            if (gameLogic.PlayerCanContinue)
            {
                foreach (var cell in gameLogic.Level.BottomRow)
                {
                    if (cell.IsSlotTargetForSelectedNode && cell.ContainsTile)
                    {
                        cell.Tile.DarkenTile();
                    }
                }
            }
            else
            {
                BeginScreenTransition();
            }
        }

        #endregion
    }
}
