using System;

namespace Game.Levels
{
    /// <summary>
    /// The main line's levels changed under the player (a new table, or the current level left
    /// it): views that list the levels read them again.
    /// </summary>
    public class StaticLevelExplorerChanged : EventArgs
    {
    }
}
