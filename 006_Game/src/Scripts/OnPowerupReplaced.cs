using Ixtarex.Engine;

namespace Game.Scripts
{
    /// <summary>
    /// Put on a powerup that a skill may replace with a new tile; Replaceable allows it.
    /// </summary>
    [Component("Scripts/OnPowerupReplaced")]
    public class OnPowerupReplaced : Component
    {
        public bool Replaceable { get; set; }
    }
}
