/*
 * The resting state of the collection controller. The constructor reads the wheel step from the
 * application config, using 10 when it is 0. It then drops all listeners and sets the state flag
 * to Idle. A touch start either resets the origin or switches to Stretching, and in both cases it
 * re-registers move listeners and turns redraws back on. A move switches to Dragging. A wheel
 * event moves the scroll position by a fixed step without changing state.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Aspects;
using Ixtarex.Logs;
using System.Runtime.CompilerServices;

namespace UserInterface.CollectionControllerStates
{
    public class Idle : ICollectionControllerState
    {
        private readonly ICollectionControllerContext context;
        /// <summary>
        /// The distance added or subtracted per wheel event.
        /// </summary>
        private System.Int32 speedMouseScroll;

        public Idle(ICollectionControllerContext context)
        {
            this.speedMouseScroll = ApplicationDescription.Instance.CollectionControllerConfig.Scroll;

            if (speedMouseScroll == 0)
                speedMouseScroll = 10;
            this.context = context;
            this.context.RemoveAllListeners();
            this.context.ControllerState = ControllerState.Idle;
        }

        public void Update(Time deltaTime)
        {
        }

        public void TouchBegin(object sender, TouchEventArgs args)
        {
            Log.Info("TouchBegin");
            // The constructor sets ControllerState to Idle, so the Dragging branch runs only if
            // the flag changed after this state was created. Every other flag value takes the
            // default branch into Stretching.
            switch (context.ControllerState)
            {
                case ControllerState.Dragging:
                    context.TouchOrigin = context.ContainerPoint;
                    break;

                default:
                    context.state = new Stretching(this.context, args.container);        // eliminate initial "jump" for mouse user when changing states
                    (context.state as Stretching).TouchBegin(sender, args);
                    break;
            }

            // This runs for both branches, even after the state has been replaced. It clears
            // listeners and re-adds the move listeners, including those Stretching's constructor
            // just added.
            this.context.RemoveAllListeners();
            this.context.AddTouchMoveListeners(); // always remember AddTouchMoveListeners when in translating mode
            this.context.EnableRedraws(); // redraws may have been disabled in the middle of the process; this puts things back in place
        }

        public void TouchMove(object sender, TouchEventArgs args)
        {
            // Dragging's constructor records the current point, and forwarding the event applies
            // this first step at once.
            context.state = new Dragging(this.context, context.ContainerPoint);
            context.state.TouchMove(sender, args);
        }

        /// <summary>
        /// Releasing while idle only drops listeners and allows multi-touch again; the state stays
        /// Idle.
        /// </summary>
        public void TouchEnd(object sender, TouchEventArgs args)
        {
            this.context.RemoveAllListeners();
            this.context.MultiTouchAllowed = true;
        }

        public void MouseScroll(object sender, System.EventArgs args)
        {
            // A positive wheel delta gives direction -1. With a step of 10, the horizontal case
            // moves to scrollPositionX − 10 and the vertical case to scrollPositionY + 10, because
            // the two axes apply the sign the other way round.
            System.Int32 direction = ((MouseEventArgs)args).delta > 0 ? -1 : 1;
            this.context.MultiTouchAllowed = false;
            // Multi-touch and redraws are off only around the single move, and both are restored
            // right after it.
            this.context.DisableRedraws();
            if (this.context.Horizontal)
                context.MoveOffsetHorizontal(context.scrollPositionX + direction * speedMouseScroll, true);
            else
                context.MoveOffsetVertical(context.scrollPositionY - direction * speedMouseScroll, true);

            this.context.MultiTouchAllowed = true;
            this.context.EnableRedraws();
        }
    }
}
