using Ixtarex.Engine;

namespace Game.LevelEnd
{
    /// <summary>
    /// Watches one level-end bomb block or rocket row on its object: the flyer sent to it, where it
    /// flies and for how long come as parameters; Cancel takes the block or row off the board.
    /// </summary>
    [Component("LevelEnd/Watcher", false)]
    public class Watcher : Controllable
    {
        private TileGroup group;

        public void Init(TileGroup group)
        {
            this.group = group;
        }

        public void Cancel()
        {
            group?.VisualsObject?.Destroy();
            group = null;
        }
    }
}
