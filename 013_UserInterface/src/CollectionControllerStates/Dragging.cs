/*
 * Handles the collection controller while a finger is dragging the list. The constructor turns off
 * multi-touch, listens for move events, stops any running move, sets the state flag to Dragging,
 * turns off redraws and records the touch origin. Each TouchMove turns the pointer's step along
 * the active axis into a fraction of the container size and passes it to MoveRatio. It also clears
 * the inflection point once the pointer crosses it, then saves the point and time for the next
 * call. Every other handler is empty, so this state never replaces itself and ignores the mouse
 * wheel.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Aspects;
using System.Runtime.CompilerServices;

namespace UserInterface.CollectionControllerStates
{
    public class Dragging : ICollectionControllerState
    {
        private readonly ICollectionControllerContext context;
        private int momentumIdx;

        /// <summary>
        /// The touchX vector is stored as the context's TouchOrigin. Redraws stay off from here on;
        /// Idle.TouchBegin and Idle.MouseScroll turn them back on.
        /// </summary>
        public Dragging(ICollectionControllerContext context, Vector2 touchX)
        {

            this.context = context;
            this.context.MultiTouchAllowed = false;
            this.context.AddTouchMoveListeners();   // always remember AddTouchMoveListeners when in translating mode
            this.context.StopMove(false);
            this.context.ControllerState = ControllerState.Dragging;
            this.context.DisableRedraws();  // NYDEV-225: items could not be dragged using pull up and drag down
            context.TouchOrigin = touchX;
            this.momentumIdx = 0;
        }

        public void Update(Time deltaTime)
        {

        }

        public void TouchBegin(object sender, TouchEventArgs args)
        {

        }

        public void TouchMove(object sender, TouchEventArgs args)
        {
            context.TrackingMouse = false;
            var pos = context.ContainerPoint;
            // The step is measured against the point saved by the previous TouchMove. The first
            // move after entering this state uses whatever PreviousContainerPoint held before.
            var delta = pos - context.PreviousContainerPoint;
            var inflectionPoint = context.InflectionPoint;
            var inflected = false;
            if (context.Horizontal)
            {
                // True only when the inflection coordinate lies strictly between the previous and
                // current pointer positions, in either direction. For example, previous x 10,
                // current x 30 and inflection 20 gives true, but an inflection of exactly 30 gives
                // false.
                inflected =
                    inflectionPoint.x > pos.x && inflectionPoint.x < context.PreviousContainerPoint.x
                    || inflectionPoint.x < pos.x && inflectionPoint.x > context.PreviousContainerPoint.x;
                // The step is negated and divided by the container width. A 50-pixel move to the
                // right in a 500-wide container calls MoveRatio(-0.1).
                context.MoveRatio(-delta.x / context.width);
            }
            else
            {
                inflected =
                    inflectionPoint.y > pos.y && inflectionPoint.y < context.PreviousContainerPoint.y
                    || inflectionPoint.y < pos.y && inflectionPoint.y > context.PreviousContainerPoint.y;
                context.MoveRatio(-delta.y / context.height);
            }
            if (inflected)
            {
                context.InflectionPoint = null;
            }

            // This must come after both crossing tests and the ratio move, because they all read
            // the previous point.
            context.PreviousContainerPoint = pos;

            // Every move updates LastTouchTime, so it holds the time of the latest drag step.
            context.LastTouchTime = Clock.LocalTime;
        }

        public void TouchEnd(object sender, TouchEventArgs args)
        {

        }

        public void MouseScroll(object sender, System.EventArgs e)
        {

        }
    }
}
