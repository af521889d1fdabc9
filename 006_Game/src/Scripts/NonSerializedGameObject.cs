using Ixtarex.Engine;

namespace Game.Scripts
{
    /// <summary>
    /// Marks an object that is kept aside and not shown as a part of the board; a tile takes it off
    /// an object that it shows as its mesh.
    /// </summary>
    [Component("Scripts/NonSerializedGameObject", false)]
    public class NonSerializedGameObject : Component
    {
    }
}
