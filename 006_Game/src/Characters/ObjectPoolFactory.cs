using Ixtarex.Engine;

namespace Game.Characters
{
    /// <summary>
    /// The pools of game objects, which the running world keeps.
    /// </summary>
    public static class ObjectPoolFactory
    {
        /// <summary>
        /// Whether the pools exist: the world that keeps them is running.
        /// </summary>
        public static bool IsCreated => GameApplication.Instance?.World != null;
    }
}
