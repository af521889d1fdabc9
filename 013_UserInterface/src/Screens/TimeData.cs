namespace UserInterface.Screens
{
    /// <summary>
    /// Whether the player's time data counts: each reward screen sets it active again when it
    /// leaves the stage.
    /// </summary>
    public class TimeData
    {
        public static TimeData Instance { get; } = new TimeData();

        private bool active;

        public void SetActive(bool active)
        {
            this.active = active;
        }
    }
}
