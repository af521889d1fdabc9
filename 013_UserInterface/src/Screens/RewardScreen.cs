/*
 * Base for reward screens that can be linked into a chain through NextRewardScreen.
 * RewardScreenChain walks the links starting from this screen, and PushNextRewardScreen replaces
 * the top of the MenuStack with this screen. Each screen plays its configured audio label when
 * added and reactivates TimeData when removed.
 */
using Game.Components;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UserInterface.Components;

namespace UserInterface.Screens
{
    public abstract class RewardScreen : UIMenu
    {
        /// <summary>
        /// Link to the next screen; it can only be written from outside and is read by
        /// RewardScreenChain.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private RewardScreen rewardScreen;
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string addToStageAudioActionLabel;

        public RewardScreen NextRewardScreen
        {
            set => rewardScreen = value;
        }

        public string AddToStageAudioActionLabel
        {
            set => addToStageAudioActionLabel = value;
        }

        /// <summary>
        /// Lazily yields this screen and then each linked screen; the links must not form a cycle,
        /// or the enumeration never ends.
        /// </summary>
        public IEnumerable<RewardScreen> RewardScreenChain
        {
            get
            {
                var current = this;
                while (current != null)
                {
                    yield return current;
                    current = current.rewardScreen;
                }
            }
        }

        public void PushNextRewardScreen()
        {
            // The count always includes this screen, so it is at least one; in every reachable
            // case one screen is popped before this one is pushed.
            switch (RewardScreenChain.Count())
            {
                case 0:
                    // Can't happen.
                    return;
                case 1:
                    MenuStack.Instance.Pop();
                    break;
                default:
                    MenuStack.Instance.Pop();
                    break;
            }

            Ixtarex.Logs.Log.Info($"Next screen: {GetType().Name}");
            MenuStack.Instance.Push(this);
        }

        protected override void OnAddedToStage(object sender, EventArgs e)
        {
            base.OnAddedToStage(sender, e);
            PlayAudio(addToStageAudioActionLabel);
        }

        protected override void OnRemovedFromStage(object sender, EventArgs e)
        {
            base.OnRemovedFromStage(sender, e);
            TimeData.Instance.SetActive(true);
        }

        protected void PlayAudio(string actionLabel)
        {
            // A null or empty label, including an unset AddToStageAudioActionLabel, plays nothing.
            if (!string.IsNullOrEmpty(actionLabel))
            {
                AudioManager.Instance.OnEvent(actionLabel);
            }
        }
    }
}
