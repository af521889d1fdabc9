/*
 * A hittable bush component that ties together its animation, spawning and tile collection.
 * OnStart must have run Spawner.Init before any hit, because Spawn feeds the spawner built there.
 * On each hit the clip always advances. Content is queued only when spawn points exist. The tile
 * is collected unless a collect effect is running. The spawning and collecting checks are
 * separate, so skipping one does not stop the other.
 */
using Game.Scripts.TapLogic;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game.Scripts.RaspberryBush
{
    public class RaspberryBush : Component, IHittable
    {
        [FastAccess]
        public AnimationController AnimationController { private get; set; }

        [FastAccess]
        public Spawner Spawner { private get; set; }

        [FastAccess]
        public TileCollector TileCollector { private get; set; }

        [FastAccess]
        public LevelEditorData LevelEditorData { private get; set; }

        [FastAccess]
        public Initializer Initializer { private get; set; }

        private int hitCount;
        
        private bool CanSpawn
        {
            get
            {
                if (Spawner.HasNoSpawnPoints)
                    return false;
                return true;
            }
        }

        private bool CanBeCollected
        {
            get
            {
                // Repeated hits while a collect effect plays still animate and spawn, but they do
                // not start another collection.
                if (TileCollector.IsDoingCollectEffect)
                    return false;
                return true;
            }
        }

        public override void OnStart()
        {
            Spawner.Init();
        }

        /// <summary>
        /// A hit shows the bush's next clip, spawns its content when it has spawn points, and
        /// collects its tile unless a collection is already under way.
        /// </summary>
        public void Hit(ClusterProviderType clusterProviderType)
        {
            AnimationController.SetNextAnimationClip();
            if (CanSpawn)
                Spawner.Spawn();
            if (CanBeCollected)
                TileCollector.CollectTile(clusterProviderType);
        }
    }
}
