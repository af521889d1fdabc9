/*
 * Removes its tile from the first Level found, either at once when CollectionDelay is zero or
 * through the world's TimeManager after that delay. The tile must be set before Collect runs.
 */
using Ixtarex.Engine;

namespace Game.Scripts.BasketWithBerriesMechanic.BasketWithBerriesComponents
{
    public class Collector
    {
        private Tile tile;

        public Tile Tile
        {
            set => tile = value;
        }

        private Level Level => Game.Components.Find.First<Level>();

        public Time CollectionDelay { set; private get; }

        public void Collect()
        {
            if (CollectionDelay.IsZero)
            {
                CollectImmediately();
            }
            else
            {
                GameApplication.Instance.World.TimeManager.Add(CollectionDelay, CollectImmediately);
            }
        }

        private void CollectImmediately()
        {
            Level.RemoveTile(tile);
        }
    }
}
