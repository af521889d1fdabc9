namespace Game.Scripts.LightningMechanic
{
    /// <summary>
    /// A direction that a lightning's arrow points in; a level lists the ones it uses.
    /// </summary>
    public enum Directions
    {
    }
}
