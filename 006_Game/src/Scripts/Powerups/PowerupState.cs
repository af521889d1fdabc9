namespace Game.Scripts.Powerups
{
    /// <summary>
    /// The power a cluster has reached, in rising order; the clusterizer looks for the highest
    /// state below <see cref="HeavyBlast"/>.
    /// </summary>
    public enum PowerupState
    {
        ShortComboTime,
        PlacementPower,
        HeavyBlast
    }
}
