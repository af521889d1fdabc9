namespace Game.Tracking
{
    /// <summary>
    /// Where a currency gain comes from, numbered as GameTrackingComponent.ActionOrigin.
    /// </summary>
    public enum ObtainingOrigin
    {
    }
}
