using Ixtarex.Engine;

namespace Game.LevelEnd
{
    /// <summary>
    /// The controllable of a level-end cluster's object that plays its named animation.
    /// </summary>
    [Component("LevelEnd/CommonScope", false)]
    public class CommonScope : Controllable
    {
    }
}
