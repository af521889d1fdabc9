using System;
using Game.Scripts;
using Ixtarex.Engine;

namespace Game.Boosters
{
    /// <summary>
    /// A booster tile that links the tiles a deferred tap enters it with; it tells of each entering tile.
    /// </summary>
    [Component("Boosters/Linker Booster")]
    public class LinkerBooster : Component
    {
        public event Action<Tile> Entered;

        public void onEnter(Tile tile)
        {
            Entered?.Invoke(tile);
        }
    }
}
