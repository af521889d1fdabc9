using Ixtarex.Engine;

namespace Game.Scripts
{
    /// <summary>
    /// Tags a tile with the sorting layer its sprites are drawn in.
    /// </summary>
    [Component("Scripts/SortingLayerTag")]
    public class SortingLayerTag : Component
    {
        public string Layer { get; set; }

        public int Offset { get; set; }
    }
}
