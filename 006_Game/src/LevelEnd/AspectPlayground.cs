using Ixtarex.Engine;

namespace Game.LevelEnd
{
    /// <summary>
    /// The play field the level-end objects move on when they leave the board.
    /// </summary>
    [Component("LevelEnd/AspectPlayground", false)]
    public class AspectPlayground : Component
    {
        public Transform PlayFieldTransform => GameObject.Transform;
    }
}
