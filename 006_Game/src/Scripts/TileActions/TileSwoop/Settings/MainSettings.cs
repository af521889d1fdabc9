/*
 * Plain settings for the swoop collecting behaviour, with no logic of its own. TileSwoopCollecting
 * reads the enable flag, collider delay, light-up and transitioning values, and
 * RewardSpawnAnimatorCreator reads RewardSpawnAnimatorSettings.
 */
using System.Runtime.CompilerServices;
using Game.BoardEffects;
using Game.Scripts.TileActions.TileSwoop.Settings.RewardSpawn;
using Ixtarex.Util;

namespace Game.Scripts.TileActions.TileSwoop.Settings
{
    public class MainSettings
    {
        /// <summary>
        /// When false, TileSwoopCollecting skips the light-up, rigidbody, collider and transition
        /// steps and collects the tile in the same call.
        /// </summary>
        public bool IsEnabled
        {
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public bool IsTilePopVfxEnabled
        {
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        /// <summary>
        /// The attribute names IsTilePopVfxEnabled through nameof, so a rename of that property
        /// keeps the reference in step.
        /// </summary>
        [EnabledIfNot(nameof(IsTilePopVfxEnabled))]
        public Ixtarex.Engine.Time TilePopVfxDelay
        {
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public bool IsTileColliderEnabled
        {
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        /// <summary>
        /// Used by TileSwoopCollecting as the wait before it turns off the Collider found on the
        /// tile's parent chain.
        /// </summary>
        [EnabledIfNot(nameof(IsTileColliderEnabled))]
        public Ixtarex.Engine.Time TileColliderDisableDelay
        {
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public float TileCollectionDelayScale
        {
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public float TileWorldPositionZ
        {
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public TileLightUpSettings TileLightUpSettings
        {
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public TransitioningSettings TransitioningSettings
        {
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        /// <summary>
        /// RewardSpawnAnimatorCreator passes this to every RewardSpawnAnimator it adds.
        /// </summary>
        public VfxSettings RewardSpawnAnimatorSettings
        {
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }
    }
}
