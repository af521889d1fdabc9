/*
 * Pans the main camera as a stage command: Execute starts a coroutine and returns true at once,
 * before the pan ends. The coroutine waits whenToStart unless told to start at once, then moves
 * the camera frame by frame toward the midpoint of the two stages, and calls onComplete last, even
 * when no main camera is found.
 */
using System;
using System.Collections;
using Ixtarex.Engine;

namespace Game.Scripts.Stages
{
    /// <summary>
    /// Pans the main camera, after a wait, to the centre between two stages (of one stage when
    /// given one) in the given time, then calls onComplete.
    /// </summary>
    public class LerpCameraToCenterCommand : GameCommand
    {
        private readonly Stage from;
        private readonly Stage to;
        private readonly Time whenToStart;
        private readonly bool startInstantAfterPrevious;
        private readonly Time cameraLerpEndTime;
        private readonly Action onComplete;

        public LerpCameraToCenterCommand(Stage stage, Time whenToStart, Time cameraLerpEndTime, Action onComplete = null)
            : this(stage, stage, whenToStart, false, cameraLerpEndTime, onComplete)
        {
        }

        /// <summary>
        /// With startInstantAfterPrevious the pan starts at once, without the wait.
        /// </summary>
        public LerpCameraToCenterCommand(Stage from, Stage to, Time whenToStart, bool startInstantAfterPrevious, Time cameraLerpEndTime, Action onComplete = null)
        {
            (this.from, this.to, this.whenToStart) = (from, to, whenToStart);
            (this.startInstantAfterPrevious, this.cameraLerpEndTime, this.onComplete) = (startInstantAfterPrevious, cameraLerpEndTime, onComplete);
        }

        public override bool Execute()
        {
            State.StartCoroutine(Lerp());
            return true;
        }

        private IEnumerator Lerp()
        {
            if (!startInstantAfterPrevious)
            {
                // The wait is counted by frame time, so it can run up to one frame longer than
                // whenToStart.
                for (float waited = 0; waited < whenToStart; waited += Time.DeltaTime)
                    yield return null;
            }

            var camera = State.GetCamera();
            if (camera != null)
            {
                var start = camera.GameObject.WorldPosition;
                var center = (from.GameObject.WorldPosition + to.GameObject.WorldPosition) * 0.5f;
                // The camera keeps its own depth and only moves across the plane.
                var target = new Vector3(center.x, center.y, start.z);
                for (float elapsed = 0; elapsed < cameraLerpEndTime; elapsed += Time.DeltaTime)
                {
                    // The fraction is elapsed over the total: at 0.5 of 1 second the camera is
                    // halfway from start to target.
                    camera.GameObject.WorldPosition = Vector3.Lerp(start, target, elapsed / cameraLerpEndTime);
                    yield return null;
                }
                // The last frame's fraction stays below 1, so the camera is set on the target
                // here; with a zero pan time the loop is skipped and the camera jumps straight
                // there.
                camera.GameObject.WorldPosition = target;
            }

            onComplete?.Invoke();
        }
    }
}
