/*
 * Abstract base for flyer movements. The caller sets the object, target, duration and optional
 * finish callback, then calls SetupGameObjectForMovement, which each subclass implements to start
 * its own motion.
 */
using System;
using Game.Flyer;
using Ixtarex.Engine;

namespace Game.Animation.FlyerAnimator.Movement
{
    public abstract class Movement
    {
        #region Properties
        public GameObject GameObject { set; protected get; }
        public FlyerPosition EndWorldPosition { set; protected get; }
        public Time Duration { set; protected get; }
        public Action OnFinishMovement { set; protected get; }
        #endregion

        #region PublicMethods
        public abstract void SetupGameObjectForMovement();
        #endregion
    }
}
