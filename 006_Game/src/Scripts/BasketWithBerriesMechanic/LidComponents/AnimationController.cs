/*
 * Drives the lid's three clips: open, close and show checkmark. Each clip has its own name and
 * delay, set through write-only properties. Each public method plays its clip at once when its
 * delay is zero, or otherwise passes the play to the world's TimeManager with that delay. Opening
 * also raises the Boot_Reveal audio event when an AudioManager instance exists.
 */
using System.Collections.Generic;
using Game.Scripts.BasketWithBerriesMechanic.BasketWithBerriesComponents;
using Game.Scripts.Utilities;
using Ixtarex.Engine;

namespace Game.Scripts.BasketWithBerriesMechanic.LidComponents
{
    public class AnimationController
    {
        private EmbeddedAnimatorComponent animator;
        private string openLidClipName;
        private string closeLidClipName;
        private string showCheckmarkClipName;
        private Time openLidDelay;
        private Time closeLidDelay;
        private Time showCheckMarkDelay;

        public EmbeddedAnimatorComponent Animator
        {
            set => animator = value;
        }

        public string OpenLidClipName
        {
            set => openLidClipName = value;
        }

        public string CloseLidClipName
        {
            set => closeLidClipName = value;
        }

        public string ShowCheckmarkClipName
        {
            set => showCheckmarkClipName = value;
        }

        public Time OpenLidDelay
        {
            set => openLidDelay = value;
        }

        public Time CloseLidDelay
        {
            set => closeLidDelay = value;
        }

        public Time ShowCheckMarkDelay
        {
            set => showCheckMarkDelay = value;
        }

        /// <summary>
        /// The lid wires this to CollectionStarted, which fires when the count of running tile
        /// collection animations goes from 0 to 1.
        /// </summary>
        public void OpenLid()
        {
            if (openLidDelay.IsZero)
            {
                OpenLidImmediately();
            }
            else
            {
                GameApplication.Instance.World.TimeManager.Add(openLidDelay, OpenLidImmediately);
            }
        }

        /// <summary>
        /// The lid wires this to CollectionEnded, which is raised when the last running collection
        /// animation completes.
        /// </summary>
        public void CloseLid()
        {
            if (closeLidDelay.IsZero)
            {
                CloseLidImmediately();
            }
            else
            {
                GameApplication.Instance.World.TimeManager.Add(closeLidDelay, CloseLidImmediately);
            }
        }

        /// <summary>
        /// The lid wires this to CollectionFulfilled, which is raised when a TileConditionFulfilled
        /// event's tag matches the lid's condition.
        /// </summary>
        public void ShowCheckmark()
        {
            if (showCheckMarkDelay.IsZero)
            {
                ShowCheckMarkImmediately();
            }
            else
            {
                GameApplication.Instance.World.TimeManager.Add(showCheckMarkDelay, ShowCheckMarkImmediately);
            }
        }

        private void OpenLidImmediately()
        {
            PlayAnimationClip(openLidClipName);
            Game.Components.AudioManager.Instance?.OnEvent("Boot_Reveal");
        }

        private void CloseLidImmediately()
        {
            PlayAnimationClip(closeLidClipName);
        }

        private void ShowCheckMarkImmediately()
        {
            PlayAnimationClip(showCheckmarkClipName);
        }

        /// <summary>
        /// Does nothing when the name is null or empty.
        /// </summary>
        private void PlayAnimationClip(string clipName)
        {
            if (string.IsNullOrEmpty(clipName))
            {
                return;
            }

            // Starts the clip by its name from 0.0, whether or not the animator has played it before.
            animator.Play(clipName);
        }
    }
}
