namespace Ixtarex.Engine.UI.Diagnostics
{
    /// <summary>
    /// The debug menu's switches that the game reads in its online flow: the login popup to show
    /// instead of the normal one, the connection-error case to test, and whether the run is in the
    /// test lab. All are off by default, so the normal flow runs.
    /// </summary>
    public static class Debug
    {
        /// <summary>
        /// The login popup variant the debug path shows; None leaves the normal flow.
        /// </summary>
        public enum LogInPopupOption
        {
            None,
            NewPlayer,
            FlashWithError,
            SlowLogin,
        }

        [DebugAttribute("Online")]
        public static LogInPopupOption LogInPopup { get; set; }

        /// <summary>
        /// Inverts which last login errors bring up the login popup.
        /// </summary>
        [DebugAttribute("Online")]
        public static bool ConnectionErrorOn1 { get; set; }

        /// <summary>
        /// Whether the run is on the test lab's devices.
        /// </summary>
        public static bool inTestLab;

        public static bool IsLoginPopupOn()
        {
            return LogInPopup != LogInPopupOption.None;
        }

        public static bool IsConnectionErrorOn1()
        {
            return ConnectionErrorOn1;
        }
    }
}
