namespace Game.Components
{
    /// <summary>
    /// Settings of the lives and of the new player's tutorial.
    /// </summary>
    [Ixtarex.Engine.Component("Components/GenericDevelopmentParameters")]
    public class GenericDevelopmentParameters : Ixtarex.Engine.Component
    {
        /// <summary>
        /// The milliseconds a life takes to come back, and the most lives that come back on their own.
        /// </summary>
        public long LivesRefillTime { get; set; }
        public int LivesRefillMaximum { get; set; }

        public bool NewPlayerTutorialActive { get; set; }
    }
}
