namespace Game.Scripts
{
    /// <summary>
    /// The switches that say what collecting a tile also does while a skill's target is chosen on
    /// the board: hand the tile's collect value on, and make the tile glow.
    /// </summary>
    public class GameSkillSelectHelper
    {
        /// <summary>
        /// A switch that is on or off.
        /// </summary>
        public class Trigger
        {
            public bool IsOn { get; set; }
        }

        /// <summary>
        /// On while a collected tile hands its collect value on as a selection on the board.
        /// </summary>
        public Trigger TriggerSelectOnBoard { get; } = new Trigger();

        /// <summary>
        /// On while a collected tile glows.
        /// </summary>
        public Trigger TriggerGlowTile { get; } = new Trigger();
    }
}
