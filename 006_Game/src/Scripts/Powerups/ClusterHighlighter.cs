using Ixtarex.Engine;

namespace Game.Scripts.Powerups
{
    /// <summary>
    /// Marks the level object whose clusters get highlighted while combos are looked for.
    /// </summary>
    [Component("Scripts/Powerups/Cluster Highlighter")]
    public class ClusterHighlighter : Component
    {
    }
}
