using Ixtarex.Engine;

namespace Game.Characters
{
    /// <summary>
    /// A character's fever time, on while the character plays it.
    /// </summary>
    public class FeverCharacterController : Component
    {
    }
}
