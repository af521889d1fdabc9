namespace Game.Scripts.BoardElements
{
    using Ixtarex.Engine;

    /// <summary>
    /// Marks an attachment's object as held by a tile: the tile takes it off the attachment it
    /// detaches.
    /// </summary>
    [Component("Scripts/BoardElements/HolderComponent", false)]
    public class HolderComponent : Component
    {
    }
}
