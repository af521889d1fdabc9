using System.Collections.Generic;

namespace Game.Scripts.Powerups
{
    /// <summary>
    /// The powerup tiles selected to collect the tile of the next deferred tap, once.
    /// </summary>
    public static class SelectedPowerups
    {
        private static readonly List<Tile> selected = new List<Tile>();

        public static IEnumerable<Tile> Enumerator => selected;

        public static void Clear() => selected.Clear();
    }
}
