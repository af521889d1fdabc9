using Game.Scripts.Powerups;

namespace Game.Scripts
{
    /// <summary>
    /// A powerup whose collection a tutorial waits for.
    /// </summary>
    public abstract class TimedPowerup : Powerup
    {
    }
}
