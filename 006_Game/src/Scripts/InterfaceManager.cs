namespace Game.Scripts
{
    /// <summary>
    /// The in-game interface's room on the board: the top bar covers the board's top edge.
    /// </summary>
    public static class InterfaceManager
    {
        /// <summary>
        /// The top bar's height, in board units.
        /// </summary>
        public static float TopBarHeight { get; set; }

        /// <summary>
        /// How far down the middle of the board's room below the top bar lies from the board's middle.
        /// </summary>
        public static float GetTopBarYAdjustment() => TopBarHeight / 2;
    }
}
