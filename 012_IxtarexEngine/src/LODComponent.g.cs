using System;
using System.Collections.Generic;
using Ixtarex.Util;
using System.Linq;
using Newtonsoft;
using Newtonsoft.Json.Utilities;
using Ixtarex.Aspects;
using System.Runtime.CompilerServices;


namespace Ixtarex.Engine
{
    [Component("Graphics/LOD", false)]
    [KeepInHeadlessMode(false)]
    public partial class LODComponent : Component, IFastAccess
    {
        List<CustomLodDefinition> customLods = new List<CustomLodDefinition>();
        public List<LODComponent.CustomLodDefinition> CustomLods
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => customLods = value;
        }

        List<GameObject> presetLodObjects = new List<GameObject>();
        public List<GameObject> PresetLodObjects
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => presetLodObjects = value;
        }

        protected LODPresetComponent preset;
        protected bool presetDirty = false;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RemoveSkippedLodsMeshes()
        {
            var getSkipLodValue = LODPresetComponent.SkipLodByPreset.TryGetValue(this.lodPreset,out var skipedLod);
            string skipLodKey = this.lodPreset + "_Lod_" + skipedLod;
            bool containsSkipedLod = LODPresetComponent.SkipLodByPreset.ContainsKey(skipLodKey);
            if (containsSkipedLod)
            {
                if (preset !=null && this.currentLod >= skipedLod && LODPresetComponent.SkipLodByPreset[skipLodKey] == skipedLod && metadataTree !=null)
                {
                    metadataTree.Root.Visible = false;
                }
            }

        }

        protected string lodPreset;
        public string LodPresetName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => lodPreset = value;
        }

        protected int currentLod = -1;
        public int CurrentLod
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => currentLod;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnCreate()
        {
            CustomLods = new List<CustomLodDefinition>();
            PresetLodObjects = new List<GameObject>();
            OnCreate_Generated();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnPostStart()
        {
            this.UpdatePreset();
            OnPostStart_Generated();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnPostUpdate()
        {
            Boolean componentIsEnable = isActiveAndEnabled;
            Boolean goIsActive = gameObject != null && gameObject.Active;

            // If the go is inside the pool, we have to disable lods everywhere.
            Boolean inactive = !componentIsEnable || !goIsActive;
            if (inactive)
            {
                presetDirty = true;
                // gameobject is disabled.
                if (this.metadataTree != null && this.metadataTree.Root != null)
                {
                    this.metadataTree.Root.Visible = false;
                }

                this.DisableAllLods();

                // restore the creation state.
                this.currentLod = -1;
                this.mainLod = -1;
                return;
            }

            // update preset and lod only when active
            else
            {
                if (this.metadataTree != null && this.metadataTree.Root != null)
                {
                    this.metadataTree.Root.Visible = true;
                }

                this.UpdatePreset();
                this.SelectLod();
            }

            OnPostUpdate_Generated();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void EnableLod(int lod)
        {
            if (lod < 0 || lod >= this.presetLodObjects.Count)
            {
                return;
            }

            GameObject obj = this.presetLodObjects[lod];
            if (obj == null)
            {
                return;
            }

            //root of lod go
            var metaTreeRef = obj.GetComponentInChildren<MetadataTreeComponent>();
            if (metaTreeRef != null && metaTreeRef.Root != null)
            {
                metaTreeRef.Root.Visible = true;
            }
            else if (lod < this.customLods.Count && this.customLods[lod].LodGO != null)
            {
                this.customLods[lod].LodGO.SetActive(true);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void DisableLod(int lod)
        {
            if (lod < 0 || lod >= this.presetLodObjects.Count)
            {
                return;
            }

            GameObject obj = this.presetLodObjects[lod];
            if (obj == null)
            {
                return;
            }

            //root of lod go
            MetadataTreeComponent metaTreeRef = obj.GetComponentInChildren<MetadataTreeComponent>();
            if (metaTreeRef != null)
            {
                if (metaTreeRef.Root != null)
                {
                    metaTreeRef.Root.Visible = false;
                }
            }
            else if (lod < this.customLods.Count && this.customLods[lod].LodGO != null)
            {
                this.customLods[lod].LodGO.SetActive(false);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void DisableAllLods()
        {
            for (int i = 0; i < this.presetLodObjects.Count; i++)
            {
                this.DisableLod(i);
            }

            for (int i = 0; i < this.customLods.Count; i++)
            {
                var goRef = this.customLods[i].LodGO;
                if (goRef != null)
                {
                    goRef.SetActive(false);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void UpdatePreset()
        {
            if (this.presetLodObjects == null || this.customLods == null)
            {
                return;
            }

            string presetName = this.lodPreset;
            this.preset = presetName == null ? null : 
                          this.gameObject.GetComponent<LODPresetComponent>(p => string.Equals(p.PresetName, presetName, StringComparison.InvariantCultureIgnoreCase));
            if (this.preset == null)
            {
                return;
            }

            if (this.presetDirty) // preset has changed, adjust lod index.
            {
                presetDirty = false;

                // disable all lods
                this.DisableAllLods();

                // restore the creation state.
                this.currentLod = -1;
                this.mainLod = -1;

                // if highest state, select.
                this.SelectLod();

                // select previously selected lod index.
                int toApply = this.mainLod;
                this.mainLod = -1;
                this.SetMainLod(toApply, false);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void SelectLod()
        {
            if (this.preset == null || this.lodPreset == null)
            {
                return;
            }

            int previousLod = this.currentLod;
            bool getSkipLodValue = LODPresetComponent.SkipLodByPreset.TryGetValue(this.lodPreset, out int skipedLod);
            string skipLodKey = this.lodPreset + "_Lod_" + skipedLod;
            bool containsSkipedLod = LODPresetComponent.SkipLodByPreset.ContainsKey(skipLodKey);
            bool noMoreLod = this.currentLod == this.preset.PresetSettings.Count - 1;

            if ((this.currentLod >= this.preset.PresetSettings.Count - 1) || !this.gameObject.Enabled)
            {
                if (noMoreLod && containsSkipedLod && this.presetLodObjects.Count > 0 && this.presetLodObjects[skipedLod] != null)
                {
                    if (!this.presetLodObjects[skipedLod].Enabled)
                    {
                        this.EnableLod(skipedLod);
                    }
                }

                // shouldn't update lod if component/go is inactived and it isn't preset lod
                if (!noMoreLod)
                {
                    return;
                }
            }

            // determine the lod index
            this.currentLod = 0;
            float distToPlayerSqr = this.CameraRelativeWorldPosition.LengthSq;
            float[] dist = this.ActiveCamera.LODDistances;
            while (true)
            {
                if (getSkipLodValue && this.currentLod == skipedLod)
                {
                    this.RemoveSkippedLodsMeshes();
                }

                if (this.currentLod >= this.preset.PresetSettings.Count)
                {
                    this.currentLod = -1;
                    break;
                }

                LODComponent.LodOptimizedInfos lodInfo = this.preset.PresetSettings[this.currentLod].OptimizedInfos;
                if ((dist == null || dist[this.currentLod] == 0) && distToPlayerSqr < lodInfo.MaxDistanceWithHysteresisSq)
                {
                    break;
                }

                if (dist != null && dist[this.currentLod] != 0 && distToPlayerSqr < dist[this.currentLod] * dist[this.currentLod])
                {
                    break;
                }

                this.currentLod++;
            }

            if (previousLod != currentLod)
            {
                RecycleLod(previousLod);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (token)
            {
                case 0 when level == FastAccessLevel.Write:
                    CustomLods = (value as List<LODComponent.CustomLodDefinition>);
                    return;
                case 1 when level == FastAccessLevel.Write:
                    PresetLodObjects = (value as List<GameObject>);
                    return;
                case 2 when level == FastAccessLevel.Write:
                    LodPresetName = (value as string);
                    return;
            }
        }

        private static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>
        {
            {
                FastTokenKey.CreateTokenKey("CustomLods"),
                0
            },
            {
                FastTokenKey.CreateTokenKey("PresetLodObjects"),
                1
            },
            {
                FastTokenKey.CreateTokenKey("LodPresetName"),
                2
            },
        };

        public class LodOptimizedInfos
        {
            float maxDistanceSq;
            float maxDistanceWithHysteresisSq;

            public float MaxDistanceSq
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set => maxDistanceSq = value;
            }
            public float MaxDistanceWithHysteresisSq
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get => maxDistanceWithHysteresisSq;
                [MethodImpl(MethodImplOptions.NoInlining)]
                set => maxDistanceWithHysteresisSq = value;
            }
        }

        public class LodPreset
        {
            protected LODComponent.LodOptimizedInfos optimizedInfos;

            [MethodImpl(MethodImplOptions.NoInlining)]
            protected void RecalculateOptimizedLod()
            {
            }

            public LODComponent.LodOptimizedInfos OptimizedInfos
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get => this.optimizedInfos;
            }

            // this is the pure maximum distance limit setting
            protected float maxDistance = -1;
            public float MaxDistance
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set { this.maxDistance = value; RecalculateOptimizedLod(); }
            }
            protected float hysteresis = 0;
            public float Hysteresis
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set { this.hysteresis = value; RecalculateOptimizedLod(); }
            }
        }

        public class CustomLodDefinition
        {
            LODComponent.LodPreset lodPreset;
            public LODComponent.LodPreset LodPreset
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set => lodPreset = value;
            }
            GameObject lodGo;
            public GameObject LodGO
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get => lodGo;
                [MethodImpl(MethodImplOptions.NoInlining)]
                set => lodGo = value;
            }
        }
    }

    [KeepInHeadlessMode(false)]
    [Component("Graphics/LOD Preset", false)]
    public class LODPresetComponent : Component, IFastAccess
    {
        List<LODComponent.LodPreset> presetSettings = new List<LODComponent.LodPreset>();
        public List<LODComponent.LodPreset> PresetSettings
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => presetSettings;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => presetSettings = value;
        }

        string presetName;
        public string PresetName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => presetName;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => presetName = value;
        }
        public static Dictionary<string, int> SkipLodByPreset = new Dictionary<string, int>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (token)
            {
                case 0 when level == FastAccessLevel.Write:
                    PresetSettings = (value as List<LODComponent.LodPreset>);
                    return;
                case 1 when level == FastAccessLevel.Write:
                    PresetName = (value as string);
                    return;
            }
        }

        private static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>
        {
            {
                FastTokenKey.CreateTokenKey("PresetSettings"),
                0
            },
            {
                FastTokenKey.CreateTokenKey("PresetName"),
                1
            },
        };
    }
}
