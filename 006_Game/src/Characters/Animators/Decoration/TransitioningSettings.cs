/*
 * Extends AbsoluteNodePositionSettings with a write-only GaugeNode reference. This settings type
 * is the one PositionTransitioning hands to Transitioning.
 */
using Game.Transitions;
using Ixtarex.Engine;

namespace Game.Characters.Animators.Decoration
{
    public class TransitioningSettings : AbsoluteNodePositionSettings
    {
        #region Variables

        public GameObject GaugeNode { private get; set; }

        #endregion
    }
}
