/*
 * Pairs the position and scale settings from which TileSwoopCollecting creates its two
 * Transitioning instances, one moving a tile clone and one scaling another.
 */
using System.Runtime.CompilerServices;
using Game.BoardEffects;
using Game.Transitions;
using Ixtarex.Aspects;

namespace Game.Scripts.TileActions.TileSwoop.Settings
{
    public class TransitioningSettings
    {
        public RelativePositionSettings PositionSettings
        {
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public ScaleSettings ScaleSettings
        {
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }
    }
}
