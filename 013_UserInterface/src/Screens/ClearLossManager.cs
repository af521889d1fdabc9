namespace UserInterface.Screens
{
    /// <summary>
    /// Flags the screens set while they are shown.
    /// </summary>
    public static class ClearLossManager
    {
        /// <summary>
        /// True while the notification options screen is on the stack.
        /// </summary>
        public static bool isNotificationOptionScreenShown;
    }
}
