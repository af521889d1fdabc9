/*
 * Eases the list from its current scroll position to the snap target, and is entered from
 * Stretching once a stretch goes past its limit. The constructor stops any move, sets the state
 * flag to Snapping, allows multi-touch and fixes the start and target positions. Update moves
 * progress toward 1 at SnappingSpeed per second and places the list on the straight line between
 * start and target. A touch start switches to Stretching, a move to Dragging and a wheel event to
 * Idle; the last two forward the event they received.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Aspects;
using System.Runtime.CompilerServices;

namespace UserInterface.CollectionControllerStates
{
    public class Snapping : ICollectionControllerState
    {

        private readonly ICollectionControllerContext context;
        /// <summary>
        /// Fixed at construction; later frames blend from this value, not from the live scroll
        /// position.
        /// </summary>
        private readonly float startPosition;
        private readonly float targetPosition;
        /// <summary>
        /// 0 at the start position, 1 or more at the target.
        /// </summary>
        private float ratio;

        /// <summary>
        /// The target shown in the blend comes from context.expectedSnapingPos.
        /// </summary>
        public Snapping(ICollectionControllerContext context, float? targetPosition = null)
        {
            this.context = context;

            this.context.StopMove(false);
            this.context.ControllerState = ControllerState.Snapping;
            this.context.MultiTouchAllowed = true;
            this.ratio = 0;

            customTween tweeener = new customTween();

            if (this.context.Horizontal)
            {
                tweeener.cubicBezierDuration(-this.context.scrollPositionX, 600, this.context.expectedSnapingPos, 4, -2, 1);
            }
            else
            {
                tweeener.cubicBezierDuration(-this.context.scrollPositionY, 600, -this.context.expectedSnapingPos, 4, -2, 1);
            }

            // Starts from the scroll position on the active axis. A missing snap target
            // means 0.
            this.startPosition = this.context.Horizontal ? this.context.scrollPositionX : this.context.scrollPositionY;
            this.targetPosition = this.context.expectedSnapingPos == null ? 0 : (float)this.context.expectedSnapingPos;

        }

        public void Update(Time deltaTime)
        {
            // With a SnappingSpeed of 4 and 0.1-second frames, ratio grows by 0.4 per frame: 0.4,
            // 0.8, then 1.2, which ends the snap on the third frame.
            this.ratio += context.SnappingSpeed * (float)deltaTime.Seconds;

            // Once finished, the list is set exactly on the target. The state stays Snapping, so
            // each later Update repeats this move.
            if (this.ratio >= 1.0f)
            {
                context.MoveOffset(this.targetPosition, true);
                return;
            }

            // For start −40, target 0 and ratio 0.8, the result is 0.2 × −40 + 0.8 × 0 = −8.
            var nextX = (1 - ratio) * this.startPosition + this.ratio * targetPosition;

            if (this.context.Horizontal)
                context.MoveOffsetHorizontal(nextX, true);
            else
                context.MoveOffsetVertical(nextX, true);
        }

        public void TouchBegin(object sender, TouchEventArgs args)
        {
            // A new touch stops the snap, and Stretching becomes the list's state.
            context.state = new Stretching(this.context, context.ContainerPoint);
            return;
        }

        public void TouchMove(object sender, TouchEventArgs args)
        {
            // Forwarding the event applies the first drag step at once, instead of waiting for the
            // next move.
            context.state = new Dragging(this.context, context.ContainerPoint);
            context.state.TouchMove(sender, args);
        }

        public void TouchEnd(object sender, TouchEventArgs args)
        {

        }

        public void MouseScroll(object sender, System.EventArgs args)
        {
            // The wheel goes through Idle, which scrolls; Dragging ignores the wheel.
            context.state = new Idle(this.context);
            context.state.MouseScroll(sender, args);
        }
    }
}
