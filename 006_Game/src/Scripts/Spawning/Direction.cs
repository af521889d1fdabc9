namespace Game.Scripts.Spawning
{
    /// <summary>
    /// The direction a spawning point sends its tiles off in, as an angle in degrees.
    /// </summary>
    public struct Direction
    {
        public float Angle { get; set; }
    }
}
