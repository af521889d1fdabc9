using Ixtarex.Engine;

namespace Game.Scripts
{
    /// <summary>
    /// Names the type of collectable a tile is, for the analytics of its collection.
    /// </summary>
    [Component("Scripts/Collectable")]
    public class Collectable : Component
    {
        public string Type { get; set; }
    }
}
