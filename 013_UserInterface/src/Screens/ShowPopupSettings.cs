namespace UserInterface.Screens
{
    /// <summary>
    /// How the UI root shows a popup.
    /// </summary>
    public class ShowPopupSettings
    {
        /// <summary>
        /// Whether touches reach the UI again once the popup is removed.
        /// </summary>
        public bool ShouldEnableUIAfterRemove;
    }
}
