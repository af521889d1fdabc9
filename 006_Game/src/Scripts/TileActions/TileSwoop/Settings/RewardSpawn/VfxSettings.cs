/*
 * Groups what RewardSpawnAnimator reads: AnimationSettings to create and push out its animation
 * object, and ScaleUpDownSettings as the Config of its UpDownScaler.
 */
using System.Runtime.CompilerServices;
using Game.BoardEffects;

namespace Game.Scripts.TileActions.TileSwoop.Settings.RewardSpawn
{
    public class VfxSettings
    {
        public AnimationSettings AnimationSettings
        {
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public ScaleUpDownSettings ScaleUpDownSettings
        {
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }
    }
}
