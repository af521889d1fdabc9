namespace Game.Labels
{
    using System.Runtime.CompilerServices;
    using Ixtarex.Aspects;
    using Ixtarex.Engine;

    /// <summary>
    /// An element that is placed inside a label.
    /// </summary>
    public abstract class LabelElement : Component, IFastAccess
    {
        /// <summary>
        /// Sets the offset from the label's origin.
        /// </summary>
        public Vector2 Offset { set; private get; } = Vector2.Zero;

        /// <summary>
        /// Gets the label target the element is placed in: the one on its object or the nearest above.
        /// </summary>
        public LabelTarget Parent => this.GameObject?.GetComponentInParent<LabelTarget>();
    }
}
