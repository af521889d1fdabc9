using Ixtarex.Engine;

namespace Game.LevelEnd
{
    /// <summary>
    /// The part of the in-game dispenser that sends the flyers: they start at its start position
    /// and come from its pool.
    /// </summary>
    [Component("LevelEnd/Dispatcher", false)]
    public class Dispatcher : Component
    {
        private FlyerPool pool;

        public GameObject StartPosition { get; set; }

        public FlyerPool Pool => pool ?? (pool = new FlyerPool(World));
    }
}
