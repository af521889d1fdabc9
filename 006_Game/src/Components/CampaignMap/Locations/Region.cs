/*
 * Builds and manages a campaign-map region that belongs to a POI. The region uses a grayout
 * increment object, a grayout decrement object and a cutout object, alongside constants naming a
 * grayout material, its techniques, a cutout mesh file and six render layers. A region is made
 * either from an asset, which is instantiated under a parent and scaled, or from settings of the
 * unlocked or locked kind. Enabled shows or hides whichever of the three objects exist, Dispose
 * frees them, and IsUnlocked records whether the region counts as unlocked.
 */
using System;
using System.Linq;
using Ixtarex.Engine;
using static Ixtarex.Engine.World;

namespace Game.Components.CampaignMap.Locations
{
    public class Region
    {
        public Poi Poi { get; }
        
        public const string kGrayoutMaterialName = "GrayoutMark.bdae";
        public const string kGrayoutIncrementTechniqueName = "Increment";
        public const string kGrayoutDecrementTechniqueName = "Decrement";
        public const string kCutoutMeshFileName = "3d/Maps/Gray_meshes/gray_sphere.bdae";

        public static class RenderLayer
        {
            /// <summary>
            /// The nested class is itself named RenderLayer, so the engine's enum has to be written
            /// out in full, and each constant is cast from a plain integer.
            /// </summary>
            public const Ixtarex.Engine.World.RenderLayer kRevealingIncrement = (Ixtarex.Engine.World.RenderLayer)1;
            public const Ixtarex.Engine.World.RenderLayer kRevealingDecrement = (Ixtarex.Engine.World.RenderLayer)2;
            public const Ixtarex.Engine.World.RenderLayer kCutoutIncrement = (Ixtarex.Engine.World.RenderLayer)3;
            public const Ixtarex.Engine.World.RenderLayer kCutoutDecrement = (Ixtarex.Engine.World.RenderLayer)4;

            public const Ixtarex.Engine.World.RenderLayer kIncrement = (Ixtarex.Engine.World.RenderLayer)5;
            public const Ixtarex.Engine.World.RenderLayer kDecrement = (Ixtarex.Engine.World.RenderLayer)6;
        }

        private readonly GameObject parent;
        private readonly Func<GameObject> cutoutObjectLoader;
        private readonly float cutoutStartSize;
        private readonly float cutoutEndSize;

        /// <summary>
        /// Backing field for IsUnlocked, which reads and writes it with no other effect.
        /// </summary>
        private bool unlocked;

        /// <summary>
        /// Any of these three may be null, and both Enabled and Dispose check each one before using
        /// it.
        /// </summary>
        private GameObject grayoutIncrementObject;
        private GameObject grayoutDecrementObject;
        private GameObject cutoutObject;

        public Region(UnlockedSettings unlockedSettings)
        {
            
        }

        public Region(LockedSettings lockedSettings)
        {            
        }

        /// <summary>
        /// A region made from its asset under parent, scaled to size.
        /// </summary>
        public Region(GameObject parent, Game.DataTables.AssetReference<GameObject> regionAsset, float size)
        {
            // Kept in a field so the region remembers the node it was created under.
            this.parent = parent;
            // parent must be non-null, since Instantiate is called on it. The new object is then
            // reparented under parent and given a local scale built from the single size value.
            GameObject = parent.Instantiate(regionAsset.Prefab);
            GameObject.Parent = parent;
            GameObject.Transform.LocalScale = new Vector3(size);
        }

        /// <summary>
        /// Assigned only by the asset constructor, so a region made any other way has a null
        /// GameObject and Nodes returns an empty array.
        /// </summary>
        public GameObject GameObject { get; }

        /// <summary>
        /// The names of the region's nodes; none without a region object.
        /// </summary>
        public string[] Nodes => GameObject?.Children.Select(node => node.Name).ToArray() ?? new string[0];

        private Region (Settings settings)
        {
            
        }

        /// <summary>
        /// Set when the region is shown as already unlocked.
        /// </summary>
        public bool IsUnlocked
        {
            get => unlocked;
            set => unlocked = value;
        }

        /// <summary>
        /// Shows or hides the region's grayout and cutout objects.
        /// </summary>
        public bool Enabled
        {
            set
            {
                // Builds a fresh three-item array on each set and skips null entries, so a region
                // missing any of its objects can still be shown or hidden.
                foreach (var regionObject in new[] { grayoutIncrementObject, grayoutDecrementObject, cutoutObject })
                {
                    if (regionObject != null) regionObject.Enabled = value;
                }
            }
        }

        /// <summary>
        /// Frees the region's grayout and cutout objects.
        /// </summary>
        public void Dispose()
        {
            // The null-conditional calls let Dispose run even when some of the objects were never
            // created.
            grayoutIncrementObject?.Dispose();
            grayoutDecrementObject?.Dispose();
            cutoutObject?.Dispose();
        }

        public void Unlock()
        {
            
        }

        public void UnlockInstantly()
        {
            
        }

        private void FinishUnlock()
        {
            
        }
        
        /// <summary>
        /// Abstract base for the two settings kinds. Each kind selects its own public Region
        /// constructor overload by type.
        /// </summary>
        public abstract class Settings
        {
            private Poi poi;

            public Poi Poi
            {
                set
                {
                    
                }
            }
        }

        public class UnlockedSettings : Settings
        {
            
        }
        
        /// <summary>
        /// Carries write-only settings for a locked region: the parent, the two grayout objects,
        /// the unlock duration, and a cutout loader with a start size and an end size.
        /// </summary>
        public class LockedSettings : Settings
        {
            private GameObject parent;
            private GameObject grayoutIncrementObject;
            private GameObject grayoutDecrementObject;
            private Time unlockDuration;
            /// <summary>
            /// A loader rather than an object, so the cutout GameObject is produced only when the
            /// loader is invoked.
            /// </summary>
            private Func<GameObject> cutoutObjectLoader;
            private float cutoutStartSize;
            private float cutoutEndSize;

            public GameObject Parent
            {
                set
                {
                    
                }
            }

            public GameObject GrayoutIncrementObject
            {
                set
                {
                    
                }
            }

            public GameObject GrayoutDecrementObject
            {
                set
                {
                    
                }
            }

            public Time UnlockDuration
            {
                set
                {
                    
                }
            }

            public Func<GameObject> CutoutObjectLoader
            {
                set
                {
                    
                }
            }

            public float CutoutStartSize
            {
                set
                {
                    
                }
            }

            public float CutoutEndSize
            {
                set
                {
                    
                }
            }
        }
    }
}
