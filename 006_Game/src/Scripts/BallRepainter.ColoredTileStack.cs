using System.Collections.Generic;

namespace Game.Scripts {
  public partial class BallRepainter {
    /// <summary> The repainted tiles whose repaint flyer has not landed yet (the last repainted on top) </summary>
    public Stack<Tile> ColoredTileStack { get; } = new Stack<Tile>();
  }
}
