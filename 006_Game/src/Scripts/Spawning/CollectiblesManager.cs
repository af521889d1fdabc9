using Game.DataTables;
using Ixtarex.Engine;

namespace Game.Scripts.Spawning
{
    /// <summary>
    /// Holds the item table the collectibles of a level are picked from.
    /// </summary>
    [Component("Scripts/Spawning/Collectibles Manager")]
    public class CollectiblesManager : Component
    {
        public ItemDataTable ItemDataTable { get; set; }
    }
}
