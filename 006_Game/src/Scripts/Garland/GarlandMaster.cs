/*
 * Garland coordinator attached to a board object that takes part in board activity tracking
 * through IBoardActivity. It keeps the list of garland parts and rope effect template names, holds
 * references to the event manager and level, and has callbacks for when the parts' turn and
 * destroy animations finish.
 */
using System.Collections.Generic;
using Game.BoardElements;
using Game.Scripts.BoardElements;
using Game.Scripts.Events;
using Game.Scripts.LightningMechanic;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;
using Game.Components;
using System;
using Time = Ixtarex.Engine.Time;

namespace Game.Scripts.Garland
{
    [Component("Scripts/GarlandMaster", false)]
    public class GarlandMaster : Attachment, IBoardActivity
    {
        public List<string> RopeVFXTemplateNames { get; set; }
        /// <summary>
        /// Only this class can replace the list, but callers can still read and change its
        /// contents.
        /// </summary>
        public List<GarlandPart> GarlandParts { get; private set; }
        private Game.Scripts.Events.EventManager eventManager;
        private Level level;
        protected EventHandler onExecutingChanged;

        public override void OnStart()
        { }

        public override void OnStop()
        { }

        protected override void OnDestroy()
        { }

        private void OnTurnAnimationFinished()
        { }

        private void OnDestroyAnimationFinished()
        { }

        public bool IsExecuting { get; set; }
        /// <summary>
        /// Explicit interface implementation that forwards subscriptions to the protected
        /// onExecutingChanged delegate. Subscribers can attach only through an IBoardActivity
        /// reference, and this class or derived classes can raise it.
        /// </summary>
        event EventHandler IBoardActivity.OnExecutingChanged
        {
            add { onExecutingChanged += value; }
            remove { onExecutingChanged -= value; }
        }
    }
}
