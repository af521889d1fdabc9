/*
 * Holds the stage, level, clusterizer and a list of exception tiles used while clearing a stage.
 * The staged level's stage change reaches this component through OnStagedLevelSetStage, which
 * hands the stage field to HandleStageClear.
 */
using System.Collections.Generic;
using Game.Scripts.Conditions.StageConditions;
using Game.Scripts.Garland;
using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Aspects;

namespace Game.Scripts.Stages
{
    internal class StageClearer : Component
    {
        private Clusterizer clusterizer;
        
        private Stage stage;
        private Level level;

        private List<Tile> exceptions;

        public override void OnStart()
        {
        }

        public void HandleStageClear(Stage stage)
        {
        }

        private void HandleGarlandClear()
        {
        }

        private void ClearTile(Tile tile)
        {
        }

        private void ReleaseTileContent(Tile tile)
        {
        }

        private void HandleMagneticClear(Tile tile)
        {
        }

        /// <summary>
        /// The staged level moves to another stage: the clearer clears the stage it holds.
        /// </summary>
        public void OnStagedLevelSetStage()
        {
            // The stage field is passed here, not a stage given by the caller, so whichever stage
            // this clearer last stored is the one handed on.
            HandleStageClear(stage);
        }
    }
}
