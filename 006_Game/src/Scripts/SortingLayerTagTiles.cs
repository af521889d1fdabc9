using Ixtarex.Engine;

namespace Game.Scripts
{
    /// <summary>
    /// The sorting layer of a tile's sprites: the tag's when one is given, else its own.
    /// </summary>
    [Component("Scripts/SortingLayerTagTiles")]
    public class SortingLayerTagTiles : Component
    {
        public string Layer { get; set; } = "Tiles";

        public string GetActiveTag(SortingLayerTag tag)
        {
            return tag?.Layer ?? Layer;
        }

        public int GetOffset(SortingLayerTag tag)
        {
            return tag?.Offset ?? 0;
        }
    }
}
