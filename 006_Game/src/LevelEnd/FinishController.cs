using Ixtarex.Engine;

namespace Game.LevelEnd
{
    /// <summary>
    /// The controllable that plays the level end's finishing sequence named by its Identifier.
    /// </summary>
    [Component("LevelEnd/FinishController", false)]
    public class FinishController : Controllable
    {
    }
}
