using System;

namespace UserInterface
{
    /// <summary>
    /// Represents the behavior for the states of the <see cref="CollectionController"/>.
    /// </summary>
    public interface ICollectionControllerState
    {
        /// <summary>
        /// Uses the standard event-handler signature, so it can be attached directly to an
        /// EventHandler event.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] void MouseScroll(object sender, EventArgs args);
    }
}
