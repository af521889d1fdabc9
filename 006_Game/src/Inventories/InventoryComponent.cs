using Ixtarex.Engine;

namespace Game.Inventories
{
    /// <summary>
    /// Gives an object (a character) its inventory.
    /// </summary>
    [Component("Inventories/Inventory Component")]
    public class InventoryComponent : Component
    {
        public Inventory Inventory { get; set; }
    }
}
