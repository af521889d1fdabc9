/*
 * Animates the list after release, moving from the scroll position at construction toward the snap
 * target. The constructor stops any move, sets the state flag to Drifting and allows multi-touch.
 * It fixes the start on the active axis and sets the target to expectedSnapingPos, or 0 when that
 * is null. Update advances a 0-to-1 progress value by DragFriction per second and places the list
 * on the straight line between start and target. A new touch hands over to Stretching, a move to
 * Dragging and a wheel event to Idle; the last two forward the event they received.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Aspects;
using System.Runtime.CompilerServices;

namespace UserInterface.CollectionControllerStates
{
    public class Drifting : ICollectionControllerState
    {
        private readonly ICollectionControllerContext context;
        /// <summary>
        /// Read once from scrollPositionX or scrollPositionY, so later frames blend from this fixed
        /// point.
        /// </summary>
        private readonly float startPosition;
        private readonly float targetPosition;
        /// <summary>
        /// Starts at 0; the list sits at the start at 0 and at the target at 1.
        /// </summary>
        private float ratio;

        public Drifting(ICollectionControllerContext context, Vector2 momentum)
        {
            this.context = context;
            this.context.StopMove(false);
            this.context.ControllerState = ControllerState.Drifting;
            this.context.MultiTouchAllowed = true;
            this.ratio = 0;

            customTween tween = new customTween();

            if (this.context.Horizontal)
            {
                tween.cubicBezierDuration(-this.context.scrollPositionX, 40, this.context.expectedSnapingPos, 4, -2, 1);
                this.startPosition = this.context.scrollPositionX;
                // A missing snap position makes the drift head for 0.
                this.targetPosition = this.context.expectedSnapingPos == null ? 0 : (float)this.context.expectedSnapingPos;
            }
            else
            {
                tween.cubicBezierDuration(-this.context.scrollPositionY, 40, -this.context.expectedSnapingPos, 4, -2, 1);
                this.startPosition = this.context.scrollPositionY;
                this.targetPosition = this.context.expectedSnapingPos == null ? 0 : (float)this.context.expectedSnapingPos;
            }
        }

        public void Update(Time deltaTime)
        {
            // With a DragFriction of 2 and a 0.25-second frame, ratio grows by 0.5 per frame, so
            // the end is reached on the second frame.
            this.ratio += context.DragFriction * (float)deltaTime.Seconds;

            // Past the end the list is placed exactly on the target. The state stays Drifting, so
            // every later Update repeats this final move.
            if (this.ratio >= 1.0f)
            {
                context.MoveOffset(this.targetPosition, true);
                return;
            }

            // A linear blend. With start 100, target 0 and ratio 0.25, the result is 0.75 × 100 +
            // 0.25 × 0 = 75.
            var nextX = (1 - ratio) * this.startPosition + this.ratio * targetPosition;

            if (this.context.Horizontal)
                context.MoveOffsetHorizontal(nextX, true);
            else
                context.MoveOffsetVertical(nextX, true);
        }

        public void TouchBegin(object sender, TouchEventArgs args)
        {
            // Touching during the drift stops it; Stretching's constructor calls StopMove and uses
            // the current container point as the new origin.
            context.state = new Stretching(this.context, context.ContainerPoint);
        }

        public void TouchMove(object sender, TouchEventArgs args)
        {
            // The new Dragging state receives the same event, so this first move step still moves
            // the list.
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
