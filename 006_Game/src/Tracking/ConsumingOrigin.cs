namespace Game.Tracking
{
    /// <summary>
    /// What a currency is spent on, numbered as GameTrackingComponent.ActionOrigin.
    /// </summary>
    public enum ConsumingOrigin
    {
        LevelFail
    }
}
