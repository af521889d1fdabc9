using Ixtarex.Engine;

namespace Game.Loader
{
    /// <summary>
    /// Marks an item that stands outside the board, with the board position it stands for.
    /// </summary>
    public class OuterBoardElement : Component
    {
        public Vector3 BoardPosition { get; set; }
    }
}
