namespace Game.Scripts.Stages
{
    /// <summary>
    /// The debug settings of the scene being played.
    /// </summary>
    public static class GalraNia
    {
        private static readonly DebugScene debugScene = new DebugScene();

        public static DebugScene GetDebugScene() => debugScene;

        /// <summary>
        /// With useDebugScene, the stages found fulfilled are not set fulfilled again.
        /// </summary>
        public class DebugScene
        {
            public bool useDebugScene;
        }
    }
}
