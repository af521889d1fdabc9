namespace Game.Scripts
{
    /// <summary>
    /// Draws a level's board effects.
    /// </summary>
    public class LevelRenderer
    {
        /// <summary>
        /// Puts the highlight template over the tile: an object made from it, below the tile.
        /// </summary>
        public void HighLight(Tile tile, string templateName)
        {
            var highlight = tile.GameObject.World.CreateAsync(templateName, templateName).Result;
            highlight.Parent = tile.GameObject;
        }
    }
}
