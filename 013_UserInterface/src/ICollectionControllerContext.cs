using Ixtarex.Engine;

namespace UserInterface
{
    /// <summary>
    /// This interface represents the context of the <see cref="CollectionController"/> and it is used by the <see cref="ICollectionControllerState"/>
    /// classes to notify the context of the changes that need to be done inside the controller.
    /// </summary>
    public interface ICollectionControllerContext
    {
        /// <summary>
        /// Settings read by the states. They have no setters, so a state cannot change them through
        /// this interface.
        /// </summary>
        float StretchLength { [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; }

        float SnapSpeed { [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; }

        bool SnapToPosition { [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; }

        int DraggingMomentumWindow { [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; }

        Mouse Mouse { [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; }

        /// <summary>
        /// Position is the one value a state can set directly. Other changes go through ChangeState
        /// or UpdateDisplacement.
        /// </summary>
        float Position
        {
            [System.Runtime.CompilerServices.MethodImpl(
                System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get;
            [System.Runtime.CompilerServices.MethodImpl(
                System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set;
        }

        /// <summary>
        /// Changes the current context state.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] void ChangeState(
            ICollectionControllerState newState);

        /// <summary>
        /// Updates the current position of the collection based on the state of the mouse.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] void UpdateDisplacement();
    }
}
