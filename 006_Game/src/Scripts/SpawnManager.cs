using Game.Components;
using Ixtarex.Engine;

namespace Game.Scripts
{
    /// <summary>
    /// Holds the session a level is spawned into; null while the world has none.
    /// </summary>
    [Component("Scripts/SpawnManager")]
    public class SpawnManager : Component
    {
        public static SpawnManager Instance => Find.First<SpawnManager>();

        public AttachSession AttachSession { get; set; }
    }
}
