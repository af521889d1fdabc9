namespace Game.Tracking
{
    /// <summary>
    /// The deterministic ball: whether it can turn on, and its element with the charges a move
    /// adds while it can.
    /// </summary>
    public class DeterministicBallService
    {
        public static DeterministicBallService instance { get; } = new DeterministicBallService();

        public bool CanTurnOn { get; set; }

        public Element DeterministicBallElement { get; set; } = new Element();

        public class Element
        {
            public int NrOfCharges { get; set; }
        }
    }
}
