namespace Game.Components
{
    /// <summary>
    /// The popups a screen action opens, each the menu registered under its name.
    /// </summary>
    public enum UIPopupType
    {
        LifeShopPopup
    }
}
