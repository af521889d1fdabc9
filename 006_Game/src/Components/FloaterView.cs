namespace Game.Components
{
    /// <summary>
    /// The switches of the floating view: in merge mode (on unless switched off) the board's edges
    /// follow the stage transitions.
    /// </summary>
    public static class FloaterView
    {
        public static class MergeModeToggle
        {
            public static bool ToggleState { get; set; } = true;
        }
    }
}
