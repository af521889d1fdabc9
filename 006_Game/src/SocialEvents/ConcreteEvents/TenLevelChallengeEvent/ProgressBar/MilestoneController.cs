/*
 * Holds the setup for a milestone marker on the progress bar. The animator list, label anchors,
 * the claimed, locked and unlock animation names and a claim count are each written through a
 * setter-only property into a private field. The class itself exposes no way to read them back.
 */
using Ixtarex.Engine;
using Ixtarex.Util;
using System.Collections.Generic;

namespace Game.SocialEvents.ConcreteEvents.TenLevelChallengeEvent.ProgressBar
{
    [Component("Social Events/10 Level Challenge/Progress Bar/Milestone Controller", false)]
    public class MilestoneController : Ixtarex.Engine.Component
    {
        private List<EmbeddedAnimatorComponent> animatorComponents;
        private List<GameObject> labelAnchors;
        private string uiClaimedAnimationName;
        private string uiLockedAnimationName;
        private string uiUnlockAnimationName;
        private int claimCount;

        /// <summary>
        /// AllowNull(false) marks this and the other reference-typed settings as required. The
        /// integer ClaimCount carries no such attribute.
        /// </summary>
        [AllowNull(false)]
        public List<EmbeddedAnimatorComponent> MilestoneAnimators { set => animatorComponents = value; }

        [AllowNull(false)]
        public List<GameObject> LabelAnchors { set => labelAnchors = value; }

        [AllowNull(false)]
        public string ClaimedAnimationName { set => uiClaimedAnimationName = value; }

        [AllowNull(false)]
        public string LockedAnimationName { set => uiLockedAnimationName = value; }

        [AllowNull(false)]
        public string UnlockAnimationName { set => uiUnlockAnimationName = value; }
        public int ClaimCount { set => claimCount = value; }

        private void PlayAnimationAudio(State state) { }

        /// <summary>
        /// One state for each configured animation name: Locked, Unlock and Claimed.
        /// </summary>
        private enum State
        {
            Locked,
            Unlock,
            Claimed,
        }
    }
}
