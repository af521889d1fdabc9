/*
 * Handles a touch that is down but not yet moving. The constructor stops any move, sets the state
 * flag to Stretching, records the touch origin, allows multi-touch, adds move listeners and seeds
 * a virtual position from the active axis. Each Update pushes the virtual position by DragFriction
 * × MinimumDragForce per second. It applies that position while its absolute value stays within
 * MinimumDragForce, and switches to Snapping once it goes past. A move switches to Dragging, a
 * release to Drifting and a wheel event to Idle.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Aspects;
using System.Runtime.CompilerServices;

namespace UserInterface.CollectionControllerStates
{
    public class Stretching : ICollectionControllerState
    {
        private readonly ICollectionControllerContext context;
        /// <summary>
        /// Starts at the scroll position and is the offset this state applies each frame.
        /// </summary>
        private float virtualPosition;


        public Stretching(ICollectionControllerContext context, Vector2 touchPos)
        {

            this.context = context;
            this.context.StopMove(false);
            this.context.ControllerState = ControllerState.Stretching;
            context.TouchOrigin = touchPos;
            this.context.MultiTouchAllowed = true;
            //make sure only one stretching per frame, bubbles up otherwise
            this.context.AddTouchMoveListeners(); // always remember AddTouchMoveListeners when in translating mode
            this.virtualPosition = context.Horizontal ? this.context.scrollPositionX : this.context.scrollPositionY;
        }

        public void Update(Time deltaTime)
        {
            // With a DragFriction of 0.5, a MinimumDragForce of 20 and 0.1-second frames, the
            // position grows by 1 per frame.
            if (this.context.Horizontal)
                this.virtualPosition += context.DragFriction * context.MinimumDragForce * (float)deltaTime.Seconds;
            else
                this.virtualPosition += context.DragFriction * context.MinimumDragForce * (float)deltaTime.Seconds;

            //if it's less than  minidragforce
            if (System.Math.Abs(this.virtualPosition) <= context.MinimumDragForce)
            {
                context.MoveOffset(this.virtualPosition, true);
            }
            else
            {
                // Called without a target, so Snapping takes its target from
                // context.expectedSnapingPos.
                context.state = new Snapping(this.context);
            }
        }

        public void TouchBegin(object sender, TouchEventArgs args)
        {

        }

        public void TouchMove(object sender, TouchEventArgs args)
        {
            context.state = new Dragging(this.context, context.ContainerPoint);
            context.state.TouchMove(sender, args);
        }

        public void TouchEnd(object sender, TouchEventArgs args)
        {
            // Lifting the finger without moving hands over to Drifting.
            context.state = new Drifting(this.context, args.stagePoint - context.DragFriction);
        }

        public void MouseScroll(object sender, System.EventArgs ags)
        {
            context.state = new Idle(this.context);
            // The wheel event is passed on so Idle performs the scroll.
            context.state.MouseScroll(sender, ags);
        }
    }
}
