/*
 * Creates, pools and removes visual effects by template filename, with one VFXPool per template.
 * The VFX quality read at start picks which effects are skipped, and the ConfigurePopVFX game
 * event can switch pop effects off. Instances go back through the pool for their file when one
 * exists; otherwise they are recycled or destroyed. KillVFX tears everything down on destroy.
 */
using Game.BoardElements;
using Game.DataTables;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using System.Collections.Generic;
using Ixtarex.Templates;

namespace Game.VFX
{
    public class VFXPoolManager : Component
    {
        const string vfxPoolParentName = "VfxPool";

        Dictionary<string, VFXPool> vfxPools;

        [FastAccess] int vfxQuality;

        GameObject poolParent;

        private List<string> kvDisabledVfx;

        [FastAccess] public bool forceDisablePopFX { get; private set; }

        public override void OnStart()
        {
            base.OnStart();
            eventManager.Subscribe(GameEvents.Values.ConfigurePopVFX, "ConfigurePopVFX");
            // The list is built from vfxQuality as it stands at start; a later change does not
            // rebuild it.
            InitDisabledVfxList(vfxQuality);
        }
        
        public void ConfigurePopVFX(bool b)
        {
            forceDisablePopFX = b;
        }

        void InitDisabledVfxList(int vfxQuality)
        {
            // Low and Middle also skip the superbomb and rainbow explosions. Any quality outside
            // these cases leaves the list null, which is never read, since the list is only
            // checked at Low and Middle.
            switch (vfxQuality)
            {
                case (int)VFXQuality.Low:
                case (int)VFXQuality.Middle:
                    kvDisabledVfx = new List<string>
                    {
                        EffectsData.TutorialGlow,
                        EffectsData.ShockFrame,
                        EffectsData.SparkFrame,
                        EffectsData.LighteningBolt,
                        EffectsData.ShockRing,
                        EffectsData.SmokeTrail,
                        EffectsData.FallBelow,
                        EffectsData.explosion_superbomb,
                        EffectsData.explosion_rainbow
                    };
                    break;
                case (int)VFXQuality.High:
                case (int)VFXQuality.VeryHigh:
                case (int)VFXQuality.Ultra:
                    kvDisabledVfx = new List<string>
                    {
                        EffectsData.TutorialGlow,
                        EffectsData.ShockFrame,
                        EffectsData.SparkFrame,
                        EffectsData.LighteningBolt,
                        EffectsData.ShockRing,
                        EffectsData.SmokeTrail,
                        EffectsData.FallBelow
                    };
                    break;
            }
        }

        public void DestroyVfxInstance(GameObject vfx)
        {
            // Files without a pool fall back to the object's recycler, and only objects with
            // neither are destroyed.
            if (vfxPools.TryGetValue(vfx.StaticInfo.FileName, out var pool)) pool.DestroyVfxInstance(vfx);
            else if (vfx.recycler != null) vfx.Recycle();
            else vfx.Destroy();
        }

        protected override void OnDestroy()
        {
            KillVFX();
            base.OnDestroy();
        }

        void CreateVFX_FromPool(string templateFilename, Vector3 startWorldPosition, System.Action<GameObject> gameObjectModifier)
        {
            // The list is checked only at Low and Middle quality; an effect on it is not created.
            if((vfxQuality == (int)VFXQuality.Low || vfxQuality == (int)VFXQuality.Middle) && kvDisabledVfx.Contains(templateFilename)) return;

            // The factory builds a VFXPool from the VFX data for the filename.
            var pool = vfxPools.ChainReturn(templateFilename, fn => new VFXPool(Root.Get<GameDataManager>().GetVFXData((fn))));
            pool.AddElementAsync(ve =>
            {
                // The modifier runs before the start position is set, so any position it sets is
                // overwritten.
                gameObjectModifier?.Invoke(ve.gameObject);
                ve.worldPosition.Set(startWorldPosition);
            });
        }

        void KillVFX()
        {
            // The null check lets KillVFX run more than once; after the first run, both the pools
            // and the parent are gone.
            if (vfxPools == null) return;

            foreach (var ele in vfxPools) ele.Value.Destroy();

            poolParent.Destroy();
            vfxPools = null;
            poolParent = null;
        }
    }
}
