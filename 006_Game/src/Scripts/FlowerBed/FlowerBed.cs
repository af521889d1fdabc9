/*
 * Flower bed component that tap clusters can hit, with a verb-marked entry point for starting
 * butterfly effects and its settings read from an attached Data object.
 */
using Game.Scripts.TapLogic;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;
using Time = Ixtarex.Engine.Time;

namespace Game.Scripts.FlowerBed
{
    [Component("Scripts/FlowerBed", false)]
    public class FlowerBed : Component, IHittable
    {
        /// <summary>
        /// Supplies the spawn interval, spawn points and effect data used when scheduling
        /// butterflies.
        /// </summary>
        public Data Data { get; set; }

        public void Hit(ClusterProviderType clusterProviderType)
        { }

        [Verb]
        public void StartAllButterflyEffects()
        { }

        private void ScheduleStartOneButterflyEffect(Time delay)
        { }

        private void StartButterflyEffect()
        { }
    }
}
