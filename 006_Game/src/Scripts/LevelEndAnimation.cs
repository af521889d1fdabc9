using Ixtarex.Engine;

namespace Game.Scripts
{
    /// <summary>
    /// The clip a board item plays when the level ends; items without one of their own get it.
    /// </summary>
    public class LevelEndAnimation : AnimationTrack
    {
    }
}
