using Ixtarex.Engine;

namespace Game.Scripts
{
    /// <summary>
    /// Recycles its object: once added to an object that is no longer shown (a tile's replaced
    /// mesh), it destroys that object on its next update.
    /// </summary>
    [Component("Scripts/AutoRecycle", false)]
    public class AutoRecycle : Component
    {
        public override void OnUpdate()
        {
            this.GameObject.Destroy();
        }
    }
}
