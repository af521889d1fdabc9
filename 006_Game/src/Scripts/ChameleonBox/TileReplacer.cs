/*
 * Swaps one tile for a template chosen by ball color. In a cluster whose source is the
 * color-specific tap logic the color is random; otherwise it comes from the tag of the cluster's
 * first tile. TileToReplace, Cluster and the container must be set before Replace runs.
 */
namespace Game.Scripts.ChameleonBox
{
    using Components;
    using Ixtarex.Aspects;
    using Ixtarex.Engine;
    using Ixtarex.Util;
    using Scripts;
    using Scripts.ColorMixerLevelMechanic;
    using Scripts.TapLogic;
    using Utils;

    [Component("Scripts/LevelMechanics/ChameleonBox/TileReplacer")]
    public class TileReplacer : Component
    {
        #region Properties

        public Tile TileToReplace { set; private get; }

        public Cluster Cluster { set; private get; }

        public ValueByBallColorContainer TemplateFilenameByBallColorContainer { set; private get; }

        private bool IsInColorSpecificCluster => this.Cluster.Source == TapInteraction.TaplogicSources.ColorSpecific;

        #endregion

        #region Methods

        public void Replace()
        {
            if (this.IsInColorSpecificCluster)
            {
                ReplaceWithRandomColoredTile();
            }
            else
            {
                var allTiles = this.Cluster.TilesInCluster;

                // The break means only the first tile's tag is read; an empty cluster leaves the
                // tile unreplaced.
                foreach (var tile in allTiles)
                {
                    var tagName = tile.GameObject.GetComponent<Tag>(true).TagName;
                    ReplaceWithTagNameBallColor(tagName);
                    break;
                }
            }
        }

        private void ReplaceWithRandomColoredTile()
        {
            var randomBallColor = Utils.BallColorUtils.GetRandomBallColor();
            ReplaceWithBallColor(randomBallColor);
        }

        private void ReplaceWithTagNameBallColor(string tagName)
        {
            var parsedBallColor = BallColorUtils.GetBallColorFromTag(tagName);
            ReplaceWithBallColor(parsedBallColor);
        }

        private void ReplaceWithBallColor(BallColorUtils.BallColor ballColor)
        {
            // The container hands back an object, cast here to the template file name.
            string templateFileName = (string)TemplateFilenameByBallColorContainer.GetValueByBallColor(ballColor);
            // Passes a delay of 0 together with Time.Milliseconds(TweenConstants.TileUpdateMs).
            TileToReplace.Replace(templateFileName, delay: 0, Time.Milliseconds(TweenConstants.TileUpdateMs));
        }

        #endregion
    }
}
