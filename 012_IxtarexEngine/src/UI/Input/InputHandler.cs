using System;
using System.ComponentModel;

using Ixtarex;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Display;

namespace Ixtarex.Engine.UI.Input
{
    /// <summary>
    /// Base for input handlers. It follows the target on and off the stage and calls
    /// InitializeInputHandlers and RemoveInputHandlers at those points.
    /// </summary>
    public class InputHandler
    {
        internal Stage stage = null;
        internal DisplayObject coordSpace = null;
        internal InteractiveObject target = null;
        protected bool stopTouchEventsPropagation = true;

        private bool wasNullCoordSpaceSet = false;
        private bool wasStageNullSet = false;

        [Browsable(false)]
        public InteractiveObject Target
        {
            set
            {
            }
        }

        public virtual bool StopTouchEventsPropagation
        {
            get
            {
                return stopTouchEventsPropagation;
            }
            set
            {
                if (value != stopTouchEventsPropagation && value != null)
                {
                    stopTouchEventsPropagation = value;
                }
            }
        }

        public virtual bool LockXAxis
        {
            get { return false; }
            set {}
        }

        public virtual bool LockYAxis
        {
            get { return false; }
            set {}
        }

        /// <summary>
        /// SetTarget is virtual, so a subclass override runs here before the subclass constructor
        /// body.
        /// </summary>
        public InputHandler(InteractiveObject target = null)
        {
            if (target != null)
            {
                SetTarget(target);
            }
        }

        /// <summary>
        /// The old target is detached from its stage before being dereferenced. A target already on
        /// a stage gets the added step at once, since its event will not fire for that stage again.
        /// </summary>
        internal virtual void SetTarget(InteractiveObject value)
        {
            if (target != null && target.Stage != null)
                Target_RemovedFromStage(this, null);

            DereferenceTarget();

            target = value;

            if (value != null)
            {
                if (value.Stage != null)
                    Target_AddedToStage(this, null); // may add stage and "coordSpace" event handlers

                target.AddedToStage += Target_AddedToStage; // may add stage and "coordSpace" event handlers
                target.RemovedFromStage += Target_RemovedFromStage; // may remove stage and "coordSpace" event handlers
                                                                    // - no need for appropriate event handlers, because the container always handles it
            }
        }

        /// <summary>
        /// Calls the handler on each frame of the target's stage, until it is removed.
        /// </summary>
        protected void AddUpdateHandler(EventHandler handler)
        {
            target.EnterFrame += handler;
        }

        protected void RemoveUpdateHandler(EventHandler handler)
        {
            target.EnterFrame -= handler;
        }

        internal virtual void DereferenceTarget()
        {
            if (target != null)
            {
                target.AddedToStage -= Target_AddedToStage; // may remove the current handlers
                target.RemovedFromStage -= Target_RemovedFromStage; // may remove the current handlers

                target = null;
            }
        }

        internal virtual void Target_AddedToStage(object sender, EventArgs e)
        {
            RemoveInputHandlers(); // this is IMPORTANT to make sure we don't add multiple handlers
            stage = target.Stage;

            // coordSpace defaults to the parent only when none was given, and the flag records
            // that this handler chose it.
            if (coordSpace == null)
            {
                wasNullCoordSpaceSet = true;
                coordSpace = target.Parent;
            }

            InitializeInputHandlers();
        }

        internal virtual void Target_RemovedFromStage(object sender, EventArgs e)
        {
            RemoveInputHandlers();
            if (wasStageNullSet == true)
            {
                wasStageNullSet = false;
                stage = null;
            }

            if (wasNullCoordSpaceSet == true && coordSpace != null)
            { // only set it to null if it was actually the one who set it, so that it doesn't set to null something the user specified
                wasNullCoordSpaceSet = false; // so that the next time it is added to a new container it will reset
                coordSpace = null;
            }
        }

        /// <summary>
        /// Clears coordSpace even when it was given by the user.
        /// </summary>
        public virtual void Kill()
        {
            DereferenceTarget();
            stage = null;
            coordSpace = null;
        }

        internal virtual void InitializeInputHandlers() { }

        internal virtual void RemoveInputHandlers() { }
    }
}
