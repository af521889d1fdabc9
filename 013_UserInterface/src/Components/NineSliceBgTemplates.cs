namespace UserInterface.Components
{
    /// <summary>
    /// Defines the template of the background.
    /// </summary>
    public enum NineSliceBgTemplates
    {
        /// <summary>
        /// Default is the zero value, so an unset template field reads as Default.
        /// </summary>
        Default,
        TaskListStory,
        DailyLoginLuggage
    }
}
