/*
 * A move that presses one tile: DoAction passes the stored Target to the level's OnPressTile.
 */
using Game.Scripts;

namespace Game.AI
{
    public class ClickTileAIAction : AIAction
    {
        private Tile target;

        public Tile Target { set => target = value; }

        public ClickTileAIAction(AIEnvironment aiEnvironment) : base(aiEnvironment)
        {
        }

        public override void DoAction()
        {
            AIEnvironment.Level.OnPressTile(target);
        }
    }
}
