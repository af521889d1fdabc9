namespace UserInterface
{
    /// <summary>
    /// Why a menu is told to update: it is shown under another (VISIBLE) or it is on top (TOP).
    /// </summary>
    public enum UpdateMenuReason
    {
        VISIBLE,
        TOP,
    }
}
