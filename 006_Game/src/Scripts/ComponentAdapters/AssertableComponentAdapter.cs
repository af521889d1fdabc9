using System;
using Ixtarex.Engine;

namespace Game.Scripts.ComponentAdapters
{
    /// <summary>
    /// Tells the board element on its object that the object is being removed: OnRemovedCallback
    /// runs when this component is destroyed.
    /// </summary>
    public class AssertableComponentAdapter : Component
    {
        /// <summary>
        /// Set by the board element; an assignment replaces the earlier callback.
        /// </summary>
        public Action OnRemovedCallback { get; set; }

        protected override void OnDestroy()
        {
            OnRemovedCallback?.Invoke();
        }
    }
}
