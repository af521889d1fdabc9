/*
 * Plain helper class, not a component, that finds lamps in the level and collects them, removing
 * each lamp's destructible item.
 */
using Game.Scripts.BoardElements;
using Game.Scripts.Destructible;
using static Game.Scripts.Rewarding;
using Ixtarex.Engine;

namespace Game.Scripts.Lamp
{
    public class Collector
    {
        private Level Level { get; }

        public void TryCollectLamps()
        { }

        private void Collect(Lamp[] lamps)
        { }

        private void Collect(Lamp lamp)
        { }

        private void RemoveDestructibleItem(Lamp lamp)
        { }
    }
}
