using Ixtarex.Engine;

namespace Game.Scripts
{
    /// <summary>
    /// The scene's game state: whether the game plays or is suspended. Throttled components read
    /// it to run on scene time while the game plays.
    /// </summary>
    public class GameStateManager : Component
    {
        public enum GameState
        {
            Play,
            Suspend
        }

        public GameState State { get; set; }
    }
}
