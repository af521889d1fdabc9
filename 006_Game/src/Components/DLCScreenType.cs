namespace Game.Components
{
    /// <summary>
    /// The shop's sections.
    /// </summary>
    public enum DLCScreenType
    {
        Vouchers
    }
}
