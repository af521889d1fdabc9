/*
 * Animation values for the reward spawn: the whole object goes to
 * AnimationFactory.CreateAnimation, and AdvanceTime sets the Animator duration in
 * RewardSpawnAnimator.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Engine;

namespace Game.Scripts.TileActions.TileSwoop.Settings.RewardSpawn
{
    public class AnimationSettings
    {
        public string TemplateName
        {
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public Time AdvanceTime
        {
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }
    }
}
