/*
 * Creates instances of tile templates at start so they exist before the level needs them. OnStart
 * reads the pooled ball and special type names from the XmlLevelCreator cluster provider, but only
 * when a pool size is positive. InitPools then makes one GameObjectPool per type name and calls
 * PrePush on it the configured number of times. Special types are pooled before ball types, and
 * every pool is kept in a list on this component.
 */
namespace Game.Scripts
{
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using Game.Scripts.TapLogic;
    using Ixtarex.Aspects;
    using Ixtarex.Engine;

    public class TilePool : Component
    {
        [System.ComponentModel.Description("Pool size for normal balls.")]
        public int PoolSizeForBalls { set; private get; }

        [System.ComponentModel.Description("Pool size for special tiles, like powerups, sensitive items, objective items, etc")]
        public int RoolSizeForSpecial { set; private get; }

        private List<GameObjectPool> pools = new List<GameObjectPool>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStart()
        {
            // With both sizes zero or negative, the cluster provider is never read.
            if (this.PoolSizeForBalls > 0 || this.RoolSizeForSpecial > 0)
            {
                var ballTypes = XmlLevelCreator.Instance.ClusterProvider.PooledBallTypes;
                var specialTypes = XmlLevelCreator.Instance.ClusterProvider.PooledSpecialTypes;
                this.InitPools(ballTypes, specialTypes);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnDestroy()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitPools(List<string> pooledBallTypes, List<string> pooledSpecialTypes)
        {
            var specialTypeSize = this.RoolSizeForSpecial;
            // A non-positive size skips that whole group; e.g. ball size 5 and special size 0 give
            // five instances per ball type and no special pools.
            if (specialTypeSize > 0)
            {
                foreach (var type in pooledSpecialTypes)
                {
                    this.PrePool(type, specialTypeSize);
                }
            }

            var ballTypeSize = this.PoolSizeForBalls;
            if (ballTypeSize > 0)
            {
                foreach (var type in pooledBallTypes)
                {
                    this.PrePool(type, ballTypeSize);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PrePool(string templateName, int instancesToPrePool)
        {
            // The pool name joins owner and template, e.g. an object "Board" and template "Red"
            // give "Board.Red".
            var pool = new GameObjectPool(templateName, this.GameObject.Name + "." + templateName);

            this.pools.Add(pool);

            // A type name listed twice makes a second, separate pool for it.
            for (var i = 0; i < instancesToPrePool; ++i)
            {
                var go = pool.PrePush();
            }
        }

        private enum TileTypes
        {
            Ball,
            Special
        }
    }
}
