namespace UserInterface.Utils
{
    /// <summary>
    /// What the root sends to the menu above one that the stack shows or hides.
    /// </summary>
    public class StackPreviewChanged
    {
        /// <summary>
        /// The action the root sends it with.
        /// </summary>
        public const string ChangeVisibility = nameof(ChangeVisibility);

        public bool WasShown { get; }

        public StackPreviewChanged(bool wasShown)
        {
            WasShown = wasShown;
        }
    }
}
